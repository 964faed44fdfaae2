/*
 * While a gamepad is current and the view can move vertically, scrolls this object's scroll view
 * by the UI "Pan" action's y value times 0.05 each frame. A full push of 1 gives 0.05 per frame.
 */
using UnityEngine;
using UnityEngine.InputSystem.UI;

// 게임패드에서 스크롤뷰 스크롤 되게
public class UIScrollviewScrollByGamepad : MonoBehaviour
{
    private UIScrollView _scrollview;

    private void Awake()
    {
        _scrollview = GetComponent<UIScrollView>();
    }

    private void Update()
    {
        if (Managers.Instance.IsCurrentDeviceGamepad == false)
            return;

        if (_scrollview == null)
            return;

        if(_scrollview.shouldMoveVertically == true)
        {
            Vector2 axis = Managers.Instance.InputActions.FindActionMap("UI", false).FindAction("Pan", false).ReadValue<Vector2>();
            if(axis.y != 0)
                _scrollview.Scroll(axis.y * 0.05f);
        }
        
    }
}
