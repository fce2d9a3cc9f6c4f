using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using Unity.AI.Navigation;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Scene = UnityEngine.SceneManagement.Scene;
public class MazeGenerator : MonoBehaviour
{
    SceneManager_Scr _sceneLoader;

    Scene _dungeonScene;

    ItemDatabaseManager _itemDatabase;

    #region Fields
    // Prefabs for the maze cells
    [Header("Maze Creation Prefabs")]
    [SerializeField] private MazeCell[] _mazeCellPrefabs;
    [SerializeField] private GameObject[] _mazeFloorPrefabs;

    //Maze roof height
    [SerializeField] private float _mazeRoofHeight = 5.5f;


    // Serialized fields for maze dimensions and cell size
    [Header("Maze Creation Settings")]
    [SerializeField] private int _mazeWidth;
    [SerializeField] private int _mazeDepth;
    [SerializeField] private int _cellSize;

    [Header("Room Creation Settings")]
    [SerializeField] private int _maxRoomSize;

    // Room creation settings
    [Header("Room Settings")]
    [SerializeField] private int _maxRoomWidth = 10; // Maximum width of a room
    [SerializeField] private int _maxRoomDepth = 10; // Maximum depth of a room
    [SerializeField] private int _minRoomWidth = 3;  // Minimum width of a room
    [SerializeField] private int _minRoomDepth = 3;  // Minimum depth of a room
    [Tooltip("Number of rooms based on maze size.")]
    [SerializeField] private int _roomSizeFactor = 10;  // Number of rooms based on maze size (lower value = more frequent rooms).
    [Tooltip("Maximum number of failed room placement attempts.")]
    [SerializeField] private int _maxFailures = 100; // Maximum number of failed room placement attempts
    [SerializeField] private CollectionThemesData[] _collectionThemes;

    [Header("Room Fog Setting")]
    [SerializeField] private float _fogChangeSpeed = 5f;

    [Header("Door Implimentation Settings")]
    [Tooltip("Chance  of door is 1/_doorChance.")]
    [SerializeField] private int _doorChance;
    [SerializeField] private int _doorCountMax = 2;  // Maximum number of doors per room
    private int _doorCountMin = 1;  // Minimum number of doors per room

    [SerializeField] GameObject[] _dungeonDoorPrefabs; // Prefab for the doors

    [Header("Room Object And Mob Spawn Settings")]
    [SerializeField, Range(0, 100)] private int _objectSpawnChancePercent = 50;
    [SerializeField, Range(0, 100)] private int _monsterSpawnChancePercent = 20;
    [SerializeField] private GameObject[] _dungeonMobCollectionsPrefabs;

    // Player start SpawnPlayer
    [Header("Player Start Point Settings")]
    [SerializeField] private GameObject _player = null;  // Player prefab or object

    // Parent objects for better organization in the Unity hierarchy
    [SerializeField] private LayerMask _navMeshLayers;
    private NavMeshSurface _navMeshSurface;
    private GameObject _mazeHolder;
    private GameObject _mazeFloorHolder;
    private GameObject _mazeRoofHolder;
    private GameObject _mazeDoorHolder;
    private GameObject _mazeRoomTriggerHolder;
    private GameObject _mazeRoomItemCollectionsHolder;
    private GameObject _MazeMonstersHolder;

    // Grid to store maze cells
    private MazeCell[,] _mazeGrid;

    //Array of array to hold edges of each room
    List<List<MazeCell>> _RoomsEdgesArray = new List<List<MazeCell>>();

    //Array of array to hold positons of each cell in a room
    List<List<Vector3>> _roomCellPositions = new List<List<Vector3>>();

    [Header("Debug Options")]
    [SerializeField] private bool _roomItem_Pos_DebugOn = false;
    [SerializeField] private bool _roomItem_SpawnChance_DebugOn = false;

    #endregion


    // Delegate for NavMesh setup completion
    public delegate void NavMeshSetupCompletedEventHandler();

    // Event for NavMesh setup completion
    public event NavMeshSetupCompletedEventHandler OnMazeNavMeshSetupCompleted;

    private HashSet<Vector2Int> _occupiedCells = new HashSet<Vector2Int>();

