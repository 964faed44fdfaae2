// Stand-in for NGUI's UICamera (plain, for running the game's scripts without the engine).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NGUI's event camera. It holds the input state the game reads and sets: the control scheme, the
/// hovered and selected objects (a change sends OnHover(false/true) or OnSelect(false/true) to the
/// old and new object's scripts) and the current touch id. Nothing is drawn, so nothing is hit by
/// geometry: what lies under the pointer is the hovered object, which the host sets.
/// </summary>
public class UICamera : MonoBehaviour
{
    public enum ControlScheme
    {
        Mouse,
        Controller,
    }

    private static readonly List<UICamera> s_List = new List<UICamera>();
    private static GameObject s_Hovered;
    private static GameObject s_Selected;

    public static ControlScheme currentScheme = ControlScheme.Mouse;

    /// <summary>The touch or button of the current event: -1 left, -2 right, -3 middle mouse button.</summary>
    public static int currentTouchID = -1;

    /// <summary>What the last Raycast hit, else null.</summary>
    public static GameObject RayHitObject;

    static UICamera()
    {
        UnityHost.ResetHooks += ResetState;
    }

    // The host's Reset drops the held input state.
    private static void ResetState()
    {
        s_List.Clear();
        s_Hovered = null;
        s_Selected = null;
        currentScheme = ControlScheme.Mouse;
        currentTouchID = -1;
        RayHitObject = null;
    }

    /// <summary>The camera of the first enabled UICamera, else the main camera.</summary>
    public static Camera mainCamera
    {
        get
        {
            foreach (var uc in s_List)
            {
                if (uc == null) continue;
                var cam = uc.GetComponent<Camera>();
                if (cam != null) return cam;
            }
            return Camera.main;
        }
    }

    public static GameObject hoveredObject
    {
        get => s_Hovered;
        set
        {
            if (s_Hovered == value) return;
            var old = s_Hovered;
            s_Hovered = value;
            if (old != null) NGUIMessage.Send(old, "OnHover", false);
            if (value != null) NGUIMessage.Send(value, "OnHover", true);
        }
    }

    public static GameObject selectedObject
    {
        get => s_Selected;
        set
        {
            if (s_Selected == value) return;
            var old = s_Selected;
            s_Selected = value;
            if (old != null) NGUIMessage.Send(old, "OnSelect", false);
            if (value != null) NGUIMessage.Send(value, "OnSelect", true);
        }
    }

    /// <summary>
    /// Whether the UI is under the screen position: the hovered object if it is active (also
    /// kept in RayHitObject), as the stand-in has no geometry to hit.
    /// </summary>
    public static bool Raycast(Vector3 inPos)
    {
        RayHitObject = NGUITools.GetActive(s_Hovered) ? s_Hovered : null;
        return RayHitObject != null;
    }

    private void OnEnable()
    {
        if (!s_List.Contains(this)) s_List.Add(this);
    }

    private void OnDisable()
    {
        s_List.Remove(this);
    }
}
