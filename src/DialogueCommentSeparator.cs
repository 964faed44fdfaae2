using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The scene-break line between two parts of a dialogue: it fades in, stays for a moment and then
/// reports that the dialogue may go on.
/// </summary>
public class DialogueCommentSeparator : MonoBehaviour
{
    [SerializeField]
    private TweenAlpha _tweenAlpha;
    [SerializeField]
    private float _showDuration = 1.0f;

    private Coroutine _showRoutine;

    public void SetComment(Action callbackShown)
    {
        gameObject.SetActive(true);

        if (_tweenAlpha != null)
        {
            _tweenAlpha.ResetToBeginning();
            _tweenAlpha.PlayForward();
        }

        if (_showRoutine != null)
            StopCoroutine(_showRoutine);
        _showRoutine = StartCoroutine(WaitAndCallback(callbackShown));
    }

    public void HideComment()
    {
        if (_showRoutine != null)
        {
            StopCoroutine(_showRoutine);
            _showRoutine = null;
        }
        gameObject.SetActive(false);
    }

    private IEnumerator WaitAndCallback(Action callbackShown)
    {
        yield return new WaitForSeconds(_showDuration);
        _showRoutine = null;
        callbackShown?.Invoke();
    }
}
