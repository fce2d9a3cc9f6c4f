/// <summary>
/// The game's scenes; SceneManager_Scr maps each to its scene name.
/// </summary>
public enum SceneName
{
    ManagerMaster,
    DungeonGenV2,
    TheOverworld,
    PlayerScene,
    MainMenu_UI
}
