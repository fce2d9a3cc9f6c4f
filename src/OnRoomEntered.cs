using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A class to change the fog distance on render settings when player enters new room
/// </summary>
public class OnRoomEntered : MonoBehaviour
{
    /// <summary>
    /// Static coroutine for the fog lerp, so it can be stopped and restarted
    /// </summary>
    private static Coroutine _currentFogLerp;
    /// <summary>
    /// The room that started _currentFogLerp, since only it can stop that coroutine
    /// </summary>
    private static OnRoomEntered _currentFogLerpRoom;
    /// <summary>
    /// The speed at which the fog will lerp
    /// </summary>
    private float _fogChangeSpeed = 6;
    /// <summary>
    /// Whether an exit lerp is allowed, set once an enter lerp has been triggered
    /// </summary>
    private bool _exitTriggerArmed = false;
    /// <summary>
    /// This rooms collider, used to determine if the player has entered or exited this rooms space
    /// </summary>
    private Collider thisRoomsCollider;

    /// <summary>
    /// The size of each cell on the fog grid
    /// </summary>
    private int _gridCellSize;
    /// <summary>
    /// The width of the gri in cells
    /// </summary>
    private int _gridWidth;
    /// <summary>
    /// The depth of the grid in cells
    /// </summary>
    private int _gridDepth;
    /// <summary>
    /// The start point for this rooms width from grid generation part
    /// </summary>
    private Vector3 _roomStartPointOnGrid;
    /// <summary>
    /// This rooms width in cells
    /// </summary>
    private int _roomWidth;
    /// <summary>
    /// This rooms depth in cells
    /// </summary>
    private int _roomDepth;
    /// <summary>
    /// The fog end distance matching the set settings, to reset the fog distance after player 
    /// </summary>
    private float _normalFogEndDistance;
    /// <summary>
    /// The distance to extend the fog to for when the player enters this room
    /// </summary>
    private float _thisRoomsFogEndDistance;
    /// <summary>
    /// An array of all of this rooms floor positions
    /// </summary>
    private Vector3[] _thisRoomsCellPositions;

    private void Awake()
    {
        thisRoomsCollider = gameObject.GetComponent<Collider>();
    }

    /// <summary>
    /// A method to set all the room detials this rooms needs to determine when the player has entered/exited and change fog distance
    /// </summary>
    /// <param name="roomStartPointOnGrid">The start of this rooms width value on the grid</param>
    /// <param name="roomWidth">This rooms width</param>
    /// <param name="roomDepth">This rooms Depth</param>
    /// <param name="gridCellSize">The size of each cell on the fog grid</param>
    /// <param name="gridWidth">The width of the fog grid</param>
    /// <param name="gridDepth">The depth of the fog grid</param>
    /// <param name="fogChangeSpeed">The speed at which to travel from min to max fog distance</param>
    public void SetRoomDimensions(Vector3 roomStartPointOnGrid, int roomWidth, int roomDepth, int gridCellSize, int gridWidth, int gridDepth, float fogChangeSpeed)
    {
        _fogChangeSpeed = fogChangeSpeed;
        _roomWidth = roomWidth;
        _roomDepth = roomDepth;
        _gridCellSize = gridCellSize;
        // Only x and z are scaled from cells to world units; y keeps its previous value and is not
        // used, since positions below use a fixed height of 1.
        _roomStartPointOnGrid.x = roomStartPointOnGrid.x * _gridCellSize;
        _roomStartPointOnGrid.z = roomStartPointOnGrid.z * _gridCellSize;
        _gridWidth = gridWidth;
        _gridDepth = gridDepth;

        // Captured when the room is set up, so the exit lerp returns to whatever fog distance the
        // scene had at that moment, not to a fixed value.
        _normalFogEndDistance = RenderSettings.fogEndDistance;
        // Fog reach grows with the room's area in cells, plus a margin of 2; a 3 by 4 room gives 3
        // * 4 + 2 = 14.
        _thisRoomsFogEndDistance = (_roomDepth * _roomWidth) + 2;
        GetRoomPositions();
    }

