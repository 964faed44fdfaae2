// Stand-in for NGUI's UITweener and its tweens TweenPosition, TweenScale, TweenAlpha, TweenColor, TweenFill and TweenWidth (plain, for running the game's scripts without the engine).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tween advances with the frames while enabled: after its delay it moves its factor from 0 to 1
/// (forward) or 1 to 0 (reverse) over its duration, on unscaled time, applies the eased value, and
/// at the end (style Once) disables itself and fires onFinished, then the old-style
/// eventReceiver/callWhenFinished message. Loop wraps around and PingPong turns back instead.
/// </summary>
public class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseOut,
        EaseInOut,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public int tweenGroup = 0;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    public GameObject eventReceiver;
    public string callWhenFinished;

    // NGUI's tweens run on unscaled time, so they play while the game is paused.
    private readonly bool mIgnoreTimeScale = true;
    private bool mStarted;
    private float mStartTime;
    private float mFactor;
    private float mDirection = 1f;

    private float amountPerDelta => duration > 0f ? 1f / duration : 1000f;

    protected virtual void Update()
    {
        Advance();
    }

    private void Advance()
    {
        float delta = mIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = mIgnoreTimeScale ? Time.unscaledTime : Time.time;

        if (!mStarted)
        {
            delta = 0f;
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * mDirection * delta;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mDirection = -mDirection;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            EventDelegate.Execute(onFinished);
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                NGUIMessage.Send(eventReceiver, callWhenFinished, this);
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    private void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseOut:
                val = Mathf.Sin(0.5f * Mathf.PI * val);
                break;
            case Method.EaseInOut:
                val = 0.5f - 0.5f * Mathf.Cos(Mathf.PI * val);
                break;
            case Method.BounceOut:
                val = BounceOut(val);
                break;
        }
        OnUpdate(val, isFinished);
    }

    private static float BounceOut(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }

    /// <summary>Applies the eased factor (0 = from, 1 = to) to what the tween drives.</summary>
    protected virtual void OnUpdate(float factor, bool isFinished)
    {
    }

    /// <summary>
    /// Plays forward or in reverse from the current factor. A tween not yet started (new or reset)
    /// starts at once, applying its value; the delay and duration count from there.
    /// </summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        if (!enabled) enabled = true;
        if (!mStarted) Advance();
    }

    public void PlayForward() => Play(true);

    public void PlayReverse() => Play(false);

    /// <summary>Back to the start of the current direction (0 forward, 1 in reverse), applied at once.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void SetOnFinished(EventDelegate.Callback del) => EventDelegate.Set(onFinished, del);

    public void SetOnFinished(EventDelegate del) => EventDelegate.Set(onFinished, del);

    public void AddOnFinished(EventDelegate.Callback del) => EventDelegate.Add(onFinished, del);

    public void RemoveOnFinished(EventDelegate del) => EventDelegate.Remove(onFinished, del);

    /// <summary>
    /// The object's tween of that type in group 0 (added if there is none), set to play forward
    /// from the start over the duration, style Once, with no finish callbacks.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp != null && comp.tweenGroup != 0)
        {
            comp = null;
            foreach (var c in go.GetComponents<T>())
            {
                if (c != null && c.tweenGroup == 0)
                {
                    comp = c;
                    break;
                }
            }
        }
        if (comp == null) comp = go.AddComponent<T>();

        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.delay = delay;
        comp.style = Style.Once;
        comp.eventReceiver = null;
        comp.callWhenFinished = null;
        comp.onFinished.Clear();
        comp.enabled = true;
        return comp;
    }

    /// <summary>For the static Begin helpers: a zero duration jumps to the end at once.</summary>
    internal void FinishIfInstant()
    {
        if (duration > 0f) return;
        mFactor = 1f;
        Sample(1f, true);
        enabled = false;
    }
}

/// <summary>Moves the transform (local position, or world position with worldSpace).</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;
    public bool worldSpace = false;

    public Vector3 value
    {
        get => worldSpace ? transform.position : transform.localPosition;
        set
        {
            if (worldSpace) transform.position = value;
            else transform.localPosition = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.value;
        comp.to = pos;
        comp.FinishIfInstant();
        return comp;
    }
}

/// <summary>Scales the transform (local scale).</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value
    {
        get => transform.localScale;
        set => transform.localScale = value;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var comp = Begin<TweenScale>(go, duration);
        comp.from = comp.value;
        comp.to = scale;
        comp.FinishIfInstant();
        return comp;
    }
}

/// <summary>Fades the object's widget, or its panel where it has no widget.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            var w = GetComponent<UIWidget>();
            if (w != null) return w.alpha;
            var p = GetComponent<UIPanel>();
            return p != null ? p.alpha : 1f;
        }
        set
        {
            var w = GetComponent<UIWidget>();
            if (w != null) { w.alpha = value; return; }
            var p = GetComponent<UIPanel>();
            if (p != null) p.alpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
    {
        var comp = Begin<TweenAlpha>(go, duration, delay);
        comp.from = comp.value;
        comp.to = alpha;
        comp.FinishIfInstant();
        return comp;
    }
}

/// <summary>Changes the colour of the object's widget.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    public Color value
    {
        get
        {
            var w = GetComponent<UIWidget>();
            return w != null ? w.color : Color.white;
        }
        set
        {
            var w = GetComponent<UIWidget>();
            if (w != null) w.color = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Color.Lerp(from, to, factor);
    }
}

/// <summary>Changes the fill amount of the object's sprite.</summary>
public class TweenFill : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float value
    {
        get
        {
            var s = GetComponent<UIBasicSprite>();
            return s != null ? s.fillAmount : 1f;
        }
        set
        {
            var s = GetComponent<UIBasicSprite>();
            if (s != null) s.fillAmount = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.Lerp(from, to, factor);
    }

    public static TweenFill Begin(GameObject go, float duration, float fill)
    {
        var comp = Begin<TweenFill>(go, duration);
        comp.from = comp.value;
        comp.to = fill;
        comp.FinishIfInstant();
        return comp;
    }
}

/// <summary>Changes the width of the object's widget.</summary>
public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    public int value
    {
        get
        {
            var w = GetComponent<UIWidget>();
            return w != null ? w.width : 0;
        }
        set
        {
            var w = GetComponent<UIWidget>();
            if (w != null) w.width = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
    }

    public static TweenWidth Begin(UIWidget widget, float duration, int width)
    {
        var comp = Begin<TweenWidth>(widget.gameObject, duration);
        comp.from = widget.width;
        comp.to = width;
        comp.FinishIfInstant();
        return comp;
    }
}

/// <summary>
/// Pulls the transform toward a target like a spring each frame, and disables itself on arrival.
/// </summary>
public class SpringPosition : MonoBehaviour
{
    public bool worldSpace = false;
    public bool ignoreTimeScale = false;

    private Vector3 mTarget;
    private float mStrength = 10f;

    private void Update()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        Vector3 current = worldSpace ? transform.position : transform.localPosition;
        Vector3 next = Vector3.Lerp(current, mTarget, NGUIMath.SpringFactor(mStrength, delta));
        if ((next - mTarget).sqrMagnitude < 0.0001f)
        {
            next = mTarget;
            enabled = false;
        }
        if (worldSpace) transform.position = next;
        else transform.localPosition = next;
    }

    /// <summary>Starts the object's spring (added if there is none) toward the position.</summary>
    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPosition>();
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.mTarget = pos;
        sp.mStrength = strength;
        if (!sp.enabled) sp.enabled = true;
        return sp;
    }
}
