using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Key navigation of an item at the edge of a paged list: pressing left (or right) while the item
/// holds the key focus and has no item on that side runs onEventLeft (or onEventRight), which
/// turns the page.
/// </summary>
public class UIKeyNavigationOnPages : UIKeyNavigation
{
    public List<EventDelegate> onEventLeft = new List<EventDelegate>();
    public List<EventDelegate> onEventRight = new List<EventDelegate>();

    private bool _isSubscribed;

    // Subscribed on the first frame rather than in OnEnable, which the base navigation uses.
    void LateUpdate()
    {
        if (_isSubscribed || Managers.Instance == null || Managers.Instance.InputActions == null)
            return;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Navigate").performed += OnNavigate;
        _isSubscribed = true;
    }

    void OnDestroy()
    {
        if (!_isSubscribed || Managers.Instance == null || Managers.Instance.InputActions == null)
            return;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Navigate").performed -= OnNavigate;
        _isSubscribed = false;
    }

    private void OnNavigate(InputAction.CallbackContext context)
    {
        if (!enabled || !gameObject.activeInHierarchy || UICamera.hoveredObject != gameObject)
            return;

        Vector2 direction = context.ReadValue<Vector2>();
        if (direction.x < -0.75f && onLeft == null)
            EventDelegate.Execute(onEventLeft);
        else if (direction.x > 0.75f && onRight == null)
            EventDelegate.Execute(onEventRight);
    }
}
