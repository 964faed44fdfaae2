/*
 * Walks a character up into the inn and fades it out. If the inn rejects it, the character becomes
 * visible again, walks down to a nearby spot and fades out a second time. Start sets both targets,
 * and Update runs one phase per frame, with Stop pausing it while a fade plays. The callback fires
 * after the final fade in either outcome.
 */
using UnityEngine;

public class EnterInnTask : ActionTask
{
    private Vector3 _destPosForEnter;
    private Vector3 _destPosForTurnAway;
    private System.Action _callback;

    private float _movespeed;
    private bool _isActive;

    /// <summary>
    /// False during the enter phase; the fade callback sets it when the character is rejected.
    /// </summary>
    private bool _isInTurnAway;

    public override bool IsActive { get { return _isActive; } }

    public override void Start(Tile dest, float speed = 1f, System.Action callback = null)
    {
        // Entering moves at 3.5 times the given speed, and turning away at 0.8 of that.
        _movespeed = speed * 3.5f;
        _callback = callback;

        _destPosForEnter = InnManagerOnStage.Instance.transform.position;

        // The x offset is 0.25 times an integer from 0 to 4, positive for SEASIDE and negative
        // otherwise, so up to 1.0 either way; y ends up -1.2, -1.0 or -0.8 below the inn.
        float offsetXOfTurnAway = 0.25f * Random.Range(0, 5) * (target.Camp == CampType.SEASIDE ? 1 : -1);
        float offsetYOfTurnAway = -1.0f + 0.2f * Random.Range(-1, 2);
        _destPosForTurnAway = new Vector3(_destPosForEnter.x + offsetXOfTurnAway, _destPosForEnter.y + offsetYOfTurnAway, _destPosForEnter.z);

        _isInTurnAway = false;

        _isActive = true;
    }

    public override void Update(float dt)
    {
        // Does nothing while paused by Stop, or while the target is useless or staying.
        if (!_isActive || target.IsUseless || target.State == CharStateInStage.Staying) return;

        Vector3 curPos = target.transform.position;
        bool isAccepted = false;
        if (!_isInTurnAway)
        { // Enter Phase
            if (!isAccepted)
            {
                if (target.AnimationController.CurrentState != AnimationStateType.Walk_back)
                    target.AnimationController.ChangeState(AnimationStateType.Walk_back, false);

                Vector3 nextPos = Vector3.MoveTowards(curPos, _destPosForEnter, _movespeed * dt);
                target.transform.position = nextPos;

                // Arrival is judged by vertical distance only, using the position from before this
                // frame's step.
                if (Mathf.Abs(_destPosForEnter.y - curPos.y) < 0.05f)
                {
                    // Stop comes before the fade so later frames return early instead of starting
                    // another fade.
                    Stop();
                    target.transform.position = _destPosForEnter;

                    LeanTween.alpha(target.transform.gameObject, 0f, 0.1f)
                        .setOnComplete(() =>
                        {
                            if (!target.IsRejected)
                            {
                                _callback?.Invoke();
                            }
                            else
                            {
                                // A rejected character is made opaque again and the task resumes
                                // in the turn-away phase.
                                target.AnimationController.SkeletonAnimation.skeleton.A = 1f;
                                _isInTurnAway = true;
                                _isActive = true;
                            }
                        });
                }
            }
            else
            {
                Stop();
                LeanTween.alpha(target.transform.gameObject, 0f, 0.1f)
                    .setOnComplete(() =>
                    {
                        if (!target.IsRejected)
                        {
                            _callback?.Invoke();
                        }
                        else
                        {
                            target.transform.position = InnManagerOnStage.Instance.transform.position;
                            target.AnimationController.SkeletonAnimation.skeleton.A = 1f;
                            _isInTurnAway = true;
                            _isActive = true;
                        }
                    });
                return;
            }
        }
        else
        { // TurnAway Phase
            if (target.AnimationController.CurrentState != AnimationStateType.Walk_front)
                target.AnimationController.ChangeState(AnimationStateType.Walk_front, false);

            // The displeased expression is requested on every frame of the turn-away walk.
            target.Hud.ShowExpression(CharExpressionType.DISPLEASED);

            Vector3 nextPos = Vector3.MoveTowards(curPos, _destPosForTurnAway, _movespeed * dt * 0.8f);
            target.transform.position = nextPos;

            // Unlike the enter phase, this arrival check uses the full distance.
            if (Vector3.Distance(_destPosForTurnAway, curPos) < 0.05f)
            {
                Stop();
                target.transform.position = _destPosForTurnAway;

                LeanTween.alpha(target.transform.gameObject, 0f, 0.2f)
                    .setOnComplete(() =>
                    {
                        _callback?.Invoke();
                    });
            }
        }
    }

    public override void Stop()
    {
        _isActive = false;
    }
}
