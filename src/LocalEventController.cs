/// <summary>
/// Tracks a regular local event that may occur at most once per period. _tickCount holds the week
/// or stage in which it last occurred. In free mode the event is allowed again in any later week;
/// in story mode it is blocked while that stored stage lies within the current theme's last four
/// stages. Firing the event saves the previous tick, so ResetParamForLocalEveltRegular can undo it.
/// Each change notifies onCountChanged with either an empty string or an exhausted label.
/// </summary>
public class LocalEventController : CountEventController
{
    /// <summary>
    /// Holds the tick from before the last occurrence, so a reset can restore it.
    /// </summary>
    private int _refCountForInit;

    public int RefCountForInit { get { return _refCountForInit; } }
    public int CurUseWeekCount { get { return _tickCount; } }

    public void Init(int useWeekCount, int intDiff)
    {
        _countEventType = CountEventType.BATTLE_EVENT;
        _difficulty = (DifficultyType)intDiff;
        _tickCount = useWeekCount;
        _refCountForInit = 0;
        if (onCountChanged != null) onCountChanged(CurValueForInfo);
    }

    public void InitOnQuickLoad(int refCountForInit, int savedUseWeekCount)
    {

        _tickCount = savedUseWeekCount;
        _refCountForInit = refCountForInit;
        // On quick load in story mode, stage 45 from day 2 onward hides the event counter UI and
        // repositions the counters.
        if (!StageView.Instance.IsFreeMode && StageManager.Instance.CurWeekInitData.stageNumber == 45 && StageManager.Instance.DayCount >= 2)
        {
            StageView.Instance.SetEventControllerUIActive(false, _countEventType);
            StageView.Instance.RepositionEventCounterUI();
        }
        if (onCountChanged != null) onCountChanged(CurValueForInfo);

    }

    public override void UpdateUI()
    {
        if (onCountChanged != null) onCountChanged(CurValueForInfo);
    }


    /// <summary>
    /// The tick is updated even when DirectCreateRegularHpn reports no happening created, so the
    /// event counts as used until a reset restores the saved tick.
    /// </summary>
    public bool TryToOccurLocalEventRegular() // 주의! : OnCountChangedEvent
    {
        if (!CanOccurLocalEvent) return false;

        _refCountForInit = _tickCount;
        _tickCount = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurWeek : RecordDataManager.Instance.CurStageNum;
        bool isOccur = HappeningCaseManager.Instance.DirectCreateRegularHpn("hpn_reg_volunteer");
        if (onCountChanged != null) onCountChanged(CurValueForInfo);
        return isOccur;
    }

    public void ResetParamForLocalEveltRegular()
    {
        _tickCount = _refCountForInit;
        if (onCountChanged != null) onCountChanged(CurValueForInfo);
    }

    public bool CanOccurLocalEvent
    {
        get
        {
            bool canEffect;
            if (StageView.Instance.IsFreeMode)
            {
                // Free mode allows the event once per week: after it fires in week 5, the tick is
                // 5, and it is allowed again from week 6.
                canEffect = _tickCount < FM_StageManager.Instance.CurWeek;
            }
            else
            {
                int themeNum = RecordDataManager.Instance.CurThemeNum;
                // The blocked window spans four stages ending at the theme's last stage. For
                // example, if WeekCountPerMonth is 4 and the theme is 2, a stored tick from 5
                // through 8 blocks the event.
                int themeFirstStage = DIConstants.WeekCountPerMonth * themeNum - 3;
                int themeLastStage = DIConstants.WeekCountPerMonth * themeNum;
                if (_tickCount >= themeFirstStage && _tickCount <= themeLastStage) canEffect = false;
                else canEffect = true;
            }
            if (!canEffect) return false;
            return true;
        }
    }

    /// <summary>
    /// An empty string while the event is available, otherwise the localized exhausted label.
    /// </summary>
    public string CurValueForInfo => CanOccurLocalEvent ? "" : Localization.Get("STRSYS_UI_SKILLCARD_EXHAUSTED", true);

    public string DescInfo => Localization.Get(StageView.Instance.IsFreeMode ? "STRSYS_UI_REGULAR_LOCALEVENT_FM" : "STRSYS_UI_REGULAR_LOCALEVENT_STORY", true);
}
