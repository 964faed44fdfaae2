using UnityEngine;

/// <summary>
/// Base of UI effects played by an Animator clip. The clip's end calls OnFinished, which runs the
/// stored callback once; subclasses override OnFinished to hide and despawn themselves. The clip
/// is timed from the moment the effect is shown, and again from the moment a new callback is
/// given (a subclass's Play restarting the clip).
/// </summary>
public class UIMecanimEffect : MonoBehaviour
{
    /// <summary>
    /// Seconds from showing to the end of the clip.
    /// </summary>
    [SerializeField]
    protected float _playTime = 1.5f;

    protected System.Action _callback;

    private float _elapsedTime;
    private bool _isPlaying;
    // The callback the running clip was started for.
    private System.Action _timedCallback;

    protected virtual void OnEnable()
    {
        _elapsedTime = 0f;
        _isPlaying = true;
    }

    protected virtual void Update()
    {
        if (_callback != null && _callback != _timedCallback)
        {
            _timedCallback = _callback;
            _elapsedTime = 0f;
            _isPlaying = true;
        }

        if (!_isPlaying)
            return;

        _elapsedTime += Time.deltaTime;
        if (_elapsedTime >= _playTime)
        {
            _isPlaying = false;
            OnFinished();
        }
    }

    /// <summary>
    /// The callback is cleared before it runs, so a callback that shows the effect again gets a
    /// fresh one.
    /// </summary>
    public virtual void OnFinished()
    {
        _isPlaying = false;

        System.Action callback = _callback;
        _callback = null;
        _timedCallback = null;
        callback?.Invoke();
    }
}
