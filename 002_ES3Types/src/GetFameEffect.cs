using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The "+fame" pop over a camp's fame icon. Playing again while it shows restarts it with the new
/// value; at the end it calls back and goes back to the pool.
/// </summary>
public class GetFameEffect : MonoBehaviour
{
    [SerializeField] private UILabel _labelValue;
    [SerializeField] private float _playTime = 1.0f;

    private Coroutine _playRoutine;

    public void Play(int varIncrease, Action callback)
    {
        _labelValue.text = TextEffect.AddPlusSign(varIncrease);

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
