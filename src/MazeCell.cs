/*
 * One cell of a generated maze. It holds four wall objects, a cover block shown until the cell is
 * visited, an optional light sconce, and a list of banners. Visit marks the cell, removes the
 * cover and hides the sconce. The Clear methods destroy walls and null their fields. SetUpLights
 * then reads which wall fields are still non-null to orient the sconce, so its result depends on
 * walls having been cleared first.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MazeCell : MonoBehaviour
{
    [Header("Maze Creation Prefabs")]
    [SerializeField]
    private GameObject _leftWall;

    [SerializeField]
    private GameObject _rightWall;

    [SerializeField]
    private GameObject _frontWall;

    [SerializeField]
    private GameObject _backWall;

    [SerializeField]
    private GameObject _unvisitedBlock;

    [SerializeField]
    private GameObject _lightSconce;

    [Header("Maze Lights Prefabs")]
    [SerializeField]
    private bool use_light_sconce = true;

    [Header("Maze Banner Prefabs")]
    [SerializeField]
    private bool _isBannerCell = false;

    [SerializeField]
    private List<GameObject> _cellBanners = new List<GameObject>();


    public CellType cellType { get; private set; }
    public bool IsVisited { get; private set; }

    public void Visit() 
    {
        IsVisited = true;
        // Destroy is deferred to the end of the frame, so deactivating first hides the block
        // immediately.
        _unvisitedBlock.SetActive(false);
        Destroy(_unvisitedBlock);

        if(use_light_sconce)
        {
            // Hidden here; SetUpLights switches it back on.
            _lightSconce.SetActive(false);
        }
    }

    public void SetCellType(CellType newType)
    {
        cellType = newType;
    }

    public void SetCellRoomEdge(CellRoomEdge RemainingEdgeDirection)
    {
        doorDirection = RemainingEdgeDirection;
    }

    public List<GameObject> GetCellsBanners()
    {
        // Returns the serialized list itself, not a copy, so changes made by callers alter the
        // cell's list.
        return _cellBanners;
    }

    public void ClearLeftWall() 
    {
        Destroy(_leftWall);
        // Destroy is deferred, so nulling the field lets SetUpLights see the wall as gone within
        // the same frame.
        _leftWall = null;
    }

    public void ClearRightWall()
    {
        Destroy(_rightWall);
        _rightWall = null;
    }

    public void ClearFrontWall()
    {
        Destroy(_frontWall);
        _frontWall = null;
    }

    public void ClearBackWall()
    {
        Destroy(_backWall);
        _backWall = null;
    }

    public void ClearAllWalls()
    {
        Destroy(_leftWall);
        Destroy(_rightWall);
        Destroy(_frontWall);
        Destroy(_backWall);

        if(use_light_sconce)
        {
            Destroy(_lightSconce);
        }


        _leftWall = null;
        _rightWall = null;
        _frontWall = null;
        _backWall = null;
        // The field is nulled even when the sconce is not destroyed, so SetUpLights returns at
        // once afterwards.
        _lightSconce = null;

    }

    /// <summary>
    /// Returns at once when use_light_sconce is off or the sconce is gone. Otherwise the sconce
    /// turns toward the first wall still present, checked in the order right, left, back, front,
    /// with yaws of 0, 180, 90 and -90.
    /// </summary>
    public void SetUpLights()
    {
        if(!use_light_sconce || _lightSconce == null) { return; }

        _lightSconce.SetActive(true);

        if (_rightWall != null)
        {
            _lightSconce.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else if (_leftWall != null)
        {
            _lightSconce.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
        }
        else if (_backWall != null)
        {
            _lightSconce.transform.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
        }
        else if (_frontWall != null)
        {
            _lightSconce.transform.localRotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));

        }

    }
}
