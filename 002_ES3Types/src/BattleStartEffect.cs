using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The banner shown as the battle phase starts. It plays for its length, then calls back and goes
/// back to the pool.
/// </summary>
public class BattleStartEffect : MonoBehaviour
{
    [SerializeField] private float _playTime = 1.5f;

    public void Play(Action callback)
    {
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
