using UnityEngine;

/// <summary>
/// A class for determining base item properties
/// </summary>
[System.Serializable]
[RequireComponent(typeof(Renderer))]
public class ItemClass : MonoBehaviour, IInteractable
{
    #region BaseItemValues
    /// <summary>
    /// A unique ID for the item.
    /// </summary>
    [Header("Base Item values:")]
    [SerializeField]
    private int _itemID = -1;
    /// <summary>
    /// The name of the item
    /// </summary>
    [SerializeField]
    private string _itemName = "Unassigned";
    /// <summary>
    /// The description of the item should it needed in the future.
    /// </summary>
    [SerializeField]
    private string _itemDescription = "";
    /// <summary>
    /// The item value should the player want to sell this item.
    /// </summary>
    [SerializeField]
    private int _itemValue = -1;

    // Getters
    public int ItemID { get => _itemID; }
    public string ItemName { get => _itemName; }
    public string ItemDescription { get => _itemDescription; }
    public int ItemValue { get => _itemValue; }
    #endregion

    #region Mesh options
    /// <summary>
    /// The array of each available texture veriant for this item.
    /// </summary>
    [SerializeField]
    private Texture[] _itemTextures;
    /// <summary>
    /// A bool for whether or not this item should select a random veriant on spawn.
    /// </summary>
    [Header("Texture Variation Options:")]
    [SerializeField]
    private bool _randomTextureOnSpawn = false;
    /// <summary>
    /// If _randomTextureOnSpawn = false, sets the veriant the default texture should be set to when instantiating items.
    /// </summary>
    [SerializeField]
    private int _defaultVeriant_ID = 0;
    /// <summary>
    /// A reference to this item instance's mesh renderer.
    /// </summary>
    private Renderer _thisRenderer;
    #endregion

    #region Interactions
    [Header("Interaction Settings")]
    [SerializeField]
    private bool _isInteractableItem = false;
    /// <summary>
    /// The interaction type this item has as an object
    /// </summary>
    [SerializeField]
    private ItemInteractionType _itemType = ItemInteractionType.PICKUP;
    #endregion

    #region Spawn options
    [Header("Item Spawn Options")]
    [SerializeField]
    private bool _randomRotation_OnSpawn = false;

    public bool RandomRotation_OnSpawn { get => _randomRotation_OnSpawn; }
    #endregion

    #region Outline
    /// <summary>
    /// A referance to the outline script
    /// </summary>
    [SerializeField]
    private OutlineData _outlineData;
    /// <summary>
    /// A referance to the attached outline component
    /// </summary>
    private Outline _outlineComponent;
    #endregion

    void Awake()
    {
        // Runs before textures and outline setup, so missing data is reported even if those steps
        // throw.
        CheckRequiredData();

        _thisRenderer = GetComponent<Renderer>();

        // With no textures, the texture step below is skipped, so the outline setup still runs.
        if (_itemTextures.Length < 1)
        {
            Debug.LogError(_itemName + " HAS NO DEFAULT TEXTURE");
        }

        // Checks which init veriant spawn option is checked
        else if (_randomTextureOnSpawn)
        {
            SetRandomTexture();
        }
        else
        {
            SetTexture(_defaultVeriant_ID);
        }

        if (_isInteractableItem)
        {
            // Sets the outline component to default if nothing is already on there
            if (!_outlineComponent)
            {
                _outlineComponent = GetComponent<Outline>();
            }
            if (!_outlineData)
            {
                _outlineData = Resources.Load<OutlineData>("OutlineData/Default_Interactable_Data");
            }
            _outlineData.SetOutlineValues(_outlineComponent, gameObject);
        }
    }

    /// <returns>This items name (_itemName)</returns>
    public string GetItemName()
    {
        return _itemName;
    }
    /// <returns>This items ID (_itemID)</returns>
    public int GetItemID()
    {
        return _itemID;
    }

    /// <summary>
    /// A void to check if there's any errors can be found in this items inspector data
    /// </summary>
    protected virtual void CheckRequiredData()
    {
        string errorMessage = "Item ";
        int errorCount = 0;
        if(_itemID < 0)
        {
            if(_itemName == "Unassigned" || string.IsNullOrEmpty(_itemName))
            {
                errorMessage += gameObject.name + ": has not been assigned: 'ID' 'Name'";
                errorCount++;
            }
            else
            {
                errorMessage += _itemName + ": has not been assigned: 'ID' ";
                errorCount++;
            }
        }
        else if(_itemName == "Unassigned" || string.IsNullOrEmpty(_itemName))
        {
            errorMessage += gameObject.name + ": has not been assigned: 'Name' ";
            errorCount++;
        }
        else
        {
            // A valid ID and name still builds this prefix; it is only logged if a later check
            // adds an error.
            errorMessage += _itemName + ": has not been assigned: ";
        }

        // Value is required only for PICKUP items, since only they pay coins on interaction.
        if(_itemValue < 0 && _itemType == ItemInteractionType.PICKUP)
        {
            errorMessage += (" 'Value'");
            errorCount++;
        }

        if (errorCount > 0)
        {
            Debug.LogError(errorMessage);
        }

    }

    /// <summary>
    /// Assigns one of the veriant options in _itemTextures to this items texture
    /// </summary>
    public void SetRandomTexture()
    {
        // Random.Range with ints excludes the upper bound, so the index stays within the array.
        _thisRenderer.material.mainTexture = _itemTextures[UnityEngine.Random.Range(0, _itemTextures.Length)];
    }

    /// <summary>
    /// A method for setting this items material texture to the default texture
    /// </summary>
    /// <param name="_default_ID">The _itemTextures value to use as a default texture.</param>
    public void SetTexture(int _default_ID)
    {
        // Only the upper bound is checked; a negative ID still indexes out of range.
        if (_default_ID >= _itemTextures.Length)
        {
            Debug.LogError(string.Format("default_ID of {0} was higher than veriant array length.\nID given: {1}\nMax ID: {2}\nUsing texture '0'.", _itemName, _default_ID, _itemTextures.Length));
            _default_ID = 0;
        }
        _thisRenderer.material.mainTexture = _itemTextures[_default_ID];
    }

    /// <summary>
    /// A void to trigger if this item has been interacted with
    /// </summary>
    public void OnInteract()
    {
        if(_itemType == ItemInteractionType.PICKUP)
        {
            // Coins and the notice use the same _itemValue, and the item is removed so it can be
            // collected once.
            PlayerCoinManager.Instance.AddCoins(_itemValue);
            UI_Manager.Instance.NotifyPlayer(_itemName,_itemValue);
            Destroy(gameObject);
        }
        
    }

    /// <summary>
    /// A void to propogate the outline highlighter to know to highlight this object
    /// </summary>
    /// <param name="hoveredOver">Whether or not to enable or disable this objects outline</param>
    public void IsBeingHighlighted(bool hoveredOver)
    {
        // Non-interactable items never show an outline, even when hovered.
        if (hoveredOver && _isInteractableItem)
        {
            if (!_outlineComponent)
            {
                _outlineComponent = gameObject.AddComponent<Outline>();
            }
            _outlineComponent.enabled = true;
        }
        else
        {
            if (_outlineComponent)
            {
                _outlineComponent.enabled = false;
            }
        }
    }
}
