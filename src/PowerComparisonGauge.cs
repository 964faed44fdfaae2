/*
 * Drives an NGUI slider comparing two sides' power through LeanTween. InitGuage sets a baseline;
 * ChangeGuageBySkill(float) tweens the bar to a skill value and grows a box over the gap, which
 * ChangeGuageBySkill(true) tweens back and ChangeGuageBeforeBattle settles at once.
 * ChangeGuageInBattle shakes the bar and shows the thumb effect, which ChangeGuageAfterBattle
 * hides after tweening the bar to the winner's end.
 */
using UnityEngine;

public class PowerComparisonGauge : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the single tweens; the in-battle shake computes its own step lengths.
    /// </summary>
    private float _tweenTime = .25f;
    /// <summary>
    /// Baseline from InitGuage, zeroed on each enable.
    /// </summary>
    private float _guageValueOrigin;
    private UISlider _guageBar;

    public GameObject _thumb;             //슬라이더 thumb 이미지가 아닌 올려놓은 별도의 이미지입니다
    public GameObject _thumb_normal;      //스테이지 시작 전에 보여지는 두근두근 둥근 thumb 이미지입니다
    public GameObject _thumb_varBox;      //전투 시작 후 (변수)상자가 등장하며 스킬 사용지점까지 채워집니다
    public GameObject _thumb_VFX;             //전투 중 두근두근 둥근 thumb 이펙트입니다

    private void OnEnable()
    {
        _guageValueOrigin = 0f;
        _guageBar = gameObject.GetComponent<UISlider>();

        _thumb_normal.SetActive(true);
        // Sized to the full foreground width so its x scale reads as a fraction of the bar; it
        // starts collapsed at scale 0 and hidden.
        _thumb_varBox.GetComponent<UI2DSprite>().width = _guageBar.foregroundWidget.width;
        _thumb_varBox.transform.localScale = new Vector3(0, 1, 1);
        _thumb_varBox.SetActive(false);
        _thumb_VFX.SetActive(false);
    }

    public void InitGuage(float guageValue)
    {
        _guageValueOrigin = guageValue;
        _guageBar.value = guageValue;
    }

    //스킬 사용지점에서 전투로 가기전에 세팅
    public void ChangeGuageBySkill(bool doReset)
    {
        if (doReset == false) { return; }

        float curVlaue = _guageBar.value;
        float targetValue = _guageValueOrigin;

        LeanTween.value(gameObject, curVlaue, targetValue, _tweenTime)
        .setOnUpdate((float val) =>
        {
            _guageBar.value = val;
        });

        _thumb_varBox.transform.LeanScaleX(0f, _tweenTime)
        .setOnComplete(() =>
        {
            _thumb_varBox.SetActive(false);
        });
    }

    //스킬사용을 선택하면서 초기 값에 세팅
    public void ChangeGuageBySkill(float value)
    {
        float curVlaue = _guageBar.value;
        float targetValue = value;

        // Gap between baseline and skill value, used directly as the box's x scale: baseline 0.6
        // and value 0.4 give 0.2, a fifth of the bar.
        float pxlToPercent = _guageValueOrigin - targetValue;

        LeanTween.value(gameObject, curVlaue, targetValue, _tweenTime)
            .setOnUpdate((float val) =>
            {
                _guageBar.value = val;
            });

        _thumb_varBox.SetActive(true);
        _thumb_varBox.transform.LeanScaleX(pxlToPercent, _tweenTime);
    }

    //스킬사용 / 전투로 넘어가기 전 
    public void ChangeGuageBeforeBattle(float value)
    {
        _guageBar.value = value;
        _thumb_varBox.SetActive(false);
    }

    public void ChangeGuageInBattle(float time)
    {
        float cur = _guageBar.value;

        float[] freq = { 2f, 2f, 3f, 8f };
        float[] range = { 0.1f, 0.1f, 0.08f, 0.05f };
        float val = cur;
        float toVal = 0f;
        float rand = 0;
        bool toggle = true;

        LTSeq seq = LeanTween.sequence();
        _thumb_VFX.SetActive(true);

        for (int i = 0; i < freq.Length; i++)
        {
            // Each phase takes a quarter of time, as freq[i] oscillations of two steps. With time
            // 4, phase 0 steps last 4/(2*4*2) = 0.25 s and phase 3 steps 4/(8*4*2) = 0.0625 s, so
            // the 15 oscillations speed up.
            float dellayTIme = time / (freq[i] * freq.Length * 2);
            for (int j = 0; j < freq[i]; j++)
            {
                float rndRange = (range[i] / 5);
                // Amplitude varies by up to a fifth either way: range 0.1 gives 0.08 to 0.12.
                rand = UnityEngine.Random.Range(range[i] - rndRange, range[i] + rndRange);

                //가감
                val = cur;
                // The toggle carries across phases, so moves alternate up and down, clamped to
                // 0..1, each returning to the start value.
                if (toggle)
                {
                    toVal = Mathf.Min(val + rand, 1);
                    toggle = false;
                }
                else
                {
                    toVal = Mathf.Max(val - rand, 0);
                    toggle = true;
                }

                //val --> toVal
                seq.append(LeanTween.value(gameObject, val, toVal, dellayTIme)
                .setOnUpdate((float val) =>
                {
                    _guageBar.value = val;
                }));

                //toVal --> val
                seq.append(LeanTween.value(gameObject, toVal, cur, dellayTIme)
                .setOnUpdate((float val) =>
                {
                    _guageBar.value = val;
                }));
            }
        }
    }

    public void ChangeGuageAfterBattle(CampType winnerCamp)
    {
        float cur = _guageBar.value;
        float tar = 0.5f;

        // MOUNTAIN pushes the bar to 0, SEASIDE to 1, and any other camp leaves it centered at
        // 0.5.
        if (winnerCamp == CampType.MOUNTAIN) { tar = 0; }
        if (winnerCamp == CampType.SEASIDE) { tar = 1; }

        LeanTween.value(gameObject, cur, tar, _tweenTime)
            .setEase(LeanTweenType.easeOutExpo)
            .setOnUpdate((float val) =>
            {
                _guageBar.value = val;
            })
            .setOnComplete(() =>
            {
                _thumb_VFX.SetActive(false);
            });
    }
}
