/*
 * Shows a camp's fame gauge, its tooltip text and the reward token icon. The fill is current fame
 * divided by the per-token cost for the current tier. SetFameValue can also play the gain and
 * token effects, while RefreshFameValue only updates the gauge and tooltip. A single fame-gain
 * effect is reused while it lives and dropped by its own completion callback.
 */
using UnityEngine;

public class UICampStatusFame : MonoBehaviour
{
    [SerializeField] private UISprite _fameIcon;
    [SerializeField] private UISprite _rewardToken;
    [SerializeField] private UISprite gaugeFame;
    [SerializeField] private UISprite _effectRefreshGauge;

    private int _prevValue = 0;
    private int _refFameIncomeValue = 0;
    private GetFameEffect _fameEffect;

    public void SetFameValue(
        CampType camp, FameInfo refFameInfos, bool animateUI, bool isByGetToken, int variable)
    {
        int valueOfCur = refFameInfos.CurFameValue;
        // The tier is used as an index into the cost table. For example, 30 fame against a cost of
        // 120 fills the gauge to 0.25.
        int valueOfMax = DIConstants.FameCostPerToken[(int)refFameInfos.CurFameTier];
        string textFameValue = Localization.Get("STRSYS_UI_TERM_FAME");

        GetComponent<UIShowToolip>().tooltipDesc = $"{textFameValue} {valueOfCur}/{valueOfMax}";
        if (StageView.Instance.IsFreeMode)
        {
            // Free mode always uses one token sprite; otherwise the sprite is chosen by camp.
            _rewardToken.spriteName = "h_token_fm";
        }
        else
        {
            _rewardToken.spriteName = DICommonResourceNames.GetSpriteName_TokenIcon((int)camp);
        }
        
        gaugeFame.fillAmount = (float)valueOfCur / (float)valueOfMax;

        // Effects play only when animateUI is set; a variable of zero skips the gain effect, and
        // the token effect needs isByGetToken.
        if (animateUI)
        {
            if (variable != 0)
            {
                PlayFameEffect(variable);
            }

            if (isByGetToken)
            {
                PlayGetTokenEffect();
            }
        }

        this._prevValue = valueOfCur;
    }

    public void RefreshFameValue(FameInfo refFameInfos)
    {
        int valueOfCur = refFameInfos.CurFameValue;
        int valueOfMax = DIConstants.FameCostPerToken[(int)refFameInfos.CurFameTier];
        string textFameValue = Localization.Get("STRSYS_UI_TERM_FAME");

        GetComponent<UIShowToolip>().tooltipDesc = $"{textFameValue} {valueOfCur}/{valueOfMax}";
        gaugeFame.fillAmount = (float)valueOfCur / (float)valueOfMax;
        this._prevValue = valueOfCur;
    }

    /// <summary>
    /// Zero resets the stored value, so the next non-zero value pops the icon. A new non-zero value
    /// pops it once, and repeating the same value does nothing.
    /// </summary>
    public void SetFameIncomeValue(int fameIncomeValue, int maxValueOnTier)
    {
        if (fameIncomeValue == 0)
        {
            this._refFameIncomeValue = 0;
            return;
        }

        if (this._refFameIncomeValue != fameIncomeValue)
        {
            this._refFameIncomeValue = fameIncomeValue;
            PlayScaleAnim(_fameIcon.gameObject);
        }
    }

    private void PlayFameEffect(int varIncrease)
    {
        if (varIncrease != 0)
        {
            // With no live effect, a new one is spawned on the popup layer at this widget's
            // position. Otherwise the existing one is toggled off and on to restart it.
            if (_fameEffect == null)
            {
                Transform effectObj = UILoader.SpawnByPath("Prefabs/Effects/VfxGetFame");
                effectObj.transform.SetParent(PopupLayer.Instance.transform);
                effectObj.transform.localScale = Vector3.one;
                effectObj.transform.position = this.transform.position;
                this._fameEffect = effectObj.GetComponent<GetFameEffect>();
            }
            else
            {
                _fameEffect.gameObject.SetActive(false);
                _fameEffect.gameObject.SetActive(true);
                _fameEffect.transform.localScale = Vector3.one;
                _fameEffect.transform.position = this.transform.position;    
            }
            
            
            // The callback clears the field when the effect finishes, so the next gain spawns a
            // fresh effect.
            this._fameEffect.Play(varIncrease, () => { this._fameEffect = null; });
            PlayScaleAnim(this._fameIcon.gameObject);
        }
    }

    private void PlayGetTokenEffect()
    {
        PlayScaleAnim(this._rewardToken.gameObject);

        // If the gauge flash has a UITweener, it hides itself when the tween finishes.
        var tweenCom = _effectRefreshGauge.GetComponent<UITweener>();
        if (tweenCom != null)
        {
            tweenCom.SetOnFinished(() => { _effectRefreshGauge.gameObject.SetActive(false);});
        }

        _effectRefreshGauge.gameObject.SetActive(true);
    }

    /// <summary>
    /// Grows the object to 1.3 times size over 0.15 s, then reuses the same tweener to shrink it
    /// from its current scale back to 1.
    /// </summary>
    private void PlayScaleAnim(GameObject obj)
    {
        float scaleTime = 0.15f;
        float targetScale = 1.3f;
        
        var twS = TweenScale.Begin(obj, scaleTime, Vector3.one * targetScale);
        twS.SetOnFinished(() =>
        {
            twS.from = obj.transform.localScale;
            twS.to = Vector3.one;
            twS.ResetToBeginning();
            twS.PlayForward();
        });
    }
}
