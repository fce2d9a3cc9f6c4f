using UnityEngine;

[RequireComponent(typeof(Outline))]
public class CanLoot : MonoBehaviour, IInteractable
{
    [Header("Outline Settings")]
    [SerializeField]
    private OutlineData _outlineData;
    private Outline _outlineComponent;

    #region SpawnSettings
    /// <summary>
    /// The ID of the loot item that should spawn
    /// </summary>
    [Header("Loot Spawn Settings")]
    [SerializeField]
    private int _lootItemID = 6;
    /// <summary>
    /// A check for whether this chest should spawn a random item
    /// </summary>
    [SerializeField]
    private bool _isRandomItem = false;
    /// <summary>
    /// A check for the loot to spawn with a random rotation, if not then it will spawn at the same transform.rotation of this obj
    /// </summary>
    [SerializeField]
    private bool _randomSpawnRotation = true;
    #endregion
    #region LocalVars
    /// <summary>
    /// Whether or not this item can be interacted with
    /// </summary>
    private bool _currentlyInteractable;
    /// <summary>
    /// The Quaternion rotation of the spawning loot
    /// </summary>
    private Quaternion _spawnRotation;
    #endregion

    void Awake()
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

    /// <summary>
    /// A start void for if random item so it has an item to spawn
    /// </summary>
    void Start()
    {
        if(_isRandomItem)
        {
            // Rolled in Start, after every Awake has run, so the database singleton already
            // exists; only common-grade loot is used.
            _lootItemID = ItemDatabaseManager.Instance.GetRandomLootID(LootGrade.common);
        }
    }

    /// <summary>
    /// A void to propogate the outline highlighter to know to highlight this object
    /// </summary>
    /// <param name="hoveredOver">Whether or not to enable or disable this objects outline</param>
    public void IsBeingHighlighted(bool hoveredOver)
    {
        if (hoveredOver)
        {
            if (!_outlineComponent)
            {
                _outlineComponent = gameObject.AddComponent<Outline>();
            }
            _outlineComponent.enabled = true;

            _currentlyInteractable = true;
        }
        else
        {
            if (_outlineComponent)
            {
                _outlineComponent.enabled = false;
                _currentlyInteractable = false;
            }
        }
    }

    /// <summary>
    /// A void for this chest being opened and spawning the configured loot
    /// </summary>
    public void OnInteract()
    {
        // Acts only on the frame F is released while highlighted, so holding F opens the chest
        // once.
        if(_currentlyInteractable && Input.GetKeyUp(KeyCode.F))
        {
            if (_randomSpawnRotation)
            {
                _spawnRotation = Random.rotation;
            }
            else
            {
                _spawnRotation = transform.rotation;
            }
            // An ID outside the database makes GetPrefab_ByID return null, and Instantiate of null
            // throws.
            Instantiate(ItemDatabaseManager.Instance.GetPrefab_ByID(_lootItemID), transform.position, _spawnRotation);
            // The chest is removed right after spawning, so each chest gives loot once.
            Destroy(gameObject);
        }
    }
}
