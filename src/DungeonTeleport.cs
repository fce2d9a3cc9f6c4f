/*
 * Interactable that sends the player from the overworld to the dungeon scene. A hover caller
 * switches the outline and the interactable flag through IsBeingHighlighted. Update polls
 * OnInteract every frame, and releasing F while the flag is set asks the scene singleton to load
 * the dungeon additively and unload the overworld. Start prepares the outline from serialized or
 * default data, and logs an error when either scene name field is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Outline))]
public class DungeonTeleport : MonoBehaviour, IInteractable
{
	[SerializeField] private string _dungeonGenName;
	[SerializeField] private string _overworldName;
	
	[SerializeField] private GameObject _player;
	
	[Header("Interaction Settings")]
	[SerializeField] private Outline _outlineComponent;
	[SerializeField] private OutlineData _outlineData;
	
	
	private SceneManager_Scr _sceneLoader;
	
	private void Awake()
	{
		// Instance creates a manager object when none is found, so this reference is set before
		// any interaction can happen.
		_sceneLoader = SceneManager_Scr.Instance;
	}
	
	private void Start()
	{
		SetUpOutline();
		
		_player = GameObject.FindGameObjectWithTag("Player");
		
		if (string.IsNullOrEmpty(_dungeonGenName) || string.IsNullOrEmpty(_overworldName))
		{
			Debug.LogError(
				"Scene names incorrect or scenes do not exist.\n_dungeonGenerator or _overworld have not been set correctly.\n_dungeonGenerator: " +
				_dungeonGenName + "\n_overworld: " + _overworldName);
		}
	}

	private void Update()
	{
		OnInteract();
	}

	public void IsBeingHighlighted(bool hoveredOver)
	{
	    if (hoveredOver)
	    {
		    if (!_outlineComponent)
		    {
			    _outlineComponent = this.gameObject.AddComponent<Outline>();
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
	
	private bool _currentlyInteractable = false;
	public void OnInteract()
	{ 	
		if (_currentlyInteractable)
		{
			if (Input.GetKeyUp(KeyCode.F))
			{
				// Clearing the flag first means one F release sends a single load request until
				// the object is highlighted again.
				_currentlyInteractable = false;
				ChangeScene();
			}
		}
	}

	private void ChangeScene() //UnLoad overworld, Load DungeonGen 
	{
		_sceneLoader.WaitWhileLoadThenUnload(SceneName.DungeonGenV2, SceneName.TheOverworld, LoadSceneMode.Additive);

	}
	
	//Sets A reference for the outlinescript and the SCriptable data if not already determined
	//In Inspector
	private void SetUpOutline()
	{
		if (_outlineComponent == null)
		{
			_outlineComponent = GetComponent<Outline>();
		}

		if (_outlineData == null)
		{
			// When the Inspector leaves this empty, a default asset is loaded from a Resources
			// folder.
			_outlineData = Resources.Load<OutlineData>("OutlineData/Default_Interactable_Data");
		}

		_outlineData.SetOutlineValues(_outlineComponent, this.gameObject);
	}
}
