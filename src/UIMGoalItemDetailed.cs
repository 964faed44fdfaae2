/*
 * Extends the goal row with condition text, a progress line that may be drawn as icons instead of
 * text, and reward stickers. After the base layout runs, settled states dim the condition text.
 * The progress string is then parsed: '|' parts become OR icons, a comparison character splits it
 * into icon sprite names with an optional "+N" label, and anything else is shown as text. A
 * DOUBT_KEEP goal then replaces this with a '/' split pair of labels and fixed doubt icons. While
 * enabled, the row listens for scroll-panel clip movement and hides the condition text near the
 * clip edges.
 */
using TMPro;
using UnityEngine;

public class UIMGoalItemDetailed : UIMGoalItem
{
    [SerializeField] TMP_Text _label_MGoalDesc;
    [SerializeField] UILabel _label_MGoalCurState;

    // 중복 조건일 경우 아이콘 교체 출력
    [SerializeField] UILabel _label_MGoalCurState2;
    [SerializeField] UISprite[] _uiCampMConStateIcon;

    [SerializeField] UIMGoalSticker[] _uiRewardStickers;

    // 의심 보석일 때 상단 출력 조정
    [SerializeField] UILabel _label_MGoalCurState3L;
    [SerializeField] UILabel _label_MGoalCurState3R;

    public override void InitMGoalItem(MonthlyGoal refMonGoal)
    {
        base.InitMGoalItem(refMonGoal);


        _label_MGoalDesc.text = UITextReplacer.ReplaceToRichText(refMonGoal.L10N_DescCondition);

        // Settled outcomes (succeeded, success soon, fail soon, failed) fade the condition text to
        // 30%.
        if (refMonGoal.CurUImGoalState == UIMgState.SUCCESSED ||
            refMonGoal.CurUImGoalState == UIMgState.SUCCESS_SOON ||
            refMonGoal.CurUImGoalState == UIMgState.FAIL_SOON ||
            refMonGoal.CurUImGoalState == UIMgState.FAILED)
            _label_MGoalDesc.alpha = 0.3f;
        else
            _label_MGoalDesc.alpha = 1f;

        
        // The parser's return value becomes the label text: the separator character for the icon
        // cases, or the raw string otherwise. This must run before the DOUBT_KEEP step, which
        // overwrites this label and the first two icons.
        _label_MGoalCurState.text = ReplaceKeywordInMgCondition(refMonGoal.CheckAction.RefStrForProgressInfo);
        SetMGoalCurStateUIForDoubtKeep(refMonGoal);

        // Stickers up to RewardNum show the goal's state, and the rest get HIDE, which hides them.
        // For example, RewardNum 2 with 3 slots shows slots 0 and 1 and hides slot 2.
        if (_uiRewardStickers.Length != 0)
        {
            UIMgState curState = refMonGoal.CurUImGoalState;
            byte rewardCount = refMonGoal.RewardNum;
            for (int i = 0; i < _uiRewardStickers.Length; ++i)
            {
                if (i < rewardCount)
                    _uiRewardStickers[i].InitSticker(curState);
                else
                    _uiRewardStickers[i].InitSticker(UIMgState.HIDE);
            }
        }
    }

    void OnEnable()
    {
        // The condition text is shown again on enable, and the clip check just below may hide it.
        if(_label_MGoalDesc.gameObject.activeSelf == false)
            _label_MGoalDesc.gameObject.SetActive(true);

        // CheckOutOfMaskAreaOnScroll
        if (refScrollView != null)
        {
            // Running the check right after subscribing makes the first frame match the current
            // scroll. OnDisable removes the same handler.
            refScrollView.GetComponent<UIPanel>().onClipMove += CheckOutOfMaskAreaOnScroll;
            CheckOutOfMaskAreaOnScroll(refScrollView.GetComponent<UIPanel>());
        }
    }

    void OnDisable()
    {
        // CheckOutOfMaskAreaOnScroll
        if (refScrollView != null)
        {
            refScrollView.GetComponent<UIPanel>().onClipMove -= CheckOutOfMaskAreaOnScroll;
        }
    }

    /// <summary>
    /// The row's y minus 100 is compared against the clip offset. With an offset of -200 and a
    /// panel height of 400, a row at y -300 gives -400. That is neither above -200 nor below -600,
    /// so the text stays visible.
    /// </summary>
    void CheckOutOfMaskAreaOnScroll(UIPanel panel)
    {
        Vector2 scrollOffset = panel.clipOffset; // 스크롤 양.
        
        if (scrollOffset.y < (transform.localPosition.y - 100f)) 
        {
            _label_MGoalDesc.gameObject.SetActive(false);
            return;
        }

        if (scrollOffset.y - panel.height > (transform.localPosition.y - 100f) ) // 잘리는 범위임.
        {
            _label_MGoalDesc.gameObject.SetActive(false);
            return;
        }
        
        _label_MGoalDesc.gameObject.SetActive(true);
    }

