using System.Collections.Generic;
using UnityEngine;

public class UISimpleButton : MonoBehaviour
{
    public enum State
    {
        // Enabled normally
        Normal,

        // Mouse is currently hovering over it (PC-only)
        Hover,

        // Button is being pressed down (but not yet released)
        Pressed,

        // Button has been disabled
        Disabled,
    }

    /// <summary>
    /// Set only while onClick runs, letting handlers find the sender and blocking re-entrant clicks
    /// from inside them.
    /// </summary>
    public static UISimpleButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public virtual bool isEnabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }

    protected virtual void OnClick()
    {
        // Touch IDs -2 and -3 are NGUI's right and middle mouse buttons, so only left clicks and
        // touches fire.
        if (current == null && isEnabled && (UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3))
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
}
