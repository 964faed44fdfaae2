using System;
using UnityEngine;

/// <summary>
/// Animator state behaviour that runs a callback once, when the state it sits on has played to
/// its end (or is left before that). A new callback replaces one not yet run.
/// </summary>
public class AnimationCallbackBehaviour : StateMachineBehaviour
{
    private Action _callback;

    public void SetCallback(Action callback)
    {
        _callback = callback;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.normalizedTime >= 1f)
            InvokeCallback();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InvokeCallback();
    }

    private void InvokeCallback()
    {
        Action callback = _callback;
        _callback = null;
        callback?.Invoke();
    }
}
