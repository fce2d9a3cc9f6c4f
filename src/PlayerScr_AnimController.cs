/*
 * Wraps the arms Animator. Each frame it maps the movement controller's idle and sprint flags to a
 * speed parameter, and it exposes trigger and state queries that the combat controller uses.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerScr_AnimController : MonoBehaviour
{
    [SerializeField] private FirstPersonPlayerMovement playerMovementController;
    [SerializeField] private Animator _armsAnimator;
    private bool _isSprinting = false;
    private bool _isIdle = false;
    private float _targetSpeed = 0;

    void Update()
    {
        _isSprinting = playerMovementController.IsSprinting;
        _isIdle = playerMovementController.IsIdle;

        // Idle takes priority over sprinting: idle gives 0, walking 0.5 and sprinting 1. The
        // parameter is tweened to that value over a random 0.05 to 0.15 seconds rather than set at
        // once.
        if (_isIdle)
        {
            _targetSpeed = 0f;
        }
        else if (!_isSprinting)
        {
            _targetSpeed = 0.5f;
        }
        else
        {
            _targetSpeed = 1f;
        }

        DOTween.To(() => _armsAnimator.GetFloat("PlayerSpead"), x => _armsAnimator.SetFloat("PlayerSpead", x), _targetSpeed, UnityEngine.Random.Range(0.05f,0.15f)).SetEase(Ease.InOutSine);
    }

    public void SetTrigger(string triggerName)
    {
        _armsAnimator.SetTrigger(triggerName);
    }

    public AnimatorStateInfo GetStateInfo()
    {
        return _armsAnimator.GetCurrentAnimatorStateInfo(0);
    }

    public void DoorBargeAnimPlay()
    {
        _armsAnimator.SetTrigger("DoorBarged");
    }
}
