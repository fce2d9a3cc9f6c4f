/*
 * Lets the player leave the dungeon by pressing F while this object is highlighted. Awake applies
 * OutlineData to the Outline, loading a fallback asset from Resources if none is assigned.
 * IsBeingHighlighted toggles the outline and the flag that Update polls every frame. OnInteract
 * hands the scene change to the scene manager singleton cached in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent (typeof(Outline))]

public class DungeonExitInteraction : MonoBehaviour, IInteractable
{
    private Outline _outlineComponent;
    [SerializeField]
    private OutlineData _outlineData;
    private bool _currentlyInteractable;

    private SceneManager_Scr _sceneLoader;

    private void Awake()
    {
        if (_outlineComponent == null)
        {
            _outlineComponent = GetComponent<Outline>();
        }

        if (_outlineData == null)
        {
            _outlineData = Resources.Load<OutlineData>("Scriptable Objects/Objects/OutlineData/DefaultInteractableData");
        }

        _outlineData.SetOutlineValues(_outlineComponent, gameObject);
    }

    private void Start()
    {
        _sceneLoader = SceneManager_Scr.Instance;
    }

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

    private void Update()
    {
        // Only Update applies the highlight gate; OnInteract itself has no check, so any other
        // caller triggers the scene change directly.
        if(_currentlyInteractable)
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                OnInteract();
            }
        }
    }

    public void OnInteract()
    {
        Debug.Log("Interacted With");

        // Passes the overworld and the dungeon scene with additive mode.
        _sceneLoader.WaitWhileLoadThenUnload(SceneName.TheOverworld, SceneName.DungeonGenV2, LoadSceneMode.Additive);
    }
}
