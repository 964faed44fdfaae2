/*
 * Draws the bubble over one attic object. It picks the sprite by object type, scales on focus
 * through an optional TweenScale, and forwards hover and press to its object.
 */
using UnityEngine;

public class UIAtticIndicator : MonoBehaviour
{
    [SerializeField]
    private UISprite _imgBubble;
    private AtticObject _refObj;

    public void InitIndicator(AtticObject atticObject)
    {
        if (atticObject.ObjectType == AtticObjectType.OBJECT)
        {
            _imgBubble.spriteName = "attic_ui_indicator_collection";
        }
        else
        {
            _imgBubble.spriteName = "attic_ui_indicator_diag";
        }

        _refObj = atticObject;
    }

    /// <summary>
    /// Focus plays the tween in reverse and unfocus plays it forward; without a TweenScale, nothing
    /// happens.
    /// </summary>
    public void SetFocus(bool isFocus)
    {
        if (isFocus)
        {
            var tween = GetComponent<TweenScale>();
            if (tween != null)
            {
                tween.PlayReverse();
            }
        }
        else
        {
            var tween = GetComponent<TweenScale>();
            if (tween != null)
            {
                tween.PlayForward();
            }
        }
    }

    public void OnHover(bool isHover)
    {
        if (isHover)
        {
            // Hover passes false to OnFocus, while collision focus passes true. InitIndicator must
            // have set _refObj first.
            _refObj.OnFocus(false);
        }
        else
        {
            _refObj.OnUnfocus();
        }
    }

    public void OnPress(bool isPress)
    {
        // Only the press-down runs the object's action; release is ignored.
        if (isPress)
        {
            if (_refObj != null)
            {
                _refObj.PlayAction();
            }
        }
    }
}
