using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The text that pops over a character's HUD when a skill takes effect on it. Playing again while
/// it shows replaces the text and restarts it; at the end it calls back and goes back to the pool.
/// </summary>
public class GetSkillEffect : MonoBehaviour
{
    [SerializeField] private UILabel _labelText;
    [SerializeField] private float _playTime = 1.2f;

    private Coroutine _playRoutine;

    public void Play(string text, Action callback)
    {
        _labelText.text = text;

        gameObject.SetActive(true);
        if (_playRoutine != null)
            StopCoroutine(_playRoutine);
        _playRoutine = StartCoroutine(PlayRoutine(callback));
    }

    private IEnumerator PlayRoutine(Action callback)
    {
        yield return new WaitForSeconds(_playTime);

        _playRoutine = null;
        callback?.Invoke();
        UILoader.Despawn(transform);
    }
}
