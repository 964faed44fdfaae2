/*
 * Creates a TweenAlpha on the target in Start with the configured method, range, duration and
 * delay, and replays it on each later enable. When a tween finishes, NGUI calls SetActiveFalse by
 * name, which deactivates this object only if DisableAfterForward is set.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(UIWidget))]
public class TweenTargetAlpha : MonoBehaviour
{
    public GameObject tweenTarget;
    public UITweener.Method method = UITweener.Method.Linear;

    [Range(0f, 1f)]
    public float from = 1f;
    [Range(0f, 1f)]
    public float to = 1f;
    public float duration;
    public float delay = 0f;
    
    public bool ContinueFromCurrent = false;
    public bool DisableAfterForward = false;

    TweenAlpha comp;

    [HideInInspector]
    public bool worldSpace;    

    void Start()
    {
        if (tweenTarget == null)
        {
            tweenTarget = gameObject;
        }

        // Because Start has just filled in a null target, this fallback changes nothing here.
        var go = tweenTarget == null ? gameObject : tweenTarget;
        comp = UITweener.Begin<TweenAlpha>(go, duration);
        comp.method = method;
        comp.from = from;
        comp.to = to;
        comp.delay = delay;
        comp.eventReceiver = this.gameObject;
        // The callback is found by name, so renaming SetActiveFalse would silently break the
        // deactivation.
        comp.callWhenFinished = "SetActiveFalse";
    }
    

    private void OnEnable()
    {
        // comp is still null on the first enable, because OnEnable runs before Start. That first
        // tween is started by Begin in Start instead.
        if (comp != null)
        {
            if (!ContinueFromCurrent)
            {
                comp.from = from;
            }
            else
            {
                // Continuing from the current value avoids a jump. For example, a fade interrupted
                // at 0.4 restarts from 0.4 rather than from the configured value.
                comp.from = comp.value;
            }
            comp.to = to;
            comp.delay = delay;
            comp.ResetToBeginning();
            comp.Play(true);
            comp.eventReceiver = this.gameObject;
            comp.callWhenFinished = "SetActiveFalse";
        }
    }

    void SetActiveFalse()
    {
        if (DisableAfterForward)
        {
            this.gameObject.SetActive(false);
        }        
    }
}