    // Start is called before the first frame update
    void Start()
    {
        Debug.LogWarning("Maze Gen Start called");

        // sets up things for changing scenes
        _sceneLoader = SceneManager_Scr.Instance;
        _itemDatabase = ItemDatabaseManager.Instance;

        // Loads the scenes based on the string name provided
        _dungeonScene = _sceneLoader.SceneNameToScene(SceneName.DungeonGenV2);

        // sets the active scene so that instanced objects are places in the dungeon
        SceneManager.SetActiveScene(_dungeonScene);



        RenderSettings.fog = true;

        // Creating a holder object for the maze
        _mazeHolder = new GameObject("_mazeHolder");

        _mazeFloorHolder = new GameObject("_mazeFloorHolder");
        // The surface sits on the floor holder, and its layerMask decides which geometry is baked.
        _navMeshSurface = _mazeFloorHolder.AddComponent<NavMeshSurface>();
        _navMeshSurface.layerMask = _navMeshLayers;

        _mazeRoofHolder = new GameObject("_mazeRoof_Holder");

        // keeps things neat I think
        _mazeDoorHolder = new GameObject("_mazeDoor_Holder");

        //holds all the triggers used to change the fog of the rooms
        _mazeRoomTriggerHolder = new GameObject("_mazeRoomTrigger_Holder");

        _mazeRoomItemCollectionsHolder = new GameObject("_mazeRoomItemCollections_Holder");

        _MazeMonstersHolder = new GameObject("_MazeMonsters_Holder");

        // Initializing the maze grid
        _mazeGrid = new MazeCell[_mazeWidth, _mazeDepth];

        //loop throug each x and each y
        for (int x = 0; x < _mazeWidth; x++)
        {

            for (int y = 0; y < _mazeDepth; y++)
            {
                //chose random prefab for maze cell 
                MazeCell _tmp_MazeCell = _mazeCellPrefabs[UnityEngine.Random.Range(0, _mazeCellPrefabs.Length)];

                // vars
                Vector3 cellPos = new Vector3(x * _cellSize, 0, y * _cellSize);

                _mazeGrid[x, y] = Instantiate(_tmp_MazeCell, cellPos, _tmp_MazeCell.transform.rotation);
                _mazeGrid[x, y].SetCellType(MazeCell.CellType.Maze);
                _mazeGrid[x, y].transform.SetParent(_mazeHolder.transform,true);
            }
        }

        // Runs from -1 to width or depth inclusive, so floor and roof extend one cell past the
        // grid on every side. A 10 x 8 maze gets 12 x 10 = 120 floor tiles and 120 roof tiles.
        for (int w = -1; w <= _mazeWidth; w++)
        {
            for (int d = -1; d <= _mazeDepth; d++)
            {
                //create floor
                Vector3 floorPos = new Vector3(w * _cellSize, 0, d * _cellSize);
                var floorPrefab = _mazeFloorPrefabs[UnityEngine.Random.Range(0, _mazeFloorPrefabs.Length)];
                Vector3 roofPos = new Vector3(floorPos.x, _mazeRoofHeight, floorPos.z);
                var floor = Instantiate(floorPrefab, floorPos + (Vector3.down / 2), Quaternion.identity);
                floor.transform.SetParent(_mazeFloorHolder.transform,true);

                // The roof reuses a floor prefab, raised to _mazeRoofHeight.
                var roof = Instantiate(floorPrefab, roofPos + (Vector3.down / 2), Quaternion.identity);
                roof.transform.SetParent(_mazeRoofHolder.transform,true);
                // Removing the collider stops the roof tile from acting as solid geometry.
                Destroy(roof.GetComponent<Collider>());

            }
        }

        // Rooms are cut before the maze is carved. Every room cell is marked visited, so the
        // depth-first carve walks around rooms and never opens a wall into them. Doors are the
        // only openings between a room and the corridors.
        GenerateRooms();

        // The carve recurses once per newly reached cell, so the call depth can approach
        // _mazeWidth * _mazeDepth on a large grid. It starts from every cell still unvisited
        // once the rooms are cut, so corridors that rooms and the border wall in are carved too.
        foreach (MazeCell cell in _mazeGrid)
        {
            if (cell.IsVisited == false)
            {
                GenerateMaze(null, cell);
            }
        }

        if (_doorCountMin < 1)
        {
            _doorCountMin = 1;
        }

        foreach (List<MazeCell> roomEdges in _RoomsEdgesArray)
        {
            GenerateDoors(roomEdges);
        }
        SetUpMazeLights();

        // This first bake covers only walls, floor and doors. Furniture and mobs are spawned after
        // it, and BuildNavMesh() at the end bakes again so those objects are included.
        _navMeshSurface.BuildNavMesh();

        GenerateRoomObjects();
        GenerateMobs();
        

        SpawnPlayer();

        // The final bake waits until the end of this frame so everything spawned above is in
        // place. Only then is OnMazeNavMeshSetupCompleted raised, so listeners must not query the
        // navmesh before that event.
        StartCoroutine(BuildNavMesh());

        RenderSettings.fog = true;
    }

    /// <summary>
    /// Recursive backtracker. It carves from previousCell into currentCell, then keeps taking a
    /// random unvisited neighbour until none is left, and after that returns to the caller.
    /// </summary>
    private void GenerateMaze(MazeCell previousCell, MazeCell currentCell)
    {
        // chek current cell so that it is not valid to visit again
        currentCell.Visit();

        // clear walls
        ClearWalls(previousCell, currentCell);

        MazeCell nextCell;

        do
        {
            nextCell = GetNextUnvisitedCell(currentCell);

            if (nextCell != null)
            {
                GenerateMaze(currentCell, nextCell);
            }
        } while (nextCell != null);
    }

