/*
 * A hold-to-confirm button. StartPress shows it with a quick fade-in and starts a countdown, and
 * Update fills the slider as time passes. When the countdown reaches zero, the onFinish delegates
 * run once and the button fades out. StopPress cancels by fading out; when that fade completes,
 * the object is hidden, the slider is reset and the finished flag is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class UILongPressButton : UIButtonCallbackController
{
    [SerializeField] private UILabel _textButton;
    [SerializeField] private UISlider _pressSlider;
    [SerializeField] private float _pressingDuration = 3f;

    public List<EventDelegate> onFinish = new List<EventDelegate>();

    private bool _isPressed = false;
    private bool _isFinished = false;
    private bool _isFadingOut = false;

    private void Awake()
    {
        ResetSlider();
    }

    public void Reset()
    {
        _isPressed = false;
        _isFinished = false;
        _isFadingOut = false;

        ResetSlider();
        gameObject.SetActive(false);
    }

    // Cancel버튼에 OnPress 부르기
    public void StartPress(bool withAutoRepeat = true)
    {
        if (this.gameObject.activeSelf == false)
        {
            FadeIn();
            this.gameObject.SetActive(true);
        }

        if (withAutoRepeat == false)
            return;

        _isPressed = true;
    }

    // Cancel버튼에 OnUnpress 부르기
    public void StopPress()
    {
        if (gameObject.activeSelf == true)
        {
            if(_isFadingOut == false)
                FadeOut();
        }
        _isPressed = false;
    }

    /// <summary>
    /// Seconds left in the hold; it counts down from _pressingDuration and is reset by ResetSlider.
    /// </summary>
    private float mPressTime = 3f;

    private void Update()
    {
        if (_isPressed == true && _isFinished == false)
        {
            mPressTime -= Time.deltaTime;
            // The slider shows the elapsed fraction: with a 3 second duration and 1.5 seconds
            // left, the value is (3 - 1.5) / 3 = 0.5.
            _pressSlider.value = (_pressingDuration - mPressTime) / _pressingDuration;

            if (mPressTime <= 0)
                Finish();
        }
    }

    private void Finish()
    {
        // Set before onFinish runs, so Update cannot call Finish again while the fade-out plays;
        // only the fade's completion callback clears it.
        _isFinished = true;

        EventDelegate.Execute(onFinish);

        FadeOut();
    }

    private void FadeIn()
    {
        TweenAlpha.Begin(this.gameObject, 0.03f, 1f, 0);
    }

    private void FadeOut()
    {
        TweenAlpha.Begin(this.gameObject, 0.2f, 0f, 0).SetOnFinished(() =>
        {
            _isFadingOut = false;
            this.gameObject.SetActive(false);
            ResetSlider();
            _isFinished = false;
        });
        // Lets StopPress skip starting a second fade while this one is running.
        _isFadingOut = true;
    }

    private void ResetSlider()
    {
        _pressSlider.value = 0;

        mPressTime = _pressingDuration;
    }
}
