using System.Collections;
using UnityEngine;

/// <summary>
/// The coin (or fame) burst over a guest who pays. Play shows it in the world after a delay,
/// PlayOnUI shows it on the UI layer at once; either way it goes back to the pool when done.
/// </summary>
public class GoldAcquireEffect : MonoBehaviour
{
    // Play's effect type: 0 is gold, 1 is fame.
    private const int EffectTypeGold = 0;

    [SerializeField] private GameObject _objGold;
    [SerializeField] private GameObject _objFameMou;
    [SerializeField] private GameObject _objFameSea;
    [SerializeField] private GameObject _objGoldOnUI;
    [SerializeField] private float _playTime = 1.0f;

    private Coroutine _playRoutine;

    /// <summary>
    /// Fame picks the camp's own burst; a camp other than mountain shows the seaside one.
    /// </summary>
    public void Play(int effectType, CampType camp, float delay)
    {
        HideAll();
        GameObject target;
        if (effectType == EffectTypeGold)
            target = _objGold;
        else
            target = camp == CampType.MOUNTAIN ? _objFameMou : _objFameSea;

        StartPlay(target, delay);
    }

    public void PlayOnUI()
    {
        HideAll();
        StartPlay(_objGoldOnUI, 0f);
    }

    private void StartPlay(GameObject target, float delay)
    {
        gameObject.SetActive(true);
        if (_playRoutine != null)
            StopCoroutine(_playRoutine);
        _playRoutine = StartCoroutine(PlayRoutine(target, delay));
    }

    private IEnumerator PlayRoutine(GameObject target, float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        target.SetActive(true);
        yield return new WaitForSeconds(_playTime);

        target.SetActive(false);
        _playRoutine = null;
        UILoader.Despawn(transform);
    }

    private void HideAll()
    {
        _objGold.SetActive(false);
        _objFameMou.SetActive(false);
        _objFameSea.SetActive(false);
        _objGoldOnUI.SetActive(false);
    }
}
