/*
 * Restarts a named Animator state from its beginning and stores the given callback in the base
 * class's _callback field.
 */
using UnityEngine;

public class HappeningResultPopupAnimMeca : UIMecanimEffect
{
    public Animator _animRefresh;

    public void Play(string animName, System.Action callback)
    {
        _animRefresh.Play(animName, -1, 0f);
        _callback = callback;
    }

    public override void OnFinished()
    {
        base.OnFinished();
    }
}
