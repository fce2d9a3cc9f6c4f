using UnityEngine;

public class MazeCell : MonoBehaviour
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

    // if IsVisted is true then the cell won't be visited again
    public bool IsVisited { get; private set; }
    public CellType cellType;
    /// <summary>
    /// DoorList is the "no edge" default. Cells that keep it land in CreateDoor's warning branch.
    /// </summary>
    [field: SerializeField] public CellRoomEdge doorDirection { get; private set; } = CellRoomEdge.DoorList;

    //list of banners

    [SerializeField] GameObject[] roomBanners;
    #endregion

    // marks the cell as visited
    public void Visit()
    {
        IsVisited = true;
    }

    #region logic methods
    public void SetCellType(CellType type)
    {
        cellType = type;
    }

    public void SetCellRoomEdge(CellRoomEdge cellEdge)
    {
        doorDirection = cellEdge;
    }

    /// <summary>
    /// Turns on the light object, which must be the ninth child (index 8) of the cell prefab.
    /// </summary>
    public void SetUpLights()
    {
        int frequency = Random.Range(0, 10);
        if (frequency > 9)
        {
            Transform lightTransform = transform.GetChild(8);
            lightTransform.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only Room and RoomItemLocator cells carry banners. Inside a room that means the outline
    /// cells, since interior cells become RoomEmptyCell and doors become Door.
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

    #region cell wall methods

    public void ClearLeftWall()
    {
        wallLeft.SetActive(false);
    }

    public void ClearRightWall()
    {
        wallRight.SetActive(false);
    }

    public void ClearFrontWall()
    {
        wallFront.SetActive(false);
    }

    public void ClearBackWall()
    {
        wallBack.SetActive(false);
    }

    public void ClearAllWalls()
    {
        wallFront.SetActive(false);
        wallBack.SetActive(false);
        wallRight.SetActive(false);
        wallLeft.SetActive(false);
    }

    #endregion

    #region Getters
    public GameObject[] GetCellsBanners()
    {
        return roomBanners;
    }
    #endregion
}
