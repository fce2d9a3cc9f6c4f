/// <summary>
/// Whether SceneManager_Scr loads or unloads a scene.
/// </summary>
public enum loadState
{
    LOAD,
    UNLOAD
}
