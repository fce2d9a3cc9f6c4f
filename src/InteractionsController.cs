/*
 * Each frame casts a ray from the middle of the screen through the assigned camera, highlights the
 * IInteractable it hits within range, and calls OnInteract on it when F is released. The current
 * target is kept in one field, so only one object is highlighted at a time.
 */
using UnityEngine;

public class InteractionsController : MonoBehaviour
{
    [SerializeField] private Camera _camera;
    [SerializeField] private float _interactRange = 5f;
    
    [Header("Debug Options")]
    [SerializeField] private bool ToggleDebug = false;

    private Vector3 _screenCenter;
    private IInteractable currentInteractable;

    private void Update()
    {

        //Recenter the vector every frame when can in an UI activity
        _screenCenter = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
        CastInteractionRay();
        CheckForInput();
    }

    private void CastInteractionRay()
    {
        Ray ray = _camera.ScreenPointToRay(_screenCenter);
        RaycastHit hit;
        // Only the collider's own GameObject is searched. If a non-interactable collider such as a
        // wall is hit first, the highlight clears.
        IInteractable interactable = Physics.Raycast(ray, out hit, _interactRange) ? hit.collider.gameObject.GetComponent<IInteractable>() : null;

        if (ToggleDebug)
        {
            Debug.DrawRay(ray.origin, ray.direction * _interactRange, Color.red); // Optional visualization
        }

        if (interactable != null)
        {
            // The old target is un-highlighted before the new one is lit, so moving straight from
            // one object to another never leaves both highlighted.
            if (currentInteractable == null || currentInteractable != interactable)
            {
                if (currentInteractable != null)
                {
                    currentInteractable.IsBeingHighlighted(false);
                }

                interactable.IsBeingHighlighted(true);
                currentInteractable = interactable;
            }
        }
        else if (currentInteractable != null)
        {
            currentInteractable.IsBeingHighlighted(false);
            currentInteractable = null;
        }
    }

    private void CheckForInput()
    {
        if(Input.GetKeyUp(KeyCode.F) && currentInteractable != null)
        {
            currentInteractable.OnInteract();
        }
    }
}
