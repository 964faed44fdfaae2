/*
 * Turns mouse drags, scroll input and scripted requests into vertical movement of this camera
 * within a fixed y range. DragCamera calls Press, Drag and Scroll; Update then converts
 * accumulated scroll into momentum, applies it with spring damping and pulls the camera back
 * inside the range via ConstrainToBounds. Update also switches scrolling on or off from the
 * current PhaseManager phase. Other methods run the start animation, a forced tilt tween, feedback
 * effects and a heat distortion shader, with mAnimating and _onForcedTilting holding state between
 * calls.
 */
#region HEADER

using System;

using MoreMountains.Feedbacks;

using Steamworks;

using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

#endregion

/// <summary>
/// MainCamera 의 Sprite2D 용 Extension
/// </summary>
public class CameraControl : MonoBehaviour {
    // - Binary Expression Start - //
    [SerializeField] private float _yPosMIN = -10.6f;

    /// <summary>
    /// Together with _yPosMIN this is the allowed camera y range: ConstrainToBounds keeps the view
    /// inside it, and at the defaults Press builds mBounds with height 10.4 from the two.
    /// </summary>
    [SerializeField] private float _yPosMAX = -0.2f;
    // - Binary Expression End - //

    [SerializeField] private float _defaultDistortionStrength = 0.12f;

    // Sensitivity
    public Vector2 scale = Vector2.one;

    /// <summary>
    /// None makes Update clamp immediately; MomentumAndSpring skips clamping during Drag and
    /// springs back on release instead.
    /// </summary>
    public UIDragObject.DragEffect dragEffect = UIDragObject.DragEffect.Momentum;
    public bool smoothDragStart = true;
    public float momentumAmount = 35f;
    public float scrollWheelFactor;

    private Vector2 mMomentum = Vector2.zero;
    private Camera mCam;
    private Transform mTrans;
    private bool mPressed;
    private Bounds mBounds;
    private float mScroll;
    private bool mDragStarted;
    /// <summary>
    /// Set by OnLStickMode and cleared only by FinishAnimating, so the two must alternate.
    /// </summary>
    private bool mAnimating;

    private Vector3 _originPos;
    private Vector3 _destPos;

    [SerializeField] private Material _distortionMaterial;
    [SerializeField] private Animator _animStartCamera;

    [SerializeField] private MMFeedbacks _cameraShake;
    [SerializeField] private MMFeedbacks _cameraBattle;
    [SerializeField] private MMFeedbacks _cameraThunderbolt;
    [SerializeField] private MMFeedbacks _cameraOnLStickMode;
    [SerializeField] private MMFeedbacks _cameraOffLStickMode;

    public Vector2 currentMomentum
    {
	    get { return mMomentum; }
	    set { mMomentum = value; }
    }

    /// <summary>
    /// Recomputed every frame in Update from the phase and read only by Scroll.
    /// </summary>
    private bool _activeScroll = true;

    private Action _finishAnimCallback;

    private bool _onForcedTilting;
    /// <summary>
    /// True only from a TiltForcingCamera call until its tween's finish callback runs.
    /// </summary>
    public bool isCameraMoving =>
	    _onForcedTilting;

    private void Awake() {
	    _originPos = transform.position;
    }

    private void Start() {
	    mCam = GetComponent<Camera>();
	    mTrans = transform;

	    SetHeatDistortion(false);
    }

    /// <summary>
    /// 스크린 영역에서의 스크롤
    /// </summary>
    private void Update() {
	    if (PhaseManager.Instance == null || PhaseManager.Instance.CurrentPhase == null) {
		    return;
	    }

	    // Phase types not listed here leave _activeScroll at its previous value.
	    switch (PhaseManager.Instance.CurrentType) {
		    case PhaseType.SetupTurn:
			    _activeScroll = true;

			    break;

		    case PhaseType.PreNotice:
			    _activeScroll = true;

			    break;

		    case PhaseType.Move:
			    _activeScroll = true;

			    break;

		    case PhaseType.Battle:
		    {
			    _activeScroll = false;

			    break;
		    }

		    case PhaseType.EnterInn:
			    _activeScroll = true;

			    break;

		    case PhaseType.WrapupData:
			    _activeScroll = false;

			    break;

		    case PhaseType.Result:
			    _activeScroll = false;

			    break;
	    }

	    float deltaTime = RealTime.deltaTime;

	    // While held, drag input alone moves the camera, so any spring and pending scroll are
	    // cancelled.
	    if (mPressed) {
		    // If there is a spring on this object, disable it so it doesn't interfere
		    var sp = GetComponent<SpringPosition>();
		    if (sp != null) {
			    sp.enabled = false;
		    }

		    mScroll = 0f;
	    }
	    else {
		    // Pending scroll becomes momentum at 20x per frame: mScroll 0.5 with scale (1,1) adds
		    // (10,10), then mScroll itself eases toward 0.
		    mMomentum += scale * (mScroll * 20f);
		    mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, deltaTime);

		    // Has some momentum left over?
		    if (mMomentum.magnitude > 0.01f) {
			    // Apply the momentum
			    mTrans.localPosition += (Vector3) NGUIMath.SpringDampen(ref mMomentum, 20f, deltaTime);

			    // With DragEffect.None the position is snapped back; otherwise a SpringPosition
			    // eases it in.
			    var wasClamped = ConstrainToBounds(dragEffect == UIDragObject.DragEffect.None);
			    // No clamp was needed, so an old spring is stopped from pulling against the
			    // momentum.
			    if (!wasClamped) {
				    var sp = GetComponent<SpringPosition>();
				    if (sp != null) {
					    sp.enabled = false;
				    }
			    }

			    // The momentum was already dampened above, so the final dampen step is skipped.
			    return;
		    }
		    else {
			    mScroll = 0f;
		    }
	    }

