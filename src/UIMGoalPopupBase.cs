/*
 * Sets up the monthly goal popup. It initializes the goal group, fills the month and week labels,
 * and passes the income slider the current gold plus the month's minimum and maximum income goals.
 * Each value is read from the free-mode stage manager or from record data, chosen by IsFreeMode.
 * That property uses the same view rule as the goal and sticker lists, so all of them read the
 * same source.
 */
using UnityEngine;

public class UIMGoalPopupBase : MonoBehaviour
{
    [SerializeField] UIMGoalGroup _uIMGoalGroup;
    [SerializeField] UIMonthIncomeSlider _incomeSlider;

    [SerializeField] UILabel _label_CurMonth;
    [SerializeField] UILabel _label_CurWeek;

    public void Init()
    {
        _uIMGoalGroup.Init();

        // 지금 December고 Today는 Manager.Instance의 curWeek 혹은 Manager.Instance.RecordData의 curThemeInfo.ProgressInfo[0]    
        int innCurGold;
        int monthlyGoalMin;
        int monthlyGoalMax;

        if (IsFreeMode)
        {
            innCurGold = InnManagerOnStage.Instance.FM_curGoldSum;
            monthlyGoalMin = FM_StageManager.Instance.CurFmThemeInfo.MonthlyIncomeGoals.Item1;
            monthlyGoalMax = FM_StageManager.Instance.CurFmThemeInfo.MonthlyIncomeGoals.Item2;
            
            _label_CurMonth.text = FM_StageManager.Instance.CurFmThemeInfo.L10N_MonthName;
            // The localized week format receives the current week number as its {0} argument.
            _label_CurWeek.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), FM_StageManager.Instance.CurWeek);
        }
        else
        {
            // Outside free mode, StageView shows the inn's live gold, while other views show the
            // saved record gold.
            innCurGold = ViewLoader.Instance.CurrentViewType == ViewType.StageView ? InnManagerOnStage.Instance.CurGold : RecordDataManager.Instance.RecordData.gold;
            monthlyGoalMin = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item1;
            monthlyGoalMax = RecordDataManager.Instance.RecordData.curThemeInfo.MonthlyIncomeGoals.Item2;

            _label_CurMonth.text = RecordDataManager.Instance.CurThemeInfo.L10N_MonthName;
            _label_CurWeek.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_WEEKCOUNT"), RecordDataManager.Instance.CurWeekNum);
        }

        // The tuple's Item1 is passed as the minimum goal and Item2 as the maximum.
        _incomeSlider.SetSliderInfo(innCurGold, monthlyGoalMin, monthlyGoalMax);
    }

    private bool IsFreeMode 
    { 
        get 
        {
            ViewType curType = ViewLoader.Instance.CurrentViewType;
            switch (curType)
            {
                case ViewType.StageView:
                    return StageView.Instance.IsFreeMode;
                case ViewType.FM_ResultView:
                    return true;
                default:
                    return false;
            }
        }
    }
}
