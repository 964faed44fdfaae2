using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The base of the effects and banners that show for their length, then call back and go back to
/// the pool. Playing again while one shows restarts it.
/// </summary>
public abstract class BannerEffect : MonoBehaviour
{
    [SerializeField] protected float _playTime = 1f;

    private Coroutine _playRoutine;

    protected void Show(Action callback)
    {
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
