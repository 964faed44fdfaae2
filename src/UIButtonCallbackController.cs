/*
 * Turns the NGUI hover, click and release messages this object receives into optional callbacks
 * set by other code; the required BoxCollider lets the UI camera hit the object. Unset callbacks
 * are skipped.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UIButtonCallbackController : MonoBehaviour
{
    private System.Action _callbackClick;
    private System.Action _callbackHover;
    private System.Action _callbackMouseOut;

    public void SetCallbackClick(System.Action action)
    {
        _callbackClick = action;
    }

    public void SetCallbackHover(System.Action action)
    {
        _callbackHover = action;
    }

    public void SetCallbackMouseOut(System.Action action)
    {
        _callbackMouseOut = action;
    }

    private void OnHover(bool isHover)
    {
        if (isHover)
        {
            _callbackHover?.Invoke();
        }
        else
        {
            _callbackMouseOut?.Invoke();
        }
    }

    private void OnClick()
    {
        _callbackClick?.Invoke();
        // A click also fires the mouse-out callback, so hover-only visuals are cleared after every
        // click.
        _callbackMouseOut?.Invoke();
    }

    private void OnRelease()
    {
        // 항상 버튼을 Normal 상태로 만든다.
        var uiBtn = this.GetComponent<UIButton>();
        if (uiBtn != null)
            uiBtn.SetState(UIButtonColor.State.Normal, false);
    }

    private void OnEnable()
    {
        // On enabling, hover state is rebuilt: mouse-out first, then hover again if the pointer is
        // already over this object.
        _callbackMouseOut?.Invoke();
        if (UICamera.hoveredObject == this.gameObject)
            _callbackHover?.Invoke();
    }
}
