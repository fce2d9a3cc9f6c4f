/*
 * Defines the kinds a maze cell can be, and holds references to the cell's four wall objects, its
 * banners and its door direction. It also decides from the cell's kind whether the cell shows
 * banners.
 */
using UnityEngine;

public partial class MazeCell : MonoBehaviour
{
    public enum CellType
    {
        Unset, // 0
        Room, // 1
        RoomItemLocator //2
        ,RoomEmptyCell // 3
        , Maze // 4
        , Door // 5
    }


    #region Fields
    //Object field for each maze wall.
    [SerializeField] public GameObject wallLeft;
    [SerializeField] public GameObject wallRight;
    [SerializeField] public GameObject wallFront;
    [SerializeField] public GameObject wallBack;

    /// <summary>
    /// Starts as DoorList, and because the setter is private only MazeCell code can change it.
    /// </summary>
    [field: SerializeField] public CellRoomEdge doorDirection { get; private set; } = CellRoomEdge.DoorList;

    //list of banners

    [SerializeField] GameObject[] roomBanners;
    #endregion

    #region logic methods
    /// <summary>
    /// Only Room and RoomItemLocator cells count as banner cells. Unset, RoomEmptyCell, Maze, Door
    /// and any unnamed enum value all give false.
    /// </summary>
    public bool IsBannerCell()
    {
        switch (cellType)
        {
            case CellType.Unset:
                return false;
            case CellType.Room:
            case CellType.RoomItemLocator:
                return true;
            case CellType.RoomEmptyCell:
                return false;
            case CellType.Maze:
                return false;
            case CellType.Door:
                return false;
            default:

                return false;
                
        }
    }
    #endregion

}
