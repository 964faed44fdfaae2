using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The turn banner shown when a turn starts. It shows for its length, then calls back and goes
/// back to the pool.
/// </summary>
public class TurnInfoMsg : MonoBehaviour
{
    [SerializeField] private UILabel _labelTurn;
    [SerializeField] private float _playTime = 1.0f;

    public void Play(int turnCount, Action callback)
    {
        _labelTurn.text = turnCount.ToString();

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
