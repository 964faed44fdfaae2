using Spine.Unity;
using UnityEngine;

/// <summary>
/// Spine animation of an attic character or object: track 0 holds the state loop (idle, focused,
/// interacting, walking), track 1 the talking loop.
/// </summary>
public class AtticAnimController : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation _skeleton;

    private AtticObject.AtticObjectState _curState = AtticObject.AtticObjectState.IDLE;
    private bool _isTalking;

    /// <summary>
    /// The same state again is ignored, so its loop is not restarted.
    /// </summary>
    public void SetState(AtticObject.AtticObjectState state)
    {
        if (_curState == state)
            return;

        _curState = state;
        if (_skeleton != null && _skeleton.state != null)
            _skeleton.state.SetAnimation(0, state.ToString().ToLower(), true);
    }

    public void PlayAnimationTalk()
    {
        _isTalking = true;
        if (_skeleton != null && _skeleton.state != null)
            _skeleton.state.SetAnimation(1, "talk", true);
    }

    public void StopAnimationTalk()
    {
        if (!_isTalking)
            return;

        _isTalking = false;
        if (_skeleton != null && _skeleton.state != null)
            _skeleton.state.SetAnimation(1, "talk", false);
    }
}
