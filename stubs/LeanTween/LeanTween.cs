// Stand-in for LeanTween (LeanTween, LTDescr, LTSeq, LeanTweenType): tweens advance with the stand-in's frames, apply their values, then fire setOnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only three ease curves exist here, whereas LeanTween offers many more. A value added to this
/// enum without a case in Ease falls back to linear.
/// </summary>
public enum LeanTweenType { linear, easeInOutQuart, easeOutExpo }

public class LTDescr
{
    internal GameObject target;
    internal float from, to, time, delay, passed;
    internal Action<float> apply;
    internal Action<float> onUpdate;
    internal Action onComplete;
    internal LeanTweenType ease = LeanTweenType.linear;

    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }

    // Advances by dt; returns true once finished.
    internal bool Step(float dt)
    {
        if (target == null) return true;
        if (delay > 0f) { delay -= dt; if (delay > 0f) return false; dt = -delay; delay = 0f; }
        passed = Mathf.Min(passed + dt, time);
        float ratio = time <= 0f ? 1f : passed / time;
        float value = from + (to - from) * Ease(ratio);
        apply?.Invoke(value);
        onUpdate?.Invoke(value);
        if (ratio < 1f) return false;
        onComplete?.Invoke();
        return true;
    }

    float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 4f) / 2f;
            case LeanTweenType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            default: return t;
        }
    }
}

public class LTSeq
{
    float totalTime;

    // Each appended tween starts when the ones before it have finished.
    public LTSeq append(LTDescr tween)
    {
        tween.delay += totalTime;
        totalTime = tween.delay + tween.time;
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTweenRunner runner;

    static LTDescr Add(GameObject target, float from, float to, float time, Action<float> apply)
    {
        if (runner == null)
        {
            var go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTweenRunner>();
        }
        var tween = new LTDescr { target = target, from = from, to = to, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    public static LTDescr value(GameObject target, float from, float to, float time) => Add(target, from, to, time, null);

    public static LTDescr alpha(GameObject target, float to, float time)
    {
        var sprite = target.GetComponent<SpriteRenderer>();
        float from = sprite != null ? sprite.color.a : 1f;
        // Only a SpriteRenderer is faded, whereas LeanTween also fades the materials of other
        // renderers. On an object without a SpriteRenderer the tween still runs and fires its
        // callbacks but changes nothing.
        return Add(target, from, to, time, a => { if (sprite != null) { var c = sprite.color; c.a = a; sprite.color = c; } });
    }

    public static LTDescr scale(GameObject target, Vector3 to, float time)
    {
        Vector3 from = target.transform.localScale;
        return Add(target, 0f, 1f, time, r => target.transform.localScale = Vector3.Lerp(from, to, r));
    }

    public static LTDescr move(GameObject target, Vector3 to, float time)
    {
        Vector3 from = target.transform.position;
        return Add(target, 0f, 1f, time, r => target.transform.position = Vector3.Lerp(from, to, r));
    }

    public static LTDescr scaleX(GameObject target, float to, float time)
    {
        float from = target.transform.localScale.x;
        return Add(target, from, to, time, x => { var s = target.transform.localScale; s.x = x; target.transform.localScale = s; });
    }

    public static LTSeq sequence() => new LTSeq();

    public static void cancel(GameObject target) => tweens.RemoveAll(t => t.target == target);

    internal static void Update(float dt)
    {
        foreach (var tween in tweens.ToArray())
            if (tweens.Contains(tween) && tween.Step(dt)) tweens.Remove(tween);
    }
}

public static class LeanTweenExtensions
{
    public static LTDescr LeanAlpha(this GameObject gameObject, float to, float time) => LeanTween.alpha(gameObject, to, time);
    public static LTDescr LeanScale(this GameObject gameObject, Vector3 to, float time) => LeanTween.scale(gameObject, to, time);
    public static LTDescr LeanScaleX(this Transform transform, float to, float time) => LeanTween.scaleX(transform.gameObject, to, time);
}

// The hidden object whose Update drives every tween, as LeanTween keeps one in the scene.
public class LeanTweenRunner : MonoBehaviour
{
    void Update() => LeanTween.Update(Time.deltaTime);
}