    private MazeCell GetNextUnvisitedCell(MazeCell currentCell)
    {// Returns the next unvisited cell adjacent to the current cell
        var unvisitedCells = GetUnvisitedCells(currentCell);
        // Sorting by a random key shuffles the up-to-four neighbours, so the carve direction is
        // random. Equal keys keep their yield order.
        return unvisitedCells.OrderBy(x => UnityEngine.Random.Range(1, 10)).FirstOrDefault();
    }

    private IEnumerable<MazeCell> GetUnvisitedCells(MazeCell currentCell)
    {// IEnumerable<MazeCell>: A collection of unvisited MazeCell objects

        // getting currents cell grid position
        int x = (int)currentCell.transform.position.x / _cellSize;
        int z = (int)currentCell.transform.position.z / _cellSize;

        #region If Statments
        // check if right cell is within the grid boundaries
        if (x + 1 < _mazeWidth)
        {
            var cellToRight = _mazeGrid[x + 1, z];

            //returns right cell if it is not visited
            if (cellToRight.IsVisited == false)
            {
                yield return cellToRight;
            }
        }

        if (x - 1 >= 0)
        {
            var cellToLeft = _mazeGrid[x - 1, z];

            if (cellToLeft.IsVisited == false)
            {
                yield return cellToLeft;
            }
        }

        if (z + 1 < _mazeDepth)
        {
            var cellToFront = _mazeGrid[x, z + 1];

            if (cellToFront.IsVisited == false)
            {
                yield return cellToFront;
            }
        }

        if (z - 1 >= 0)
        {
            var cellToBack = _mazeGrid[x, z - 1];

            if (cellToBack.IsVisited == false)
            {
                yield return cellToBack;
            }
        }
        #endregion
    }

    private void ClearWalls(MazeCell previousCell, MazeCell currentCell)
    {// taking the previous cell and current cell as args
        // previousCell: cell form which the gen came
        // currentCell: cell we are currently at

        // gaurd clause
        if (previousCell == null)
        {
            return;
        }


        // Cells differ along only one axis, and that axis and its sign pick which pair of facing
        // walls to open.
        if (previousCell.transform.position.x < currentCell.transform.position.x)
        {
            // prev --> current is right
            previousCell.ClearRightWall();
            currentCell.ClearLeftWall();
            return;
        }
        else if (previousCell.transform.position.x > currentCell.transform.position.x)
        {
            // prev --> current is left
            previousCell.ClearLeftWall();
            currentCell.ClearRightWall();
            return;
        }
        else if (previousCell.transform.position.z < currentCell.transform.position.z)
        {
            // prev --> current is front
            previousCell.ClearFrontWall();
            currentCell.ClearBackWall();
            return;
        }
        else if (previousCell.transform.position.z > currentCell.transform.position.z)
        {
            // prev --> current is back
            previousCell.ClearBackWall();
            currentCell.ClearFrontWall();
            return;
        }

    }

