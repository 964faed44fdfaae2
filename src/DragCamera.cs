/*
 * Forwards EventSystem pointer events and Input System actions to a CameraControl. Pointer input
 * is ignored when UICamera.Raycast finds UI under the mouse. FixedUpdate feeds wheel and pan
 * actions into Scroll unless a popup is open.
 */
#region HEADER

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

#endregion

public class DragCamera : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler,
				   IPointerUpHandler, IDragHandler {
    private static float amountKeyScroll = 3.5f;

    public CameraControl mainCameraControl;

    //Drag 를 위한 구현
    void Start() {
    }

    public void OnPointerEnter(PointerEventData eventData) {
	    // Over UI or with a gamepad the plain cursor is shown; otherwise the hand marks the view
	    // as draggable.
	    if (UICamera.Raycast(Mouse.current.position.ReadValue()) || Managers.Instance.IsCurrentDeviceGamepad) {
		    MouseControl.SetCursor(MouseCursorType.Default);
	    }
	    else {
		    MouseControl.SetCursor(MouseCursorType.Hand);
	    }
    }

    public void OnPointerExit(PointerEventData eventData) {
    }

    public void OnPointerDown(PointerEventData eventData) {
	    if (UICamera.Raycast(Mouse.current.position.ReadValue())) {
		    return;
	    }

	    mainCameraControl.Press(true);
	    MouseControl.SetCursor(MouseCursorType.HandGrab);
    }

    public void OnPointerUp(PointerEventData eventData) {
	    // Release reaches CameraControl even over UI, so a press is never left held.
	    mainCameraControl.Press(false);

	    if (UICamera.Raycast(Mouse.current.position.ReadValue()) || Managers.Instance.IsCurrentDeviceGamepad) {
		    return;
	    }

	    MouseControl.SetCursor(MouseCursorType.Hand);
    }

    public void OnDrag(PointerEventData eventData) {
	    if (UICamera.Raycast(Mouse.current.position.ReadValue())) {
		    return;
	    }

	    if (enabled && NGUITools.GetActive(gameObject) && mainCameraControl != null && mainCameraControl.enabled) {
		    mainCameraControl.Drag(eventData.delta);
		    MouseControl.SetCursor(MouseCursorType.HandGrab);
	    }
    }

    private void FixedUpdate() {
	    // Any open popup of either kind blocks all camera scrolling.
	    if (PopupBase.Popups.Count > 0 || FunctionPopupBase.Popups.Count > 0) {
		    return;
	    }

	    if (Managers.Instance == null) {
		    return;
	    }

	    if ((enabled &&
		 NGUITools.GetActive(gameObject) &&
		 mainCameraControl !=
		 null &&
		 mainCameraControl.enabled)) {
		    var wheel = Managers.Instance.InputActions.FindActionMap("UI").FindAction("ScrollWheel").ReadValue<Vector2>();

		    if (wheel.y != 0) {
			    // Wheel input is damped to a quarter before Scroll applies scrollWheelFactor.
			    mainCameraControl.Scroll(wheel.y * 0.25f);
		    }
	    }

	    var pan = Managers.Instance.InputActions.FindActionMap("UI").FindAction("Pan").ReadValue<Vector2>();

	    if (pan.magnitude > 0.1f) {
		    // Pan y of 1 scrolls by 3.5; unlike the wheel, this and PanY skip the enabled checks.
		    mainCameraControl.Scroll(amountKeyScroll * pan.y);
	    }

	    if (Joystick.current != null) {
		    var panY = Managers.Instance.InputActions.FindActionMap("UI").FindAction("PanY").ReadValue<float>();

		    if (Mathf.Abs(panY) > 0.1f) {
			    // PanY is inverted, so -1 scrolls by +3.5.
			    mainCameraControl.Scroll(amountKeyScroll * (-panY));
		    }
	    }
    }
}
