using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The screen cover played while the stage is reloaded to another day. It covers the screen,
/// calls callbackStart (the reload), then uncovers, calls callbackFinish and goes back to the
/// pool.
/// </summary>
public class StageQuickLoad : MonoBehaviour
{
    [SerializeField] private UILabel _labelComment;
    [SerializeField] private UISprite _imgDirection;
    [SerializeField] private float _coverTime = 0.8f;
    [SerializeField] private float _uncoverTime = 0.8f;

    public void Play(bool toPast, string comment, Action callbackStart, Action callbackFinish)
    {
        _labelComment.text = comment;
        // The arrow points left when time goes back and right when it goes forward.
        _imgDirection.transform.localScale = new Vector3(toPast ? -1f : 1f, 1f, 1f);

        gameObject.SetActive(true);
        StartCoroutine(PlayRoutine(callbackStart, callbackFinish));
    }

    private IEnumerator PlayRoutine(Action callbackStart, Action callbackFinish)
    {
        yield return new WaitForSeconds(_coverTime);

        callbackStart?.Invoke();

        // The reload gets one frame to settle before the cover lifts.
        yield return null;
        yield return new WaitForSeconds(_uncoverTime);

        callbackFinish?.Invoke();
        UILoader.Despawn(transform);
    }
}
