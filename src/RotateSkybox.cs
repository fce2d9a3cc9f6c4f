using UnityEngine;
using UnityEngine.SceneManagement;

public class RotateSkybox : MonoBehaviour
{
	[SerializeField]
    private float _rotationSpeed = 1f; // Speed of rotation
	
	private SceneManager_Scr _sceneLoader;
	
	[SerializeField]
	private bool _inOverworld = false;
	private string _overworldSceneName = "YourSceneName";
	
	
	private void Start()
	{
		_sceneLoader = SceneManager_Scr.Instance;
		// The name is resolved through the scene manager so that it matches the inspector value
		// used for loading.
		_overworldSceneName = _sceneLoader.ReturnSceneName(SceneName.TheOverworld);
	}

	private bool IsSceneLoaded(string sceneName)
	{
		// Get the number of loaded scenes
		int sceneCount = SceneManager.sceneCount;

		// Iterate through all loaded scenes to check if the sceneName is loaded
		for (int i = 0; i < sceneCount; i++)
		{
			Scene loadedScene = SceneManager.GetSceneAt(i);
			if (loadedScene.name == sceneName)
			{
				return true;  // Scene is loaded
			}
		}

		return false;  // Scene is not loaded
	}
	
	/// <summary>
	/// The skybox rotates only while the overworld scene is among the loaded scenes. The check is
	/// done every frame, so it follows additive loads and unloads.
	/// </summary>
	void Update()
	{
		bool overworldIsLoaded = IsSceneLoaded(_overworldSceneName);

		if (overworldIsLoaded)
		{
			_inOverworld = true;
		}
		else
		{
			_inOverworld = false;
		}
			

		if (!_inOverworld)
		{
			return;
		}
		
		// Get the current rotation from the skybox material
		float rotation = RenderSettings.skybox.GetFloat("_Rotation");
        
		// Apply the rotation based on speed and time
		rotation += _rotationSpeed * Time.deltaTime;
        
		// Set the updated rotation back to the skybox material
		RenderSettings.skybox.SetFloat("_Rotation", rotation);
	}
}
