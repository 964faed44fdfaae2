/*
 * Moves a character a short distance up or down while fading it out and playing an enter-dungeon
 * or enter-home animation. The callback runs once both the move and the 0.4 second fade are done.
 */
using UnityEngine;

public class GoAwayTask : ActionTask
{
	private Vector3 _destPos;
	private System.Action _callback;

	private float _movespeed;
	private bool _isActive;

	private bool _goToDungeon = true;

	public override bool IsActive { get { return _isActive; } }

	public override void Start(Tile dest, float speed = 1f, System.Action callback = null)
	{
		_movespeed = speed * 2f;
		// Moves at twice the given speed; a Spawn tile sends it up 0.6 playing EnterHome, and any
		// other tile sends it down 1 playing EnterDungeon.
		_destPos = target.transform.position + new Vector3(0f, dest.type == TileType.Spawn ? 0.6f : -1f, 0f);
		_goToDungeon = (dest.type == TileType.Spawn ? 0 : 1) != 0;

		Start(callback);
	}

	public void GoBackHome(System.Action callback = null)
    {
		// Always goes home upward at a fixed speed of 1.
		_movespeed = 1f;
		_destPos = target.transform.position + new Vector3(0f, 0.6f, 0f);
		_goToDungeon = false;

		Start(callback);
	}

	public void Start(System.Action callback = null)
    {
		_callback = callback;
		_isActive = true;

		_isTweenAlpha = true;
		LTDescr tweenAlpha = LeanTween.alpha(target.transform.gameObject, 0f, 0.4f);
		tweenAlpha.setOnComplete(() =>
		{
			_isTweenAlpha = false;
		});

		AnimationStateType animationState = _goToDungeon ? AnimationStateType.EnterDungeon : AnimationStateType.EnterHome;
		if (target.AnimationController.CurrentState != animationState)
			target.AnimationController.ChangeState(animationState, false);
	}

	public override void Update(float dt)
	{
		if (target.IsUseless || !_isActive) return;

		Vector3 curPos = target.transform.position;
		Vector3 nextPos = Vector3.MoveTowards(curPos, _destPos, _movespeed * dt);
		target.transform.position = nextPos;

		// Completion also waits for the fade flag, so even a short move lasts at least 0.4
		// seconds.
		if (Mathf.Abs(_destPos.y - curPos.y) < 0.05f && !_isTweenAlpha)
		{
			Stop();
			target.transform.position = _destPos;
			_callback?.Invoke();
		}
	}

	public override void Stop() 
	{ 
		_isActive = false;
	}

	private bool _isTweenAlpha = false;
}
