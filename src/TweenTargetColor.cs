/*
 * Plays a color tween on tweenTarget, or on this object when none is set. Start builds and
 * configures the tween once, and each later OnEnable restarts it forward from the from color or,
 * with ContinueFromCurrent, from the color it currently shows. When it finishes, the tween calls
 * SetActiveFalse here, which deactivates this object only if DisableAfterForward is set.
 */
using UnityEngine;

public class TweenTargetColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public UITweener.Method method;
    public Color from = Color.white;
    public Color to = Color.white;
    public float duration;
    public float delay;
    public bool ContinueFromCurrent;
    public bool DisableAfterForward;

    [HideInInspector]
    public bool worldSpace;

    TweenColor comp;

    // Use this for initialization
    void Start()
    {
        if (tweenTarget == null)
            tweenTarget = this.gameObject;
        GameObject target = tweenTarget == null ? gameObject : tweenTarget;

        comp = UITweener.Begin<TweenColor>(target, duration, 0.0f);
        comp.method = method;
        comp.from = from;
        comp.to = to;
        comp.delay = delay;
        comp.eventReceiver = gameObject;
        comp.callWhenFinished = "SetActiveFalse";
    }
    void OnEnable()
    {
        // Unity calls OnEnable before Start on the first activation, so comp is still null then
        // and Start handles the first run.
        if (comp != null)
        {
            if (ContinueFromCurrent == false)
                comp.from = from;
            else
                comp.from = comp.value;
            comp.to = to;
            comp.delay = delay;
            comp.ResetToBeginning();
            comp.Play(true);

            comp.eventReceiver = gameObject;
            comp.callWhenFinished = "SetActiveFalse";
        }
    }

    void SetActiveFalse()
    {
        if (DisableAfterForward)
        {
            gameObject.SetActive(false);
        }
    }

}
