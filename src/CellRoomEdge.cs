/// <summary>
/// The side of a room's edge cell where a door can go; DoorList is the "no edge" default.
/// </summary>
public enum CellRoomEdge
{
    top,
    bottom,
    left,
    right,
    DoorList
}
