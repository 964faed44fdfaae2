using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A banner with a number (day, turn, stage) that shows for its length, then calls back and goes
/// back to the pool.
/// </summary>
public abstract class NumberBannerMsg : MonoBehaviour
{
    [SerializeField] private UILabel _labelNumber;
    [SerializeField] protected float _playTime = 1f;

    public void Play(int number, Action callback)
    {
        _labelNumber.text = number.ToString();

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
