using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Key navigation for an item that acts as a button: while the item holds the key focus, the
/// Execute input clicks it (runs its UIButton's onClick).
/// </summary>
public class UIKeyNavigationToClick : UIKeyNavigation
{
    private bool _isSubscribed;

    // Subscribed on the first frame rather than in OnEnable, which the base navigation uses.
    void LateUpdate()
    {
        if (_isSubscribed || Managers.Instance == null || Managers.Instance.InputActions == null)
            return;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed += OnExecute;
        _isSubscribed = true;
    }

    void OnDestroy()
    {
        if (!_isSubscribed || Managers.Instance == null || Managers.Instance.InputActions == null)
            return;

        Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").performed -= OnExecute;
        _isSubscribed = false;
    }

    private void OnExecute(InputAction.CallbackContext context)
    {
        if (!enabled || !gameObject.activeInHierarchy || UICamera.hoveredObject != gameObject)
            return;
        if (UICamera.currentScheme != UICamera.ControlScheme.Controller)
            return;

        UIButton button = GetComponent<UIButton>();
        if (button == null || !button.isEnabled)
            return;

        EventDelegate.Execute(button.onClick);
    }
}