    /// <summary>
    /// Tries random room rectangles until roomCount rooms are placed or _maxFailures attempts fail
    /// in a row. Each success resets the failure count, so the limit counts consecutive misses.
    /// </summary>
    private void GenerateRooms()
    {
        // Calculate the number of rooms based on the maze size and the room size factor.
        int cellCount = _mazeWidth * _mazeDepth;
        // One room is wanted per _roomSizeFactor cells. For example, 30 x 30 = 900 cells with a
        // factor of 10 gives 90 rooms. A factor of 0 throws, because this is integer division.
        int roomCount = cellCount / _roomSizeFactor;
        int failures = 0;
        int roomsGenerated = 0;

        // Keep generating rooms until the desired room count is reached or the failure limit is exceeded.
        while (roomsGenerated < roomCount && failures < _maxFailures)
        {
            // Randomly select a starting point for the room's bottom-left corner in a grid-based maze system.
            int startX = UnityEngine.Random.Range(0, _mazeWidth);
            int startZ = UnityEngine.Random.Range(0, _mazeDepth);

            // Determine room width and depth based on random values, within specified bounds.
            int roomWidth = UnityEngine.Random.Range(_minRoomWidth, _maxRoomWidth + 1);
            int roomDepth = UnityEngine.Random.Range(_minRoomDepth, _maxRoomDepth + 1);

            // Code to prevent rooms from exceeding the maze's boundaries.
            if (startX + roomWidth > _mazeWidth || startZ + roomDepth > _mazeDepth)
            {
                if (startX + roomWidth > _mazeWidth)
                    startX = _mazeWidth - roomWidth;
                if (startZ + roomDepth > _mazeDepth)
                    startZ = _mazeDepth - roomDepth;
            }

            bool canPlaceRoom = true;

            // Check each slot where the room would be placed, including a surrounding wall.
            for (int x = -1; x <= roomWidth; x++)
            {
                for (int z = -1; z <= roomDepth; z++)
                {
                    // Ensure coordinates are within the maze bounds.
                    if ((startX + x >= 0 && startZ + z >= 0 && startX + x < _mazeWidth && startZ + z < _mazeDepth))
                    {
                        var currentMazeCell = _mazeGrid[startX + x, startZ + z];

                        // Check if the slot is already occupied by another room.
                        if (currentMazeCell == null || _occupiedCells.Contains(new Vector2Int(startX + x, startZ + z)))
                        {
                            canPlaceRoom = false;
                            break;  // No need to check further if one slot is not available.
                        }
                    }
                }
            }

            List<MazeCell> roomEdgeCells = new List<MazeCell>();
            // Room setup logic if placing the room is feasible.
            if (canPlaceRoom)
            {
                for (int x = 0; x < roomWidth; x++)
                {
                    for (int z = 0; z < roomDepth; z++)
                    {
                        var currentMazeCell = _mazeGrid[startX + x, startZ + z];

                        // Marks the cell visited so GenerateMaze treats room cells as already
                        // taken.
                        currentMazeCell.Visit();

                        // Mark the cell as part of a room.
                        currentMazeCell.SetCellType(MazeCell.CellType.Room);

                        // Mark the current maze cell as occupied.

                        _occupiedCells.Add(new Vector2Int(startX + x, startZ + z));

                        #region Room Edge Logic

                        // Only walls facing into the room are opened. Walls on the room's outline
                        // stay until a door clears one.
                        if (x == 0 && z == 0)
                        {
                            currentMazeCell.ClearFrontWall();
                            currentMazeCell.ClearRightWall();
                        }
                        else if (x == 0 && z == roomDepth - 1)
                        {
                            currentMazeCell.ClearRightWall();
                            currentMazeCell.ClearBackWall();
                        }
                        else if (x == roomWidth - 1 && z == roomDepth - 1)
                        {
                            currentMazeCell.ClearBackWall();
                            currentMazeCell.ClearLeftWall();
                        }
                        else if (x == roomWidth - 1 && z == 0)
                        {
                            currentMazeCell.ClearLeftWall();
                            currentMazeCell.ClearFrontWall();
                        }
                        else if (z == roomDepth - 1) // Cell is in the Z edge.
                        {
                            currentMazeCell.ClearLeftWall();
                            currentMazeCell.ClearRightWall();
                            currentMazeCell.ClearBackWall();

                            // An edge cell on the maze's outer boundary is left out of the door
                            // candidates. Its door would need a neighbour beyond the grid, and
                            // CreateDoor indexes that neighbour directly.
                            if (!(currentMazeCell.transform.position.z / _cellSize == _mazeDepth - 1))
                            {
                                roomEdgeCells.Add(currentMazeCell);
                                currentMazeCell.SetCellRoomEdge(CellRoomEdge.top);
                            }

                        }
                        else if (x == roomWidth - 1)
                        {
                            currentMazeCell.ClearLeftWall();
                            currentMazeCell.ClearFrontWall();
                            currentMazeCell.ClearBackWall();

                            if (!(currentMazeCell.transform.position.x / _cellSize == _mazeWidth - 1))
                            { 
                                currentMazeCell.SetCellRoomEdge(CellRoomEdge.right);
                                roomEdgeCells.Add(currentMazeCell);
                            }
                        }
                        else if (z == 0)
                        {
                            currentMazeCell.ClearFrontWall();
                            currentMazeCell.ClearLeftWall();
                            currentMazeCell.ClearRightWall();


                            if (!(currentMazeCell.transform.position.z / _cellSize == 0f))
                            {
                                currentMazeCell.SetCellRoomEdge(CellRoomEdge.bottom);
                                roomEdgeCells.Add(currentMazeCell);
                            }
                        }
                        else if (x == 0)
                        {
                            currentMazeCell.ClearRightWall();
                            currentMazeCell.ClearFrontWall();
                            currentMazeCell.ClearBackWall();

                            if (!(currentMazeCell.transform.position.x / _cellSize == 0f))
                            {
                                currentMazeCell.SetCellRoomEdge(CellRoomEdge.left);
                                roomEdgeCells.Add(currentMazeCell);
                            }
                        }
                        else
                        {
                            // Interior cells have no walls. RoomEmptyCell also keeps them out of
                            // IsBannerCell, so banners only appear on outline cells.
                            currentMazeCell.ClearAllWalls();
                            currentMazeCell.SetCellType(MazeCell.CellType.RoomEmptyCell);
                        }
                        #endregion Room Edge Logic
                    }
                }

                CreateRoomTrigger(startX, startZ, roomWidth, roomDepth);
                // One list per room, in the order rooms are created. GenerateDoors runs over these
                // after carving, so door openings are not closed again by the carve.
                _RoomsEdgesArray.Add(roomEdgeCells);

                roomsGenerated++;
                failures = 0;
            }
            else
            {
                failures++;
            }
        }
    }

