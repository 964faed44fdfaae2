/*
 * Fades a dialogue image in from a Resources sprite and later fades it out, using the TweenAlpha
 * on the sprite, with _isAnimating true for the whole span of either fade.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIDialogueImageLoader : MonoBehaviour
{
	[SerializeField]
	private UI2DSprite _uiSprite;

	[SerializeField]
	private UILabel _commentLabel;

	[SerializeField]
	private bool _onCollection;

	private Action _callbackAppear;

	private bool _isAnimating;

	public bool IsAnimating => _isAnimating;

	public void SetSprite(string spriteName, float transitionTime, Action callback = null)
	{
		Sprite sprite = Resources.Load<Sprite>("Images/" + spriteName);
		// A missing sprite returns with nothing changed, so the callback is never run.
		if (sprite == null)
		{
			return;
		}
		base.gameObject.SetActive(value: true);
		_uiSprite.sprite2D = sprite;
		_callbackAppear = callback;
		_uiSprite.alpha = 0f;
		_isAnimating = true;
		TweenAlpha fadeTween = _uiSprite.GetComponent<TweenAlpha>();
		if (fadeTween != null)
		{
			fadeTween.from = _uiSprite.alpha;
			fadeTween.to = 1f;
			fadeTween.duration = transitionTime;
			fadeTween.ResetToBeginning();
			fadeTween.PlayForward();
			fadeTween.SetOnFinished(delegate
			{
				StartCoroutine(DelayCallback());
			});
		}
	}

	public void SetSpriteAndComment(string spriteName, string comment, float transitionTime, Action callback = null)
	{
		_commentLabel.text = comment;
		SetSprite(spriteName, transitionTime, callback);
	}

	private IEnumerator DelayCallback()
	{
		// After the fade-in ends, waits 0.7 s before running the callback, then 0.2 s more unless
		// _onCollection is set, so outside a collection the busy flag clears 0.9 s after the fade.
		yield return new WaitForSeconds(0.7f);
		_callbackAppear?.Invoke();
		_callbackAppear = null;
		if (!_onCollection)
		{
			yield return new WaitForSeconds(0.2f);
		}
		_isAnimating = false;
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
		// Also clears the sprite reference, not just the visibility.
		_uiSprite.sprite2D = null;
	}

	public void FadeOutAndHide(float transitionTime, Action callback)
	{
		// A call made while any fade is running is dropped, its callback included.
		if (!_isAnimating)
		{
			_isAnimating = true;
			TweenAlpha fadeTween = _uiSprite.GetComponent<TweenAlpha>();
			if (fadeTween != null)
			{
				fadeTween.from = _uiSprite.alpha;
				fadeTween.to = 0f;
				fadeTween.duration = transitionTime;
				fadeTween.ResetToBeginning();
				fadeTween.PlayForward();
				fadeTween.SetOnFinished(delegate
				{
					Hide();
					callback?.Invoke();
					_isAnimating = false;
				});
			}
		}
	}
}
