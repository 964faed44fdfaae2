using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The emotion balloon over a character (for example displeased or freaking out), tinted by the
/// character's camp. It ends by itself after its length, or early through OnFinished when the
/// character's HUD goes away; either way it calls back once and goes back to the pool.
/// </summary>
public class CharacterExpression : MonoBehaviour
{
    [SerializeField] private UISprite _imgExpression;
    [SerializeField] private UISprite _imgBalloon;
    [SerializeField] private float _playTime = 1.5f;

    private Action _callback;
    private Coroutine _playRoutine;
    private bool _isPlaying;

    public void Play(CharExpressionType expType, CampType camp, Action callback)
    {
        _callback = callback;
        _isPlaying = true;

        _imgExpression.spriteName = string.Format("expression_{0}", expType.ToString().ToLower());
        _imgBalloon.color = camp == CampType.MOUNTAIN ? UIColor.CampMountainLight
            : (camp == CampType.SEASIDE ? UIColor.CampSeasideLight : UIColor.White);

        gameObject.SetActive(true);
        if (_playRoutine != null)
            StopCoroutine(_playRoutine);
        _playRoutine = StartCoroutine(PlayRoutine());
    }

    private IEnumerator PlayRoutine()
    {
        yield return new WaitForSeconds(_playTime);

        _playRoutine = null;
        OnFinished();
    }

    public void OnFinished()
    {
        if (!_isPlaying)
            return;
        _isPlaying = false;

        if (_playRoutine != null)
        {
            StopCoroutine(_playRoutine);
            _playRoutine = null;
        }

        Action callback = _callback;
        _callback = null;
        callback?.Invoke();

        UILoader.Despawn(transform);
    }
}