    private string ReplaceKeywordInMgCondition(string mgCondition)
    {
        // checkScript 비교 조건마다 아이콘 출력 / 문자열 출력 (
        // 1. or 체크용 아이콘 리스트
        if (mgCondition.Contains('|'))
        {
            // Icon i takes part i as its sprite name, so the string must split into at least as
            // many parts as there are icons.
            string[] strsOfOrCaseCond = mgCondition.Split('|');

            for (int i = 0; i < _uiCampMConStateIcon.Length; ++i)
            {
                _uiCampMConStateIcon[i].gameObject.SetActive(true);
                _uiCampMConStateIcon[i].spriteName = strsOfOrCaseCond[i];
            }

            _label_MGoalCurState2.gameObject.SetActive(false);

            return string.Format("{0}", '|');
        }


        // The characters are tried in this order, and the first one found decides the split. Only
        // '|' is checked before them.
        char[] comparisonChars = new char[] { '<', '>', '=' };
        foreach(char compChar in comparisonChars)
        {
            // 2. 비교 연산자 체크용 아이콘 리스트 (1,2개)
            if (mgCondition.Contains(compChar))
            {
                string[] strsOfComparisonComp = mgCondition.Split(compChar);
                string labelOfAdditionalNum = "";

                for (int i = 0; i < _uiCampMConStateIcon.Length; ++i)
                {
                    // <,3 > <3,4 <,2 > <2,... 등의 문자열이 들어옴 가장 왼쪽 아이콘 기준 왼쪽으로 예외처리
                    if (strsOfComparisonComp[i].Contains(','))
                    {
                        string[] strsOfComparisonCondOption = new string[] { "", "" };
                        strsOfComparisonCondOption = strsOfComparisonComp[i].Split(',');

                        labelOfAdditionalNum = "+" + strsOfComparisonCondOption[0];
                        strsOfComparisonComp[i] = strsOfComparisonCondOption[1];

                        float newPosX = i == 0 ? -52f : 52f;
                        if (compChar == '=')
                        {
                            newPosX = 0f;
                        }
                        _label_MGoalCurState2.transform.localPosition = new Vector3(newPosX, _label_MGoalCurState2.transform.localPosition.y, 0f);
                    }

                    _uiCampMConStateIcon[i].gameObject.SetActive(true);
                    _uiCampMConStateIcon[i].spriteName = strsOfComparisonComp[i];
                }
                // The extra label is activated even when no part had a comma, in which case its
                // text is empty.
                _label_MGoalCurState2.gameObject.SetActive(true);
                _label_MGoalCurState2.text = labelOfAdditionalNum;

                return string.Format("{0}", compChar);
            }

        }

        // 3. icon 아닌 경우
        foreach (UISprite icon in _uiCampMConStateIcon)
        {
            icon.gameObject.SetActive(false);
        }
        _label_MGoalCurState2.gameObject.SetActive(false);

        return mgCondition;
    }

    // 의심 보석일 때 상단 출력 조정
    private void SetMGoalCurStateUIForDoubtKeep(MonthlyGoal refMGoal)
    {
        if (refMGoal.ConditionType != MgCondType.DOUBT_KEEP)
        {
            // Other goal types keep the main label at y 4 and hide the two side labels.
            _label_MGoalCurState.transform.localPosition = new Vector3(_label_MGoalCurState.transform.localPosition.x, 4f, 0f);
            _label_MGoalCurState3L.gameObject.SetActive(false);
            _label_MGoalCurState3R.gameObject.SetActive(false);
            return;
        }

        // A DOUBT_KEEP progress string must contain '/' with a left and a right part. It also
        // needs at least two icons, which receive the first two doubt sprite names, with the extra
        // label at x 52.
        _label_MGoalCurState.text = "";
        _label_MGoalCurState.transform.localPosition = new Vector3(_label_MGoalCurState.transform.localPosition.x, 16f, 0f);

        string[] labels = refMGoal.CheckAction.RefStrForProgressInfo.Split('/');

        _label_MGoalCurState3L.text = labels[0];
        _label_MGoalCurState3R.text = labels[1];

        _label_MGoalCurState3L.gameObject.SetActive(true);
        _label_MGoalCurState3R.gameObject.SetActive(true);

        string inoKeepSpriteName = DICommonResourceNames.SpriteName_DoubtIcon[0];
        string noSymbol = DICommonResourceNames.SpriteName_DoubtIcon[1];

        _label_MGoalCurState2.transform.localPosition = new Vector3(52f, _label_MGoalCurState2.transform.localPosition.y, 0f);
        _uiCampMConStateIcon[0].gameObject.SetActive(true);
        _uiCampMConStateIcon[0].spriteName = inoKeepSpriteName;
        _uiCampMConStateIcon[1].gameObject.SetActive(true);
        _uiCampMConStateIcon[1].spriteName = noSymbol;
    }
}
