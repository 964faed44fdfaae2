/*
 * While hovered, the object's scale tweens up and back in a ping-pong loop. When hover ends or the
 * object is disabled, the tween stops and the original scale is restored.
 */
using UnityEngine;
public class CommonDIButton : MonoBehaviour {
    [SerializeField] private float _btnPingpongDuration = 0.25f;
    [SerializeField] private float _btnPingpongScale = 1.02f;
    private Vector3 init_scale;
    /// <summary>
    /// Captured once, so every hover tween and reset works from the scale the object had at Awake.
    /// </summary>
    private void Awake() { init_scale = transform.localScale; }
    private void OnHover(bool isHover) {
        if (isHover) {
            TweenScale tween = TweenScale.Begin(gameObject, _btnPingpongDuration, init_scale * _btnPingpongScale);
            tween.style = UITweener.Style.PingPong;
        } else InactiveAnimation();
    }
    private void OnDisable() { InactiveAnimation(); }
    private void InactiveAnimation() {
        TweenScale tween = GetComponent<TweenScale>();
        if (tween != null) { transform.localScale = init_scale; tween.enabled = false; }
    }
}
