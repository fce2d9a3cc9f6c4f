/*
 * First-person controller built on a CharacterController. Each Update reads the mouse axes to
 * pitch the camera, with clamping and smoothing, and to yaw the whole body. It then applies
 * optional head bob and moves along the body's right and forward axes at base or sprint speed.
 * Gravity is applied through a second Move call. IsIdle, IsSprinting, the velocity and the
 * camera's rest position are exposed to other scripts, and Start locks and hides the cursor and
 * caches the controller before Update uses it.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class FirstPersonPlayerMovement : MonoBehaviour
{
    [Header("Camera Movement")]
    [SerializeField] [Range(1f, 500f)] private float _mouseSensitivityX = 2f;
    [SerializeField] [Range(1f, 500f)] private float _mouseSensitivityY = 2f;
    [SerializeField] private float _rotationSmoothing = 10f;
    [SerializeField] private bool _enableHeadBobbing = true;
    [SerializeField] private float _bobFrequency = 2f;
    [SerializeField] private float _bobMagnitude = 0.05f;
    
    [SerializeField] private Transform _playerCamera;
    private float _xRotation = 0f;
    private float _currentXRotation = 0f;
    private float _currentYRotation = 0f;
    
    
    [Header("Player Movement")]
    [SerializeField] private float _baseSpeed = 6f;
    [SerializeField] private float _gravity = -9.81f;

    [SerializeField]
    private float _finalSpeed;
    
    private CharacterController _controller;
    private Vector3 _velocity;

    [Header("Sprint Controls")]
    [SerializeField] private float _sprintSpeedIncrease = 1.5f;
    [SerializeField] private float _BobFrequencyMultiplyer = 1.5f;
    private float _currentBobFrequencyMultiplyer = 1.5f;
    [SerializeField] private float _BobMagnitudeMultiplyer = 1.5f;
    private float _currentBobMagnitudeMultiplyer = 1.5f;
    
    public bool IsIdle { get; private set; } = false;
    public bool IsSprinting { get; private set; } = false;
    
    /// <summary>
    /// Captured once in Start; head bob oscillates around this local position and eases back to it
    /// when input stops.
    /// </summary>
    public Vector3 _originalCameraPosition { get; private set; }

    //Getter for other scripts
    public Vector3 GetPlayerVelocity()
    {
        // Only the vertical component is changed in this class; horizontal motion goes straight to
        // Move and is not stored.
        return _velocity;
    }

    void Start()
    {
        _controller = GetComponent<CharacterController>();
        _originalCameraPosition = _playerCamera.localPosition; // Store original position
        
        Cursor.lockState = CursorLockMode.Locked; // Lock cursor to the center
        Cursor.visible = false;
    }

    void Update()
    {
        // Camera rotation: the mouse axes already hold this frame's movement, so they are not
        // scaled by the frame time; a sensitivity of 2 turns 2 degrees per unit of movement.
        float mouseX = Input.GetAxis("Mouse X") * _mouseSensitivityX;
        float mouseY = Input.GetAxis("Mouse Y") * _mouseSensitivityY;

        _xRotation -= mouseY;
        // A positive X rotation tilts the view down, so this clamp allows 80 degrees of looking up
        // and 60 of looking down.
        _xRotation = Mathf.Clamp(_xRotation, -80f, 60f);
        
        
        // The lerp factor is rotationSmoothing times the frame time: at 10 and 60 fps it is about
        // 0.17, so the camera closes roughly a sixth of the remaining gap each frame.
        _currentXRotation = Mathf.Lerp(_currentXRotation, _xRotation, _rotationSmoothing * Time.deltaTime);
        _playerCamera.localRotation = Quaternion.Euler(_currentXRotation, 0f, 0f);
        
        _currentYRotation += mouseX; // Update Y rotation
        // Yaw is unbounded and not smoothed; it turns the body, so movement directions follow it.
        transform.rotation = Quaternion.Euler(0f, _currentYRotation, 0f); // Directly set the Y rotation

        
        if (_enableHeadBobbing)
        {
            HandleCameraHeadBob();
        }
        
        //Player movement
        float moveX = Input.GetAxis("Horizontal");
        float moveZ = Input.GetAxis("Vertical");

        if (moveX == 0 && moveZ == 0)
        {
            IsIdle = true;
        }
        else
        {
            IsIdle = false;
        }
        
        
        if (Input.GetKey(KeyCode.LeftShift))
        {
            IsSprinting = true;
            // With the defaults, 6 × 1.5 gives 9 units per second.
            _finalSpeed = _baseSpeed*_sprintSpeedIncrease;

            if (_enableHeadBobbing)
            {
                _currentBobFrequencyMultiplyer = _BobFrequencyMultiplyer;
                _currentBobMagnitudeMultiplyer = _BobMagnitudeMultiplyer;
                
            }
        }
        else
        {
            IsSprinting = false;
            _finalSpeed = _baseSpeed;
            
            _currentBobFrequencyMultiplyer = 1f;
            _currentBobMagnitudeMultiplyer = 1f;
        }
        
        // Input is turned into world space by the body's yaw, so forward input moves the player
        // the way it faces horizontally.
        Vector3 move = transform.right * moveX + transform.forward * moveZ;

        _controller.Move(move * _finalSpeed * Time.deltaTime);
        
        // Gravity
        if (_controller.isGrounded && _velocity.y < 0)
        {
            // Resetting to a small negative value stops falling speed from building up while
            // grounded and keeps the controller pressed to the ground.
            _velocity.y = -2f;
        }
        _velocity.y += _gravity * Time.deltaTime;
        // Velocity already holds the accumulated gravity, and scaling by the frame time turns it
        // into this frame's displacement.
        _controller.Move(_velocity * Time.deltaTime);
    }

    private void HandleCameraHeadBob()
    {
        // Check if the player is moving (based on input)
        float moveAmount = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical")).magnitude;

        // The threshold ignores tiny leftover axis values.
        if (moveAmount > 0.1f)  // Only apply bobbing if the player is moving
        {
            // Calculate the head bob motion using sine waves
            float bobHeight = Mathf.Sin(Time.time * (_bobFrequency*_currentBobFrequencyMultiplyer)) * (_bobMagnitude*_currentBobMagnitudeMultiplyer);
            
            // Smoothly adjust the camera's local position
            _playerCamera.localPosition = Vector3.Lerp(_playerCamera.localPosition, _originalCameraPosition + new Vector3(0f, bobHeight, 0f), _rotationSmoothing * Time.deltaTime);
        }
        else
        {
            // Smoothly return to the original camera position when not moving
            _playerCamera.localPosition = Vector3.Lerp(_playerCamera.localPosition, _originalCameraPosition, _rotationSmoothing * Time.deltaTime);
        }
    }
}
