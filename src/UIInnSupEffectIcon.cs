/*
 * Displays one support effect as an icon with a remaining-turn counter and an optional short
 * label. SetEffectState stores the effect, sets alpha from its state, and hides the icon when the
 * effect has no image. The stored effect then feeds the label, the tooltip and the turn counter.
 * Enabling plays a grow-and-settle scale animation that keeps the shared icon list repositioned
 * and subscribes to localization changes, which are unsubscribed on disable.
 */
using UnityEngine;

public class UIInnSupEffectIcon : MonoBehaviour
{
    private bool _isActive;
    private Vector3 _destPos;
    [SerializeField] private UISprite _iconImg;
    [SerializeField] private UIRemainedTurnBase _remainTurn;
    [SerializeField] private UILabel _txtDesc;
    [SerializeField] private UISprite _imgDesc;

    private SupportEffect _refSupEffect;

    public SupportEffect RefSupEffect
    {
        get
        {
            return _refSupEffect;
        }
    }

    /// <summary>
    /// Last applied state. The scale tween plays only when the state changes into ACTIVED, and
    /// hiding resets it to NORMAL so the next activation plays it again.
    /// </summary>
    private SupFxState _curState;

    void OnEnable()
    {
        StartCoroutine(PlayNewSupEffect());
        Localization.onLocalize += RefreshLabelDesc;
    }
    void OnDisable()
    {
        Localization.onLocalize -= RefreshLabelDesc;
    }

    /// <summary>
    /// Grows from zero to 1.35 in 0.1 s, holds for 1.5 s, then settles to 1 in 0.2 s. Every tween
    /// update repositions the icon list so neighbouring icons move with the changing size.
    /// </summary>
    private System.Collections.IEnumerator PlayNewSupEffect()
    {
        (transform.localScale) = Vector3.zero;
        LeanTween
            .scale(gameObject, Vector3.one * 1.35f, 0.1f)
            .setOnUpdate((float val) => { StageView.Instance.UIInnSupEffectIconList.RepositionCards(); });
        yield return new WaitForSeconds(1.5f);
        LeanTween
            .scale(gameObject, Vector3.one, 0.2f)
            .setOnUpdate((float val) => { StageView.Instance.UIInnSupEffectIconList.RepositionCards(); });
    }

    public void SetEffectState(SupportEffect supEffect)
    {
        _refSupEffect = supEffect;
        string imageName = supEffect.ImgIcon;
        SupFxState state = supEffect.State;

        transform.name = (supEffect.SupType == SupportType.I_ANISECB) ? "(0)" + supEffect.UName : supEffect.UName;

        //입국심사팝업 등에서 아이콘 표기와 상태 정보가 유실되는 현상 차단
        if (!string.IsNullOrEmpty(imageName))
        {
            gameObject.SetActive(true);

            // States other than the three below keep alpha 0, so the icon is active but invisible.
            float alpha = 0f;
            if (state == SupFxState.RESERVED)
            {
                alpha = 0.7f;
            }
            else if (state == SupFxState.PRE_ACTIVE)
            {
                alpha = 1f;
            }
            else if (state == SupFxState.ACTIVED)
            {
                alpha = 1f;
                if (_curState != SupFxState.ACTIVED)
                {
                    TweenScale twScale = GetComponent<TweenScale>();
                    if (twScale != null)
                    {
                        twScale.ResetToBeginning();
                        twScale.PlayForward();
                    }
                }
            }

            _iconImg.alpha = alpha;
            _iconImg.spriteName = imageName;

            // The counter receives the value from GetRemainTurnText, which uses -1 when no turn
            // count applies.
            _remainTurn.SetTurn(GetRemainTurnText());
            RefreshLabelDesc();

            _curState = state;
        }
        else
        {
            gameObject.SetActive(false);
            _curState = SupFxState.NORMAL;
        }
    }

    private void OnHover(bool isHover)
    {
        if (isHover)
        {
            if (_refSupEffect != null)
            {
                CommonToolTip.Instance.Show(Localization.Get(_refSupEffect.StrName), _refSupEffect.L10N_Desc, gameObject.transform.position);
            }
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }

    //언어 변경시 아이콘 하단 텍스트가 사라지고 툴팁이 리퀘스트키를 표시하는 오류 대응
    public void RefreshLabelDesc()
    {
        // Relies on _refSupEffect set by SetEffectState, and also runs on every language change.
        // The tooltip text is the localized name alone, or the name plus a newline and the
        // description.
        _txtDesc.text = GetLableDesc;
        _txtDesc.gameObject.SetActive((_txtDesc.text != ""));
        //하술 내용은 StageView.Instance.UIInnSupEffectIconList.RepositionCards(); 내 GetComp 처리로 해서 초기화 시점에 없다면 미처리되도록 코드 구성함.
        UIShowToolip tooltip = _iconImg.GetComponent<UIShowToolip>();
        if (tooltip != null)
        {
            string descStr = (string.IsNullOrEmpty(_refSupEffect.L10N_Desc))
                ? Localization.Get(_refSupEffect.StrName)
                : Localization.Get(_refSupEffect.StrName) + "\n" + _refSupEffect.L10N_Desc;
            tooltip.tooltipDesc = UITextReplacer.ReplaceToRichText(descStr, false);
        }
    }
    private int GetRemainTurnText()
    {
        // Returns the effect's remaining turns, or -1 when they reach or exceed
        // CommonMethods.RemainedTurnOnWeek outside free mode. A remaining value that is already -1
        // also stays -1.
        int turn = -1;
        int remainTurn = _refSupEffect.RemainedTurn;

        if (CommonMethods.RemainedTurnOnWeek <= remainTurn && !StageView.Instance.IsFreeMode)
        {
            remainTurn = -1;
        }
        if (remainTurn != -1)
        {
            turn = remainTurn;
        }

        return turn;
    }

    private string GetLableDesc
    {
        get
        {
            // Reading this property hides _imgDesc first, and only the I_ANISECB case turns it
            // back on, so the image follows the current type.
            _imgDesc.gameObject.SetActive(false);
            switch (_refSupEffect.SupType)
            {
                case SupportType.I_UNSTABLEPORTAL:
                    if (StageView.Instance.IsFreeMode)
                    {
                        return "";
                    }
                    // On stage 11 outside free mode, the label is "??" until any one of the three
                    // named events has occurred; after that it is empty.
                    if (RecordDataManager.Instance.CurStageNum == 11 &&
                        !StageManager.Instance.IsOccuredEvent("w11_stage_04-1A0") &&
                        !StageManager.Instance.IsOccuredEvent("w11_stage_04-1B0") &&
                        !StageManager.Instance.IsOccuredEvent("w11_stage_04-1C0"))
                    {
                        return "??";
                    }
                    return "";
                case SupportType.I_ANISECB:
                    int stock = InnManagerOnStage.Instance.AniseEventCon.AeCount_CbStock;
                    _imgDesc.gameObject.SetActive(true);
                    return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_REMAINCOUNT_EA"), stock);
                default:
                    return "";
            }
        }
    }

}
