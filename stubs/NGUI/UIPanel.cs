// Stand-in for NGUI's UIPanel, UIRoot, UIScrollView, UIDragScrollView and UIDragObject (plain, for running the game's scripts without the engine).
using System;
using UnityEngine;

/// <summary>
/// A panel holds its alpha and its clip region (size and offset); onClipMove fires when the
/// clip offset moves.
/// </summary>
public class UIPanel : MonoBehaviour
{
    private float mAlpha = 1f;
    private Vector2 mClipOffset = Vector2.zero;

    public Action<UIPanel> onClipMove;

    public float alpha
    {
        get => mAlpha;
        set => mAlpha = Mathf.Clamp01(value);
    }

    public Vector2 clipOffset
    {
        get => mClipOffset;
        set
        {
            if (mClipOffset == value) return;
            mClipOffset = value;
            onClipMove?.Invoke(this);
        }
    }

    /// <summary>Width of the clip region (0: the panel does not clip).</summary>
    public float width { get; set; }

    /// <summary>Height of the clip region (0: the panel does not clip).</summary>
    public float height { get; set; }
}

/// <summary>The UI's root; manualWidth is the width the UI is laid out for.</summary>
public class UIRoot : MonoBehaviour
{
    public int manualWidth = 1280;
}

/// <summary>
/// A scroll view moves its content (this transform) inside the clip region of its panel. The
/// drag amount runs from 0 (top/left end) to 1 (bottom/right end) of how far the content reaches
/// past the clip region; the content's extent is the span of the active widgets under it.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    private Vector2 mDragAmount = Vector2.zero;
    private bool mHasOrigin;
    private Vector3 mOrigin;

    private UIPanel panel => GetComponent<UIPanel>();

    /// <summary>True when the content is taller than the panel's clip region.</summary>
    public bool shouldMoveVertically => Overhang().y > 0f;

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        mDragAmount = new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
        UpdatePosition();
    }

    /// <summary>Back to the top-left end.</summary>
    public void ResetPosition() => SetDragAmount(0f, 0f, false);

    /// <summary>Places the content for the current drag amount (after its extent changed, for one).</summary>
    public void UpdatePosition()
    {
        var over = Overhang();
        var offset = new Vector2(mDragAmount.x * over.x, mDragAmount.y * over.y);
        var origin = Origin();
        transform.localPosition = new Vector3(origin.x - offset.x, origin.y + offset.y, origin.z);
        var p = panel;
        if (p != null) p.clipOffset = new Vector2(offset.x, -offset.y);
    }

    /// <summary>Reads the drag amount back from where the content is now.</summary>
    public void UpdateScrollbars()
    {
        var over = Overhang();
        var origin = Origin();
        var pos = transform.localPosition;
        mDragAmount = new Vector2(
            over.x > 0f ? Mathf.Clamp01((origin.x - pos.x) / over.x) : 0f,
            over.y > 0f ? Mathf.Clamp01((pos.y - origin.y) / over.y) : 0f);
    }

    /// <summary>
    /// Scrolls vertically by delta as a share of the full range: positive toward the top, negative
    /// toward the bottom.
    /// </summary>
    public void Scroll(float delta)
    {
        if (!shouldMoveVertically) return;
        SetDragAmount(mDragAmount.x, mDragAmount.y - delta, false);
    }

    private Vector3 Origin()
    {
        if (!mHasOrigin)
        {
            mHasOrigin = true;
            mOrigin = transform.localPosition;
        }
        return mOrigin;
    }

    // How far the content reaches past the clip region on each axis (0 where it fits or the panel
    // does not clip).
    private Vector2 Overhang()
    {
        var p = panel;
        if (p == null) return Vector2.zero;
        var span = NGUIMath.WidgetRect(transform, false);
        return new Vector2(
            p.width > 0f ? Mathf.Max(0f, span.width - p.width) : 0f,
            p.height > 0f ? Mathf.Max(0f, span.height - p.height) : 0f);
    }
}

/// <summary>Lets dragging this object drag a scroll view; no pointer drives it here.</summary>
public class UIDragScrollView : MonoBehaviour
{
}

/// <summary>Only its DragEffect setting is used by the game.</summary>
public class UIDragObject : MonoBehaviour
{
    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring,
    }
}
