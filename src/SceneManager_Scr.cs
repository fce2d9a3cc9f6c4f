/*
 * Persistent singleton that maps the SceneName enum to scene names set in the Inspector and starts
 * asynchronous loads and unloads. The Wait methods run coroutines that show a loading screen, hold
 * it for three real-time seconds if it was hidden, wait for the load to finish and then hide it.
 * It also keeps the object tagged Player, looked up in Start and again in every Update while it is
 * missing, for position and movement lookups. Start finds the loading screen by tag when it is
 * unassigned and hides it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManager_Scr : MonoBehaviour
{
	[Header("Scene names:")] 
	
	[SerializeField] private string _ManagerMasterScene = "Const Managers";
	[SerializeField] private string _DungeonGenV2Scene = "DungeonGenV2";
	[SerializeField] private string _TheOverworld= "Overworld";
	[SerializeField] private string _PlayerScene = "Player Mechanics";
	[SerializeField] private string _MainMenuUI_Scene = "MainMenu_UI_Scene";
	
	/// <summary>
	/// Holds the last name resolved by ReturnSceneName; SceneManagerLoad reads it right after that
	/// call, so the two must stay in that order.
	/// </summary>
	[SerializeField] private string _currentSceneName = null; 

	[Header("Loading screen")]
	[SerializeField] private GameObject _loadingScreen;


	[Header("Player Object Reference")] [SerializeField]
	private GameObject _playerObj;
	
	private static SceneManager_Scr _instance;
	public static SceneManager_Scr Instance
	{
		get
		{
			if (_instance == null)
			{
				// The same lazy singleton pattern as the other managers: use the instance in the
				// scene first, or else create a new persistent object.
				_instance = FindObjectOfType<SceneManager_Scr>();
				if (_instance == null)
				{
					GameObject singletonObject = new GameObject(typeof(SceneManager_Scr).Name);
					_instance = singletonObject.AddComponent<SceneManager_Scr>();
					
					DontDestroyOnLoad(singletonObject);
				}
			}
			return _instance;
		}
	}
	 
	private void Awake()
	{
	    if (_instance == null)
	    {
	        _instance = this;
	        DontDestroyOnLoad(gameObject);
	    }
	    else if (_instance != this)
	    {
	        // Duplicate managers, for example from reloading the manager scene, are destroyed
	        // along with their GameObject.
	        Destroy(gameObject);
	    }
	}
	
	public Vector3 GetPlayerPosition()
	{
		if (_playerObj != null)
		{
			return _playerObj.transform.position;
		}
		else
		{
			Debug.LogError(
				$"Player is nul in sceneLoader/n_playerObj = {_playerObj}");
			// Until a player is found, callers get the world origin along with the error log.
			return Vector3.zero;
		}
	}

	public FirstPersonPlayerMovement GetplayerRef()
	{
		return _playerObj.GetComponent<FirstPersonPlayerMovement>();
	}
	
	void Start()
	{
		if (_loadingScreen == null)
		{
			Debug.LogWarning(
				"Loading screen is not assigned! Assigning...");
			_loadingScreen = GameObject.FindGameObjectWithTag("LoadingScreen");

			if (_loadingScreen == null)
			{
				Debug.LogError("Couldnot locate LoadingScreen Tag");
			}
			else
			{
				// The loading screen starts hidden whether it came from the Inspector or from the
				// tag search.
				SetLoadingScreen(false);
			}
		}
		else
		{
			SetLoadingScreen(false);
		}

		_playerObj = GameObject.FindGameObjectWithTag("Player");
	}

	public string ReturnSceneName(SceneName name)
	{
		switch (name)
		{
			case SceneName.ManagerMaster:
				_currentSceneName = _ManagerMasterScene;
				break;
			
			case SceneName.DungeonGenV2:
				_currentSceneName = _DungeonGenV2Scene;
				break;
			
			case SceneName.TheOverworld:
				_currentSceneName = _TheOverworld;
				break;
			
			case SceneName.PlayerScene:
				_currentSceneName = _PlayerScene;
				break;
			
			case SceneName.MainMenu_UI:
				_currentSceneName = _MainMenuUI_Scene;
				break;

			default:
				Debug.LogError(
					"Invalid SceneName Given TO Scene Manager");
				// Overwriting the field with null for an unknown value makes SceneManagerLoad skip
				// the operation.
				_currentSceneName = null;
				break;
		}

		return _currentSceneName;
	}
	
	public void SceneManagerLoad(SceneName sceneName, loadState State, LoadSceneMode loadMode)
	{
        ReturnSceneName(sceneName);
		
        if (_currentSceneName != null)
		{
			switch (State) 
			{
				case loadState.LOAD: 
				// Load and unload operations are started but not tracked, and no loading screen is
				// shown.
				SceneManager.LoadSceneAsync(_currentSceneName, loadMode);
				break;

				case loadState.UNLOAD:
				SceneManager.UnloadSceneAsync(_currentSceneName);
				break;

				default:
					Debug.LogError($"Incorrect load state passed into LOAD/UNLOAD switch\nState:{State}\nName:{_currentSceneName}\nReturning FALSE");
					break;
			}		
		}
	}


    public void ManagerMasterScene(loadState State)
    {
		switch (State) 
		{
			case loadState.UNLOAD:
			// Only UNLOAD does anything here; any other state only logs a warning.
			SceneManager.UnloadSceneAsync(_ManagerMasterScene);
			break;

			default:
				Debug.LogWarning($"If no LoadSceneMode is passed, UNLOAD is assumed.\nState:{State}");
				break;
		}	
    }
	
	
	
	public void WaitWhileLoad(SceneName sceneName, LoadSceneMode loadMode)
	{
		string loadedSceneName;

		switch (sceneName)
		{
			case SceneName.ManagerMaster:
				loadedSceneName = _ManagerMasterScene;
				break;
			
			case SceneName.DungeonGenV2:
				loadedSceneName = _DungeonGenV2Scene;
				break;
			
			case SceneName.TheOverworld:
				loadedSceneName = _TheOverworld;
				break;
			
			case SceneName.PlayerScene:
				loadedSceneName = _PlayerScene;
				break;

			case SceneName.MainMenu_UI:
				loadedSceneName = _MainMenuUI_Scene;
				break;

			default:
				Debug.LogError(
					"Invalid SceneName Given TO Scene Manager");
				loadedSceneName = null;
				break;
		}
		
		// Resolves the name the same way as SceneNameToString and hands off to the coroutine, so
		// this method returns at once.
		StartCoroutine(_WaitWhileLoad(loadedSceneName, loadMode));
	}


private IEnumerator _WaitWhileLoad(string _SceneName, LoadSceneMode loadMode)
{
	AsyncOperation asyncOp = SceneManager.LoadSceneAsync(_SceneName, loadMode);
	
    // The load has already started, so it makes progress during the delay. The three-second
    // real-time wait ignores timeScale and runs only when the screen was hidden.
    if (!_loadingScreen.activeSelf)
    {
	    _loadingScreen.SetActive(true); // Set the loading screen true
	    yield return new WaitForSecondsRealtime(3f); //Minner delay for load screen to make sure it is on before load
    }

    while (!asyncOp.isDone) // Wait until the scene is fully loaded
	{
		yield return null; // Check again on next frame
	}

	Debug.Log($"Scene: {_SceneName} has been LOADED");
	_loadingScreen.SetActive(false);
}
	
	public void WaitWhileLoadThenUnload(SceneName loadSceneName, SceneName unloadSceneName, LoadSceneMode loadMode)
	{
		StartCoroutine(_WaitWhileLoadThenUnload(SceneNameToString(loadSceneName), SceneNameToString(unloadSceneName), loadMode));
	}

	private IEnumerator _WaitWhileLoadThenUnload(string _SceneName, string _unloadSceneName, LoadSceneMode loadMode)
	{
		// The unload is started first and not awaited, so both operations run at once. The screen
		// is hidden when the load finishes, whatever the state of the unload.
		SceneManager.UnloadSceneAsync(_unloadSceneName);
		
		AsyncOperation asyncOp = SceneManager.LoadSceneAsync(_SceneName, loadMode);
		// With activation allowed, the scene activates as soon as it is loaded and isDone can
		// become true; with false the operation would stop short of finishing.
		asyncOp.allowSceneActivation = true;
		
		if (!_loadingScreen.activeSelf)
		{
			SetLoadingScreen(true); // Set the loading screen true
			
			yield return new WaitForSecondsRealtime(3f); //Minner delay for load screen to make sure it is on before load
		}
		
		while (!asyncOp.isDone) // Wait until the scene is fully loaded
		{
			yield return null; // Check again on next frame
		}

		Debug.Log($"Scene: {_SceneName} has been LOADED");
		
		SetLoadingScreen(false);
	}


	public void SetLoadingScreen(bool isOn)
	{
		if (isOn)
		{
			_loadingScreen.SetActive(true);
		}
		else
		{
			_loadingScreen.SetActive(false);
		}
	}




	public string SceneNameToString(SceneName sceneName)
	{
		switch (sceneName)
		{
			case SceneName.ManagerMaster:
				return _ManagerMasterScene;
			
			case SceneName.DungeonGenV2:
				return _DungeonGenV2Scene;
			
			case SceneName.TheOverworld:
				return _TheOverworld;
			
			case SceneName.PlayerScene:
				return _PlayerScene;
			
			case SceneName.MainMenu_UI:
				return _MainMenuUI_Scene;
			
			default:
				Debug.LogError(
					"Invalid SceneName Given To Scene Manager");
				return null;
		}
	}


	/// <summary>
	/// An unknown value returns a default Scene, which is not valid.
	/// </summary>
	public Scene SceneNameToScene(SceneName sceneName)
	{
		switch (sceneName)
		{
			case SceneName.ManagerMaster:
				return SceneManager.GetSceneByName(_ManagerMasterScene);
			
			case SceneName.DungeonGenV2:
				return SceneManager.GetSceneByName(_DungeonGenV2Scene);
			
			case SceneName.TheOverworld:
				return SceneManager.GetSceneByName(_TheOverworld);
			
			case SceneName.PlayerScene:
				return SceneManager.GetSceneByName(_PlayerScene);
			
			case SceneName.MainMenu_UI:
				return SceneManager.GetSceneByName(_MainMenuUI_Scene);
			
			default:
				Debug.LogError(
					"Invalid SceneName Given To Scene Manager");
				return new Scene();
		}
	}
	
	private void Update()
	{
		// Retries every frame until a Player-tagged object exists, for example after the player
		// scene loads additively.
		if (_playerObj == null)
		{
			getPlayerObj();
		}
	}

	private void getPlayerObj()
	{
		_playerObj = GameObject.FindGameObjectWithTag("Player");
	}
}