    /// <summary>
    /// Creates A Room Trigger With The Purpose Of Changing The Fog When Crossed Over(Entered).
    /// </summary>
    private void CreateRoomTrigger(int startX, int startZ, int roomWidth, int roomDepth)
    {
        // Float division: with _cellSize 5 this gives 2.5.
        float mazeCellSizeOver2 = _cellSize / 2f;

        // Create a GameObject for the trigger
        GameObject _triggerObject = new GameObject($"RoomTrigger_{startX * _cellSize}_{startZ * _cellSize}");

        //vars
        float centerX = (startX * _cellSize) + ((roomWidth * _cellSize) / 2f) - mazeCellSizeOver2; // Half of the room's width in WORLD SPACE
        float centerZ = (startZ * _cellSize) + ((roomDepth * _cellSize) / 2f) - mazeCellSizeOver2; // Half of the room's depth in WORLD SPACE


        //trigger pos 
        _triggerObject.transform.position = new Vector3(centerX, 1, centerZ);

        // Add a BoxCollider to the GameObject to use as the trigger area
        BoxCollider triggerCollider = _triggerObject.AddComponent<BoxCollider>();
        // The box covers the room's full footprint but is only 1 unit tall, centred at y = 1.
        triggerCollider.size = new(_cellSize * roomWidth,1, _cellSize * roomDepth);
        triggerCollider.isTrigger = true;
        _triggerObject.transform.SetParent(_mazeRoomTriggerHolder.transform, true);

        // fog change onTrigger
        OnRoomEntered onRoomEntered = _triggerObject.AddComponent<OnRoomEntered>();
        onRoomEntered.SetRoomDimensions(new Vector3(startX, 0, startZ), roomWidth, roomDepth, _cellSize, _mazeWidth, _mazeDepth, _fogChangeSpeed);

        #region Room Item Creation
        // Get a list of all cell positions in the room...
        List<Vector3> thisRoomCells = new();


        for (int w = 0; w < roomWidth; w++)
        {
            for (int d = 0; d < roomDepth; d++)
            {
                if (_roomItem_Pos_DebugOn)
                {
                    var debug_cell = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    debug_cell.GetComponent<Renderer>().material.color = Color.red;
                    debug_cell.transform.position =

                         new Vector3((startX * _cellSize) + (w * _cellSize), 0, (startZ * _cellSize) + d * _cellSize);
                }

                // The order of _roomCellPositions matches _RoomsEdgesArray, one entry per room,
                // holding the world position of every cell including edges and corners.
                thisRoomCells.Add
                    (new Vector3((startX * _cellSize) + (w * _cellSize), 0, (startZ * _cellSize) + d * _cellSize));
            }
        }

        _roomCellPositions.Add(thisRoomCells);
        #endregion Room Item Creation
    }

