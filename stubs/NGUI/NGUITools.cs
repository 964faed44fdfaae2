// Stand-in for NGUI's helpers NGUITools, NGUIMath, NGUIText, RealTime and NGUIFont (plain, for running the game's scripts without the engine).
using UnityEngine;

public static class NGUITools
{
    /// <summary>True if the object is active in the hierarchy.</summary>
    public static bool GetActive(GameObject go) => go != null && go.activeInHierarchy;

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}

public static class NGUIMath
{
    /// <summary>
    /// Share of the way a spring of this strength covers in deltaTime (exponential approach; a
    /// frame longer than a second counts as one second).
    /// </summary>
    internal static float SpringFactor(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        if (deltaTime <= 0f || strength <= 0f) return 0f;
        return 1f - Mathf.Exp(-strength * deltaTime);
    }

    public static float SpringLerp(float from, float to, float strength, float deltaTime)
        => Mathf.Lerp(from, to, SpringFactor(strength, deltaTime));

    /// <summary>
    /// Decays the velocity (units per 1/60 s) over deltaTime and returns the distance it covers
    /// meanwhile.
    /// </summary>
    public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        if (deltaTime <= 0f) return Vector2.zero;
        if (strength <= 0f)
            return velocity * (60f * deltaTime);
        float decay = Mathf.Exp(-strength * deltaTime);
        Vector2 offset = velocity * (60f * (1f - decay) / strength);
        velocity = velocity * decay;
        return offset;
    }

    /// <summary>
    /// The offset that moves the rect (minRect..maxRect) inside the area (minArea..maxArea). On an
    /// axis where the rect is larger than the area, the area is widened to the rect's size, so only
    /// a rect off past both sides moves.
    /// </summary>
    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        return new Vector2(
            ConstrainAxis(minRect.x, maxRect.x, minArea.x, maxArea.x),
            ConstrainAxis(minRect.y, maxRect.y, minArea.y, maxArea.y));
    }

    private static float ConstrainAxis(float minRect, float maxRect, float minArea, float maxArea)
    {
        if (minArea > maxArea) { var t = minArea; minArea = maxArea; maxArea = t; }
        if (minRect > maxRect) { var t = minRect; minRect = maxRect; maxRect = t; }
        float extra = (maxRect - minRect) - (maxArea - minArea);
        if (extra > 0f)
        {
            minArea -= extra;
            maxArea += extra;
        }
        float offset = 0f;
        if (minRect < minArea) offset += minArea - minRect;
        if (maxRect > maxArea) offset -= maxRect - maxArea;
        return offset;
    }

    /// <summary>
    /// The span of the widgets under root, in root's own space (yMax is the top); a widget on root
    /// itself counts only when withRoot is set. Zero where there is none.
    /// </summary>
    internal static Rect WidgetRect(Transform root, bool withRoot)
    {
        bool any = false;
        float minX = 0f, maxX = 0f, minY = 0f, maxY = 0f;
        foreach (var w in root.GetComponentsInChildren<UIWidget>())
        {
            if (w == null || (!withRoot && w.transform == root)) continue;
            var c = w.transform == root ? Vector3.zero : root.InverseTransformPoint(w.transform.position);
            float left = w.pivot == UIWidget.Pivot.Left ? c.x : w.pivot == UIWidget.Pivot.Right ? c.x - w.width : c.x - w.width * 0.5f;
            float right = left + w.width;
            float bottom = c.y - w.height * 0.5f, top = c.y + w.height * 0.5f;
            if (!any)
            {
                any = true;
                minX = left; maxX = right; minY = bottom; maxY = top;
            }
            else
            {
                minX = Mathf.Min(minX, left); maxX = Mathf.Max(maxX, right);
                minY = Mathf.Min(minY, bottom); maxY = Mathf.Max(maxY, top);
            }
        }
        return any ? new Rect(minX, minY, maxX - minX, maxY - minY) : Rect.zero;
    }
}

public static class NGUIText
{
    public enum Alignment
    {
        Left,
        Center,
    }
}

/// <summary>NGUI's clock on unscaled time, so it runs while timeScale is 0.</summary>
public static class RealTime
{
    public static float time => Time.unscaledTime;

    public static float deltaTime => Time.unscaledDeltaTime;
}

/// <summary>A font asset; it holds the dynamic font set for the current language.</summary>
public class NGUIFont : ScriptableObject
{
    private Font mDynamicFont;

    public Font dynamicFont
    {
        get => mDynamicFont;
        set => mDynamicFont = value;
    }
}