	    // Keeps decaying momentum while pressed or once it has fallen under the 0.01 threshold.
	    NGUIMath.SpringDampen(ref mMomentum, 20f, deltaTime);
    }

    /// <summary>
    /// StartCamera 카메라 애니메이션 실행
    /// </summary>
    public void AnimateOnEnter(Action callback) {
	    // Enables the animator and restarts StartCamera from time 0; the callback waits for
	    // OnFinishStartAnimation.
	    _animStartCamera.enabled = true;
	    _animStartCamera.SetTrigger("StartCamera");
	    _animStartCamera.Play("StartCamera", -1, 0f);
	    _finishAnimCallback = callback;
    }

    public void ShowStageViewUI() {
	    StageView.Instance.StartUIPanelTween();
    }

    /// <summary>
    /// Runs the stored callback once, clears it and disables the animator; a second AnimateOnEnter
    /// before this replaces the pending callback.
    /// </summary>
    public void OnFinishStartAnimation() {
	    _finishAnimCallback?.Invoke();
	    _finishAnimCallback = null;
	    _animStartCamera.enabled = false;
    }


    /// <summary>
    /// 쨍하는 효과의 카메라 기울이기. update에서 작동
    /// </summary>
    public void TiltForcingCamera(Vector3 destPos, float duration = 0.25f) {
	    float targetYpos;
	    // Out-of-range targets snap to the nearest limit; in-range ones sit 0.7 lower, so y -5
	    // tweens to -5.7.
	    if (destPos.y > _yPosMAX) {
		    targetYpos = _yPosMAX;
	    }
	    else if (destPos.y < _yPosMIN) {
		    targetYpos = _yPosMIN;
	    }
	    else {
		    targetYpos = destPos.y - 0.7f;
	    }

	    // Only y changes; x and z stay where the camera is.
	    _destPos = new Vector3(transform.position.x, targetYpos, transform.position.z);

	    TweenPosition tp = GetComponent<TweenPosition>();
	    tp.from = transform.localPosition;
	    tp.to = _destPos;
	    tp.duration = duration;
	    tp.delay = 0;
	    tp.SetOnFinished(() => { _onForcedTilting = false; });
	    tp.ResetToBeginning();
	    tp.PlayForward();
	    // Set after starting the tween so isCameraMoving reports true until the finish callback
	    // clears it.
	    _onForcedTilting = true;
    }


    /// <summary>
    /// 카메라 연출 실행 함수
    /// </summary>
    public void PlayCameraEffect(CameraEffectType camEffectType, float delayTime = 0f) {
	    // HURT plays the same shake feedback as SHAKE; each case sets the delay before playing.
	    switch (camEffectType) {
		    case CameraEffectType.SHAKE:
			    _cameraShake.InitialDelay = delayTime;
			    _cameraShake?.PlayFeedbacks();
			    break;

		    case CameraEffectType.BATTLE:
			    _cameraBattle.InitialDelay = delayTime;
			    _cameraBattle?.PlayFeedbacks();
			    break;

		    case CameraEffectType.HURT:
			    _cameraShake.InitialDelay = delayTime;
			    _cameraShake?.PlayFeedbacks();
			    break;

		    case CameraEffectType.THUNDERBOLT:
			    _cameraThunderbolt.InitialDelay = delayTime;
			    _cameraThunderbolt?.PlayFeedbacks();
			    break;
	    }
    }

    /// <summary>
    /// 화면 아지랑이 효과 활성화/비활성화
    /// </summary>
    public void SetHeatDistortion(bool isActive) {
	    float strength = 0f;
	    if (isActive) {
		    strength = _defaultDistortionStrength;
	    }

	    // Writes 0 when inactive or _defaultDistortionStrength when active to the material's
	    // _Strength property; Start turns it off.
	    _distortionMaterial.SetFloat("_Strength", strength);
    }

    /// <summary>
    /// LStickMode에서 이동키(Space 또는 Enter)누를 때 시네머신 일시 활성
    /// <para>연속적으로 누르는 방지: LStickMode 끝날 때(StageLStickMode.Exit) mAnimating=false 시켜서 연타 방지</para>
    /// </summary>
    public bool OnLStickMode(bool isOn) {
	    // mAnimating: LStickMode 끝날 때 비활성화(애니메이션 실행중에 한꺼번에 카메라 액션 실행되는 버그 해결)
	    if (mAnimating) {
		    // A previous effect has not been released by FinishAnimating, so the request is
		    // refused and the caller sees false.
		    return false;
	    }

	    if (isOn) {
		    _cameraOnLStickMode.PlayFeedbacks();
	    }
	    else {
		    _cameraOffLStickMode.PlayFeedbacks();
	    }

	    mAnimating = true;

	    return true;
    }

    /// <summary>
    /// CameraEvent_ToggleFollow: StageLStickMode.Exit 에서 호출(카메라적으로 입출력 가능하다는 신호)
    /// </summary>
    public void FinishAnimating() {
	    mAnimating = false;
    }

    /// <summary>
    /// Converts the camera rect corners to world points and asks NGUIMath.ConstrainRect for the
    /// offset that would move them inside mBounds' x extent and the _yPosMIN.._yPosMAX span.
    /// </summary>
    private Vector3 CalculateConstrainOffset() {
	    var viewMin = new Vector3(mCam.rect.xMin, mCam.rect.yMin, 0f);
	    var viewMax = new Vector3(mCam.rect.xMax, mCam.rect.yMax, 0f);

	    var bottomLeft = mCam.ScreenToWorldPoint(viewMin);
	    var topRight = mCam.ScreenToWorldPoint(viewMax);

	    var minRect = new Vector2(mBounds.min.x, _yPosMIN);
	    var maxRect = new Vector2(mBounds.max.x, _yPosMAX);

	    return NGUIMath.ConstrainRect(minRect, maxRect, bottomLeft, topRight);
    }

    /// <summary>
    /// Constrain the current camera position to be within bounds.
    /// </summary>
    public bool ConstrainToBounds(bool immediate) {
	    if (mTrans != null) {
		    // Only the y part is applied; any x offset is discarded.
		    var cons = new Vector3(0, CalculateConstrainOffset().y, 0);
		    if (cons.sqrMagnitude > 0f) {
			    if (immediate) {
				    mTrans.position -= cons;
			    }
			    else {
				    // The spring ignores time scale and works in world space, matching the
				    // position passed in.
				    var sp = SpringPosition.Begin(gameObject, mTrans.position - cons, 20f);
				    sp.ignoreTimeScale = true;
				    sp.worldSpace = true;
			    }

			    return true;
		    }
	    }

	    return false;
    }

    public void Press(bool isPressed) {
	    if (isPressed) {
		    mDragStarted = false;
	    }

	    mPressed = isPressed;

	    if (isPressed) {
		    // Centred at the origin with zero width, so CalculateConstrainOffset reads min.x and
		    // max.x as 0.
		    mBounds = new Bounds(Vector3.zero, new Vector3(0f, _yPosMAX - _yPosMIN, 0f));
		    mMomentum = Vector2.zero;
		    mScroll = 0f;

		    var sp = GetComponent<SpringPosition>();
		    if (sp != null) {
			    sp.enabled = false;
		    }

		    MouseControl.SetCursor(MouseCursorType.HandGrab);
	    }
	    else {
		    if (dragEffect == UIDragObject.DragEffect.MomentumAndSpring) {
			    ConstrainToBounds(false);
		    }
	    }
    }

    public void Drag(Vector2 delta) {
	    // With smoothDragStart the first drag event after a press only marks the drag as started.
	    if (smoothDragStart && !mDragStarted) {
		    mDragStarted = true;
		    return;
	    }

	    // Movement is inverted and scaled by 4: delta (0,10) with scale (1,1) gives offset
	    // (0,-40).
	    var offset = Vector2.Scale(delta, -scale * 4f);
	    mTrans.localPosition += (Vector3) offset;
	    // Lerp at 0.67 adds 0.67 of offset times momentumAmount/100: with 35, offset (0,-40) adds
	    // (0,-9.38).
	    mMomentum = Vector2.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);

	    if (dragEffect != UIDragObject.DragEffect.MomentumAndSpring) {
		    // Hitting a limit cancels momentum and scroll so Update does not keep pushing past it.
		    var wasClamped = ConstrainToBounds(true);
		    if (wasClamped) {
			    mMomentum = Vector2.zero;
			    mScroll = 0f;
		    }
	    }
    }

    public void Scroll(float delta) {
	    if (!_activeScroll) {
		    return;
	    }

	    if (enabled && NGUITools.GetActive(gameObject)) {
		    // A change of direction drops the old scroll so it need not be cancelled first;
		    // Mathf.Sign treats 0 as positive.
		    if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) {
			    mScroll = 0f;
		    }

		    // scrollWheelFactor scales each delta before it builds up for Update to turn into
		    // momentum.
		    mScroll += delta * scrollWheelFactor;
	    }
    }
}
