/*
 * Plays a position tween on tweenTarget, or on this object when none is set. Start builds and
 * configures the tween once, and each later OnEnable reapplies the settings, rewinds the tween and
 * plays it forward. When it finishes, the tween calls SetActiveFalse here, which deactivates this
 * object only if DisableAfterForward is set.
 */
using UnityEngine;

public class TweenTargetPosition : MonoBehaviour
{

    public UITweener.Method method;
    public GameObject tweenTarget;
    public Vector3 from;
    public Vector3 to;
    public float duration;
    public float delay;
    public bool ContinueFromCurrent;
    public bool DisableAfterForward;
    /// <summary>
    /// Not shown in the inspector, and copied to the tween on Start and on each enable, so set it
    /// from code before enabling.
    /// </summary>
    [HideInInspector]
    public bool worldSpace;

    TweenPosition comp;

    // Use this for initialization
    void Start()
    {
        if (tweenTarget == null)
            tweenTarget = this.gameObject;

        GameObject target = tweenTarget == null ? gameObject : tweenTarget;

       comp = UITweener.Begin<TweenPosition>(target, duration, 0.0f );
        comp.method = method;
        comp.worldSpace = worldSpace;
        comp.from = from;
        comp.to = to;
        comp.delay = delay;
        comp.eventReceiver = gameObject;
        comp.callWhenFinished = "SetActiveFalse";


    }
    void OnEnable()
    {
        if (comp != null)
        {
            comp.worldSpace = worldSpace;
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
