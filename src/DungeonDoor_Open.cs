/*
 * Swings a hinged door open and closed with DOTween, and lets a sprinting player burst it open by
 * running into its trigger. Awake caches the transform, creates a reference empty at the door's
 * position and, for interactable doors, configures the outline. Start finds the Player-tagged
 * object and its scripts, so both opening paths depend on Start having run. Highlighting sets the
 * flag that gates OnInteract. Every opening plays the barge animation, picks a swing sign from
 * IsPlayerOnRightSide and tweens through RotateDoor, while _doorOpen decides whether the next
 * interaction opens or closes.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Outline))]

public class DungeonDoor_Open : MonoBehaviour, IInteractable
{
    [Header("Door Rotation Settings")]
    [Space]
    [SerializeField]
    private float _openDuration = 2.0f;
    [SerializeField]
    private float _defaultDoorOpenDuration = 1.0f;
    [SerializeField]
    private float _sprintingDoorOpenDuration = .1f;

    [Space]
    [SerializeField]
    private float _angle = 120.0f;

    [Space]
    private bool _doorOpen = false;
    /// <summary>
    /// DoorBarge plays the animation only while this is false; the close path in OnInteract resets
    /// it.
    /// </summary>
    private bool _isbarging = false;

    private GameObject _doorPositionEmpty;

    [SerializeField]
    private Transform _door;


    [Header("Interaction Settings")]
    [SerializeField]
    private bool _isInteractableItem = false;

    [SerializeField]
    private OutlineData _outlineData;

    private Outline _outlineComponent;

    private SceneManager_Scr _sceneLoader;

    private GameObject _playerObj = null;
    private FirstPersonPlayerMovement _playerMovementScript;
    private CameraActions _playerCameraActionsScript;

    /// <summary>
    /// Set and cleared by IsBeingHighlighted; OnInteract does nothing while it is false.
    /// </summary>
    private bool _currentlyInteractable = false;

    void Awake()
    {
        // Replaces any Inspector value with this object's own transform.
        _door = gameObject.transform;
      
        // The empty is a sibling, not a child, so its axes follow the parent and stay still while
        // the door swings, giving IsPlayerOnRightSide a stable reference.
        _doorPositionEmpty = new GameObject("_doorPosition");
        _doorPositionEmpty.transform.SetParent(transform.parent, false);
        _doorPositionEmpty.transform.position = transform.position;

        if (_isInteractableItem)
        {
            if(_outlineComponent == null) 
            {
                _outlineComponent = GetComponent<Outline>();
            }
           
            if (_outlineData == null)
            {
                _outlineData = Resources.Load<OutlineData>("OutlineData/Default_Interactable_Data");
            }

            _outlineData.SetOutlineValues(_outlineComponent, gameObject);

        }

    }

    void Start() 
    {
        _sceneLoader = SceneManager_Scr.Instance;

        _playerObj = GameObject.FindGameObjectWithTag("Player");

        _playerMovementScript = _playerObj.GetComponent<FirstPersonPlayerMovement>();
        _playerCameraActionsScript = _playerObj.GetComponent<CameraActions>();
    }

    public void IsBeingHighlighted(bool hoveredOver)
    {
        // With _isInteractableItem false every call takes the else branch, so OnInteract stays
        // gated off.
        if (hoveredOver && _isInteractableItem)
        {
            if (!_outlineComponent)
            {
                _outlineComponent = gameObject.AddComponent<Outline>();              
            }

            _outlineComponent.enabled = true;
            _currentlyInteractable = true;
        }
        else
        {
            if (_outlineComponent)
            {
                _outlineComponent.enabled = false;
                _currentlyInteractable = false;
            }
        }
    }
    public void OnInteract()
    {
        if (!_currentlyInteractable) 
        {
            return; 
        }

        // Chooses the multiplier applied to _openDuration when opening; closing ignores it.
        float durationMultiplier = _defaultDoorOpenDuration;
        bool playerSprintCheck = _playerMovementScript.IsSprinting;

        if (playerSprintCheck)
        {
            durationMultiplier = _sprintingDoorOpenDuration;
        }

        // Closing tweens from the live yaw back to 0 at half the base duration and resets the
        // barge flag.
        if (_doorOpen == true)
        {
            RotateDoor(transform.localEulerAngles.y, 0, _openDuration * 0.5f);
            _doorOpen = false;
            _isbarging = false;
        }
        else
        {
            DoorBarge();

            if (playerSprintCheck)
            {
                _playerCameraActionsScript.ShakeCamera(0.5f, 1.0f, 10.0f, 10);
            }

            // A player on the right gets a negative target (for example -120), and otherwise a
            // positive one (+120).
            if (IsPlayerOnRightSide(_sceneLoader.GetPlayerPosition()))
            {
                RotateDoor(transform.localEulerAngles.y, -1.0f * _angle, _openDuration * durationMultiplier);
                _doorOpen = true;

            }
            else
            {
                RotateDoor(transform.localEulerAngles.y, _angle, _openDuration * durationMultiplier);
                _doorOpen = true;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.name + " collided with " + gameObject.name);

        if(other.tag != "Player") { return; }

        // The trigger path uses the sprint multiplier. It acts only when the player is sprinting
        // and the door is closed, and it never closes the door.
        float durationMultiplier = _sprintingDoorOpenDuration;
        bool playerSprintCheck = _playerMovementScript.IsSprinting;

        if (playerSprintCheck)
        {
            if (!_doorOpen)
            {
                DoorBarge();

                if (playerSprintCheck)
                {
                    _playerCameraActionsScript.ShakeCamera(0.5f, 1.0f, 10.0f, 10);
                }

                if (IsPlayerOnRightSide(_sceneLoader.GetPlayerPosition()))
                {
                    RotateDoor(transform.localEulerAngles.y, -1.0f * _angle, _openDuration * durationMultiplier);
                    _doorOpen = true;

                }
                else
                {
                    RotateDoor(transform.localEulerAngles.y, _angle, _openDuration * durationMultiplier);
                    _doorOpen = true;
                }
            }
        }

    }

    /// <summary>
    /// Stops the door's running tween and snaps to the start angle before tweening, so each new
    /// tween begins from a known yaw.
    /// </summary>
    public void RotateDoor(float startYRotation, float endYRotation, float duration)
    {
        transform.DOKill();
        transform.localRotation = Quaternion.Euler(0.0f, startYRotation, 0.0f);
        // OutExpo front-loads the motion, so most of the swing happens early in the duration.
        transform.DOLocalRotate(new Vector3(0, endYRotation, 0), duration).SetEase(Ease.OutExpo);
    }

    public bool IsPlayerOnRightSide(Vector3 playerPos)
    {
        // Example: right = (1,0,0), empty at the origin, player at (2,0,5) gives a dot of 2, so
        // right side. A player exactly on the plane gives 0, which counts as the left side.
        Vector3 doorRight = _doorPositionEmpty.transform.right;
        Vector3 direction = playerPos - _doorPositionEmpty.transform.position;

        float dotProduct = Vector3.Dot(doorRight, direction);

        return dotProduct > 0; // Player is on the right side if dot product is positive
    }

    private void DoorBarge()
    {
        if(!_isbarging)
        {
            // Looks up the animation controller on the player each time it is called.
            _playerObj.GetComponent<PlayerScr_AnimController>().DoorBargeAnimPlay();
        }
    }
}
