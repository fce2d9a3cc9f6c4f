/// <summary>
/// The theme of a room's props and banners (CollectionThemesData).
/// </summary>
public enum RoomThemeName
{
    UNASSIGNED,
    PRISON,
    STORAGE_ROOM,
    SORCERERS_STUDY
}
