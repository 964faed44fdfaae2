using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The stage-clear message with the week number. It shows for its length, then calls back and
/// goes back to the pool.
/// </summary>
public class StageSuccessMsg : MonoBehaviour
{
    [SerializeField] private UILabel _labelStageNum;
    [SerializeField] private float _playTime = 2.0f;

    public void Play(int stageNum, Action callback)
    {
        _labelStageNum.text = stageNum.ToString();

        gameObject.SetActive(true);
        StartCoroutine(PlayRoutine(callback));
    }

    private IEnumerator PlayRoutine(Action callback)
    {
        yield return new WaitForSeconds(_playTime);

        callback?.Invoke();
        UILoader.Despawn(transform);
    }
}