    /// <summary>
    /// Places between _doorCountMin and _doorCountMax doors on one room's edge cells. A candidate
    /// list is drawn by chance first, then a top-up pass adds random cells until the minimum is
    /// met.
    /// </summary>
    private void GenerateDoors(List<MazeCell> cellArray)
    {
        int doorCount = 0;
        var doorCells = new List<MazeCell>();
        var validDoorCells = new List<MazeCell>();

        foreach (var cell in cellArray)
        {
            if (doorCount >= _doorCountMax) return; // Ensure no more than the allowed number of doors are placed

            // Each edge cell becomes a candidate with chance 1/_doorChance. With 1 every cell
            // qualifies.
            bool hasDoor = UnityEngine.Random.Range(0, _doorChance) == 0; // Adjust probability by modifying _doorChance
            if (hasDoor)
            {
                if (CanPlaceDoor(cell, validDoorCells))
                {
                    validDoorCells.Add(cell);
                }
            }
        }

        // Optionally randomize the order of doors to place
        validDoorCells = validDoorCells.OrderBy(x => UnityEngine.Random.Range(0, validDoorCells.Count)).ToList();

        foreach (var doorCell in validDoorCells)
        {
            if (doorCount == _doorCountMax) break; // Stop if the maximum number of doors is reached

            doorCell.SetCellType(MazeCell.CellType.Door);
            CreateDoor(doorCell);
            doorCells.Add(doorCell);
            doorCount++;
        }

        // Ensure the minimum number of doors is placed
        if (doorCount < _doorCountMin && cellArray.Count > 0)
        {
            while (doorCount < _doorCountMin)
            {
                var randomCell = cellArray[UnityEngine.Random.Range(0, cellArray.Count)];
                if (!doorCells.Contains(randomCell) && CanPlaceDoor(randomCell, doorCells))
                {
                    randomCell.SetCellType(MazeCell.CellType.Door);
                    doorCells.Add(randomCell);
                    CreateDoor(randomCell);
                    doorCount++;
                }
                // Stops once every edge cell is a door, since no further cell could be added.
                if(doorCells.Count >= cellArray.Count)
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Rejects a cell that shares a side with an existing door, which keeps doors at least one cell
    /// apart. Diagonal neighbours are allowed.
    /// </summary>
    private bool CanPlaceDoor(MazeCell cell, List<MazeCell> doorCells)
    {
        int cellX = (int)cell.transform.position.x / _cellSize;
        int cellZ = (int)cell.transform.position.z / _cellSize;

        // Ensure no other doors are directly adjacent to this cell
        foreach (var doorCell in doorCells)
        {
            int offsetX = Mathf.Abs((int)doorCell.transform.position.x / _cellSize - cellX);
            int offsetZ = Mathf.Abs((int)doorCell.transform.position.z / _cellSize - cellZ);

            if ((offsetX == 1 && offsetZ == 0) || (offsetX == 0 && offsetZ == 1))
            {
                return false; // Not allowed to place if too close to another door
            }
        }

        return true;
    }
    /// <summary>
    /// Opens the door cell's outline wall together with the facing wall of the corridor cell beyond
    /// it. The neighbour index is always inside the grid, because boundary edge cells never get a
    /// direction.
    /// </summary>
    private void CreateDoor(MazeCell DoorCell)
    {
        int doorCellX = (int)(DoorCell.transform.position.x / _cellSize);
        int doorCellZ = (int)(DoorCell.transform.position.z / _cellSize);

        // Left doors keep this zero rotation. The other sides turn the prefab 90, 180 or 270
        // degrees to face outward.
        Vector3 doorRot = Vector3.zero;

        switch (DoorCell.doorDirection)
        {
            case CellRoomEdge.top:
                doorRot = new Vector3(0, 90, 0); // Rotate 90 degrees

                //remove wall crrently infron -> to identify edge and door, top
                DoorCell.ClearFrontWall();

                // remove wall of the next cell -> to connect the door to the next room
                _mazeGrid[doorCellX, doorCellZ + 1].ClearBackWall();
                break;
            case CellRoomEdge.bottom:
                doorRot = new Vector3(0, 270, 0); // Rotate 270 degrees

                DoorCell.ClearBackWall();
                _mazeGrid[doorCellX, doorCellZ - 1].ClearFrontWall();
                break;
            case CellRoomEdge.left:
                DoorCell.ClearLeftWall();
                _mazeGrid[doorCellX - 1, doorCellZ].ClearRightWall();
                break;
            case CellRoomEdge.right:
                doorRot = new Vector3(0, 180, 0); // Rotate 180 degrees

                DoorCell.ClearRightWall();
                _mazeGrid[doorCellX + 1, doorCellZ].ClearLeftWall();
                break;
            default:
                Debug.LogWarning($"Cell with no CellRoomEdge assigned was passed as argument in CreateDoor(MazeCell DoorCell)" +
                    $"\nCell Name: {DoorCell.name}\nCell Possition: {DoorCell.transform.position.x}, {DoorCell.transform.position.z}");
                break;
        }

        // create the door at the given cell
        var _tmp_dungeonDoorPrefab = _dungeonDoorPrefabs[UnityEngine.Random.Range(0, _dungeonDoorPrefabs.Length)];

        GameObject temp_door = Instantiate(_tmp_dungeonDoorPrefab, DoorCell.transform.position, Quaternion.Euler(doorRot));
        temp_door.transform.SetParent(_mazeDoorHolder.transform,true);
    }

    /// <summary>
    /// Gives each room one random theme and places a themed collection on each non-door cell with
    /// chance _objectSpawnChancePercent out of 100. Banners on the room's outline cells get that
    /// same theme.
    /// </summary>
    private void GenerateRoomObjects()
    {
        //check for object spawnChance
        if (_objectSpawnChancePercent == 0)
        {
            Debug.LogError($"Spawn Chance Is {_objectSpawnChancePercent},\nEnding Item Spawning...");
            return;
        }

        //itterate over rooms
        float _item_Spacing = _cellSize * 2 * 0.5f / 3;

        foreach (List<Vector3> room in _roomCellPositions)
        {
            // Only 1 to 100 spawns anything. Zero is already handled above, so this drops
            // out-of-range values for every room.
            if (_objectSpawnChancePercent <= 0 || _objectSpawnChancePercent > 100)
            {
                continue;
            }

            //select random thematically appropriate room objects
            CollectionThemesData selectedRoomTheme = _collectionThemes[UnityEngine.Random.Range(0, _collectionThemes.Length)];

            //iterate over each roomCell to spawn an item and question whether or not to
            foreach (var roomCell in room)
            {
                #region Set Room Mesh Destails For Cells
                int x = (int)roomCell.x / _cellSize;  // Convert cell's world position to grid coordinates
                int z = (int)roomCell.z / _cellSize;

                if (_mazeGrid[x, z] != null && _mazeGrid[x, z].IsBannerCell())
                {
                    SetBanners(_mazeGrid[x, z], selectedRoomTheme);
                }
                else
                {
                    Debug.LogWarning($"{_mazeGrid[x, z]} is null or {_mazeGrid[x, z].IsBannerCell()}");
                }
                #endregion Set Room Mesh Destails For Cells


                #region Generate Room Content

                // Door cells stay empty so furniture never blocks the way through.
                if (IsCellTypeDoor(x, z))
                {
                    continue;
                }

                // Random.Range(0, 100) returns 0 to 99, so 50 gives a 50% chance and 100 always
                // spawns.
                if (UnityEngine.Random.Range(0, 100) < _objectSpawnChancePercent)
                {
                    if (_roomItem_SpawnChance_DebugOn)
                    {
                        Debug.Log($"Item created at {roomCell}");
                        var debug = GameObject.CreatePrimitive(PrimitiveType.Cube);
                        debug.GetComponent<Renderer>().material.color = Color.red;
                        debug.transform.position = roomCell + Vector3.up;
                    }

                    // create the entire prefab at the given room cell position
                    GameObject roomCollectionsParentObj = new GameObject($"ObjectSet_{roomCell}")
                    {
                        transform =
                        {
                            position = roomCell
                        }
                    };

                    // Passing the scene makes the collection instantiate into the dungeon scene
                    // before it is moved onto the cell.
                    GameObject roomCollection = (GameObject)Instantiate
                        (selectedRoomTheme.GetRandomThemedCollection(), _dungeonScene);

                    roomCollection.transform.position = roomCell;
                    roomCollection.transform.SetParent(roomCollectionsParentObj.transform);
                    roomCollectionsParentObj.transform.SetParent(_mazeRoomItemCollectionsHolder.transform,true);
                }
            }
            #endregion Generate Content
        }

    }

    /// <summary>
    /// Picks a banner texture index by theme: prison 0, sorcerer's study 1, storage room 2. Banners
    /// without an ItemClass are left untouched.
    /// </summary>
    private void SetBanners(MazeCell cell, CollectionThemesData roomTheme)
    {
        if (cell == null || roomTheme == null)
        {
            Debug.LogError("Cell has no theme or no cell");
            return;
        }

        switch (roomTheme.GetThemeName())
        {
            case RoomThemeName.PRISON:
                foreach (var bannerObj in cell.GetCellsBanners())
                {
                    bannerObj.TryGetComponent(out ItemClass bannerItemClass);

                    //should never be null, but just in case chekc if its null
                    if (bannerItemClass != null)
                    {
                        bannerItemClass.SetTexture(0);
                    }
                }

                break;
            case RoomThemeName.STORAGE_ROOM:
                foreach (var bannerObj in cell.GetCellsBanners())
                {
                    bannerObj.TryGetComponent(out ItemClass bannerItemClass);

                    //should never be null, but just in case chekc if its null
                    if (bannerItemClass != null)
                    {
                        bannerItemClass.SetTexture(2);
                    }
                }
                break;
            case RoomThemeName.SORCERERS_STUDY:
                foreach (var bannerObj in cell.GetCellsBanners())
                {
                    bannerObj.TryGetComponent(out ItemClass bannerItemClass);

                    //should never be null, but just in case chekc if its null
                    if (bannerItemClass != null)
                    {
                        bannerItemClass.SetTexture(1);
                    }
                }
                break;
            case RoomThemeName.UNASSIGNED:
                Debug.LogError("Room Theme Unassigned");
                break;
            default:
                Debug.LogError("Invalid RoomThemeName given to the '.SetBanner()' method in MazeGenerator");
                break;
        }
    }

    private bool AdjacentCellIsDoor(int x, int z)
    {
        int xLength = _mazeGrid.GetLength(0);
        int zLength = _mazeGrid.GetLength(1);

        // Check the cell to the right
        if (x + 1 < xLength && _mazeGrid[x + 1, z].cellType == MazeCell.CellType.Door)
        {
            Debug.LogWarning($"Cell {_cellSize * (x + 1)}, {_cellSize * (z)} is a door cell");
            return true;
        }

        // Check the cell to the left
        if (x - 1 >= 0 && _mazeGrid[x - 1, z].cellType == MazeCell.CellType.Door)
        {
            Debug.LogWarning($"Cell {_cellSize * (x - 1)}, {_cellSize * (z)} is a door cell");
            return true;
        }

        // Check the cell above
        if (z + 1 < zLength && _mazeGrid[x, z + 1].cellType == MazeCell.CellType.Door)
        {
            Debug.LogWarning($"Cell {_cellSize * (x)}, {_cellSize * (z + 1)} is a door cell");
            return true;
        }

        // Check the cell below
        if (z - 1 >= 0 && _mazeGrid[x, z - 1].cellType == MazeCell.CellType.Door)
        {
            Debug.LogWarning($"Cell {_cellSize * (x)}, {_cellSize * (z - 1)} is a door cell");
            return true;
        }

        return false;
    }

    private bool AdjacentCellIsDoor(int x, int z, bool includeThisCell)
    {
        int xLength = _mazeGrid.GetLength(0);
        int zLength = _mazeGrid.GetLength(1);

        // Check the cell to the right
        if (x + 1 < xLength && _mazeGrid[x + 1, z].cellType == MazeCell.CellType.Door)
        {
            Debug.LogWarning($"Cell {_cellSize * (x + 1)}, {_cellSize * (z)} is a door cell");
            return true;
        }

        // Check the cell to the left
        if (x - 1 >= 0 && _mazeGrid[x - 1, z].cellType == MazeCell.CellType.Door)
        {
            Debug.LogWarning($"Cell {_cellSize * (x - 1)}, {_cellSize * (z)} is a door cell");
            return true;
        }

        // Check the cell above
        if (z + 1 < zLength && _mazeGrid[x, z + 1].cellType == MazeCell.CellType.Door)
        {
            Debug.LogWarning($"Cell {_cellSize * (x)}, {_cellSize * (z + 1)} is a door cell");
            return true;
        }

        // Check the cell below
        if (z - 1 >= 0 && _mazeGrid[x, z - 1].cellType == MazeCell.CellType.Door)
        {
            Debug.LogWarning($"Cell {_cellSize * (x)}, {_cellSize * (z - 1)} is a door cell");
            return true;
        }

        if (includeThisCell && _mazeGrid[x, z].cellType == MazeCell.CellType.Door)
        {
            Debug.LogWarning($"Cell {_cellSize * (x)}, {_cellSize * (z)} is a door cell");
            return true;
        }

        return false;
    }

    private bool IsCellTypeDoor(int x, int z)
    {
        if (_mazeGrid[x, z].cellType == MazeCell.CellType.Door)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Mobs only spawn on corridor cells, meaning CellType.Maze. Room, edge and door cells are
    /// skipped. Each corridor cell rolls against _monsterSpawnChancePercent.
    /// </summary>
    private void GenerateMobs()
    {
        if (_mazeGrid == null)
        {
            Debug.LogError("Maze Cell Grid _mazeGrid is null in MazeGenerator Script");
            return;
        }

        // Iterate over the maze grid and generate a mob at each maze cell
        foreach (var cell in _mazeGrid)
        {
            if (cell.cellType == MazeCell.CellType.Maze)
            {
                if (UnityEngine.Random.Range(0, 100) < _monsterSpawnChancePercent)
                {
                    Vector3 cellPos = cell.transform.position;
                    GameObject _mobCollectionsParent = new GameObject($"MobCollection_{cellPos}") { transform = { position = cellPos } };

                    GameObject collectionsObj = (GameObject)Instantiate
                        (_dungeonMobCollectionsPrefabs[UnityEngine.Random.Range(0, _dungeonMobCollectionsPrefabs.Length)], _dungeonScene);

                    collectionsObj.transform.position = cellPos;
                    collectionsObj.transform.SetParent(_mobCollectionsParent.transform, true);
                    _mobCollectionsParent.transform.SetParent(_MazeMonstersHolder.transform, true);
                }
            }
        }
    }

    //loops thorugh cells and turns on certain light
    private void SetUpMazeLights()
    {
        // MazeWidth and MazeDepth both vary in size
        // Maze width and _mazeDepth are the maximums of the grid

        for (int x = 0; x < _mazeWidth; x += 2)
        {
            for (int y = 0; y < _mazeDepth; y += 2)
            {
                // Ensure indices are within the bounds of the maze grid
                if (x < _mazeWidth && y < _mazeDepth)
                {
                    //Check for null in grid[x,y]
                    MazeCell cell = _mazeGrid[x, y];

                    if (cell == null || cell.cellType == MazeCell.CellType.Door)
                    {
                        continue;
                    }

                    cell.SetUpLights();

                }
            }
        }
    }

    //Spawns Player at a random position in the maze
    private void SpawnPlayer()
    {
        _player = GameObject.FindGameObjectWithTag("Player");

        if (_player == null)
        {
            Debug.LogError("Maze Generator Could Not Locate Player.");
            return;
        }

        // Random player position on the maze's cells, whose centres run from 0 to (size - 1) * _cellSize
        float randX = UnityEngine.Random.Range(0, (_mazeWidth - 1) * _cellSize);
        float randZ = UnityEngine.Random.Range(0, (_mazeDepth - 1) * _cellSize);

        CharacterController controller = _player.GetComponent<CharacterController>();

        // Disable controller to set position, player would incorrectly snap back to previous position, weird
        // Known Unity Bug: https://discussions.unity.com/t/characters-controller-bad-behavior-when-changing-position-during-initialization/857237
        bool wasEnabled = controller.enabled;
        // A CharacterController that stays enabled can override a direct transform move and put
        // the player back. Disabling it around the move avoids that, and the earlier enabled state
        // is restored afterwards.
        controller.enabled = false;

        // Set player position
        _player.transform.position = new Vector3(randX, 2, randZ);

        controller.enabled = wasEnabled;
    }

    private IEnumerator BuildNavMesh()
    {
        yield return new WaitForEndOfFrame(); //less risk but also 10% performance hit
        // Clears the first bake before rebuilding, so only one set of navmesh data stays
        // registered.
        _navMeshSurface.RemoveData();
        _navMeshSurface.BuildNavMesh();
        OnMazeNavMeshSetupCompleted?.Invoke();
    }
}