    /// <summary>
    /// A method to collect all grid cell positions on this rooms floor
    /// </summary>
    void GetRoomPositions()
    {
        // One slot per floor cell, filled column by column: index = i * _roomDepth + j. A zero
        // width or depth gives an empty array.
        int x = _roomWidth * _roomDepth;
        _thisRoomsCellPositions = new Vector3[x];
        x = 0;
        for (int i = 0; i < _roomWidth; i++)
        {
            for (int j = 0; j < _roomDepth; j++)
            {
                // Cell positions are placed at height 1 and step by _gridCellSize along x and z
                // from the scaled start point.
                _thisRoomsCellPositions[x] = new Vector3(_roomStartPointOnGrid.x + (i * _gridCellSize), 1, _roomStartPointOnGrid.z + (j * _gridCellSize));
                x++;
            }
        }
    }

    /// <summary>
    /// When player enters this rooms space, start a lerp towards the arranged _thisRoomsFogEndDistance 
    /// </summary>
    /// <param name="other">What entered this rooms space</param>
    private void OnTriggerEnter (Collider other)
    {
        // Player must enter in order to trigger
        if (other.gameObject.tag == "Player")
        {
            // Only the player's enter arms the exit.
            _exitTriggerArmed = true;

            // The coroutine handle is static and shared by every room, so stopping it here, through
            // the room that started it, cancels a lerp begun by another room before this one starts.
            if (_currentFogLerpRoom != null)
            {
                _currentFogLerpRoom.StopCoroutine(_currentFogLerp);
                _currentFogLerp = null;
            }

            // Start the lerp.
            _currentFogLerp = StartCoroutine(LerpFogEndDistance(_normalFogEndDistance, _thisRoomsFogEndDistance, (_fogChangeSpeed/2)));
            _currentFogLerpRoom = this;
        }
    }

    /// <summary>
    /// When player exits this rooms space, start a lerp towards the arranged _normalFogEndDistance distance
    /// </summary>
    /// <param name="other">What exiting this rooms space</param>
    private void OnTriggerExit(Collider other)
    {
        // Without a prior enter on this room there is no matching open lerp to undo, so stray
        // exits are dropped.
        if (!_exitTriggerArmed)
        {
            //ignore this exit, since an Enter hasn’t armed it.
            return;
        }
        // Player must exit in order to trigger
        if (other.gameObject.tag == "Player")
        {
            // Disarmed by the player's exit only, so another collider leaving keeps the arming.
            _exitTriggerArmed = false;

            if (_currentFogLerpRoom != null)
            {
                _currentFogLerpRoom.StopCoroutine(_currentFogLerp);
                _currentFogLerp = null;
            }

            // Start a new lerp.
            _currentFogLerp = StartCoroutine(LerpFogEndDistance(_thisRoomsFogEndDistance, _normalFogEndDistance, _fogChangeSpeed));
            _currentFogLerpRoom = this;
        }    
    }

    /// <summary>
    /// The coroutine to smoothly lerp fog distance
    /// </summary>
    /// <param name="startValue">The value the lerp started at</param>
    /// <param name="endValue">The value the lerp will stop on</param>
    /// <param name="duration">The speed the lerp should move from start to end value</param>
    /// <returns></returns>
    IEnumerator LerpFogEndDistance(float startValue, float endValue, float duration)
    {
        float elapsedTime = 0f;
        // Duration is in seconds of scaled time; a duration of zero or less skips the loop and
        // jumps straight to endValue.
        while (elapsedTime < duration)
        {
            float currentValue = Mathf.Lerp(startValue, endValue, elapsedTime / duration);
            RenderSettings.fogEndDistance = currentValue;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        // Sets the exact end value, because the last loop step stops short of t = 1.
        RenderSettings.fogEndDistance = endValue;
    }
}
