using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The day banner shown when a new day starts. It shows for its length, then calls back and goes
/// back to the pool.
/// </summary>
public class DayInfoMsg : MonoBehaviour
{
    [SerializeField] private UILabel _labelDay;
    [SerializeField] private float _playTime = 1.2f;

    public void Play(int dayCount, Action callback)
    {
        _labelDay.text = dayCount.ToString();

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
