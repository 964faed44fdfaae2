/*
 * Counts battles per camp, mountain and seaside, and fires a rumor event on every third battle. At
 * that point the per-camp counts are saved as the previous counts and all counters reset. Then one
 * happening per camp is registered for the next turn, chosen by how many battles that camp had.
 * Listeners get the counts as a mountain-first string after every change, and Init or
 * InitOnQuickLoad must run first so the tick count matches the camp counts.
 */
using UnityEngine;

public class RumorEventController : CountEventController
{
    public override int MAX_NUMBER { get { return 3; } }

    //Rumor 
    private int _btCount_Sea = 0;
    private int _btCount_Mou = 0;
    private int _prevBtCount_Sea = 0;
    private int _prevBtCount_Mou = 0;

    public int BtCount_SEA { get { return _btCount_Sea; } }
    public int BtCount_MOU { get { return _btCount_Mou; } }
    public int PrevBtCount_SEA { get { return _prevBtCount_Sea; } }
    public int PrevBtCount_MOU { get { return _prevBtCount_Mou; } }

    /// <summary>
    /// Mountain comes first, then the separator, then seaside; for example two mountain battles and
    /// one seaside battle produce 2, the separator, then 1.
    /// </summary>
    public string BtCounts
    {
        get
        {
            return $"{_btCount_Mou}{DIConstants.SeparatorChar}{_btCount_Sea}";
        }
    }

    public string PrevBtCounts
    {
        get
        {
            return $"{_prevBtCount_Mou}{DIConstants.SeparatorChar}{_prevBtCount_Sea}";
        }
    }

    public void Init(int btCountMou, int btCountSea, int intDiff)
    {
        _difficulty = (DifficultyType)intDiff;
        _btCount_Mou = btCountMou;
        _btCount_Sea = btCountSea;
        // The tick count is always rebuilt as the sum of both camp counts, so loaded data stays
        // consistent with the trigger check.
        _tickCount = btCountMou + btCountSea;
        onCountChanged?.Invoke(BtCounts);
    }
    public void InitOnQuickLoad(int btCountMou, int btCountSea)
    {
        _btCount_Mou = btCountMou;
        _btCount_Sea = btCountSea;
        _tickCount = btCountMou + btCountSea;

        // In story mode, quick loading on day 2 or later of stage 2 shows the counter UI, and on
        // day 2 or later of stage 45 it hides it; other stages keep the UI as it is.
        if (!StageView.Instance.IsFreeMode)
        {
            int stageNum = StageManager.Instance.CurWeekInitData.stageNumber;
            int stageDay = StageManager.Instance.DayCount;
            if (stageNum == 2 && stageDay >= 2)
            {
                StageView.Instance.SetEventControllerUIActive(true, _countEventType);
                StageView.Instance.RepositionEventCounterUI();
            }
            else if (stageNum == 45 && stageDay >= 2)
            {
                StageView.Instance.SetEventControllerUIActive(false, _countEventType);
                StageView.Instance.RepositionEventCounterUI();
            }
        }

        onCountChanged?.Invoke(BtCounts);
    }

    public void CountBattleAndCheckForOccurDoubtRumorPenalty(CampType camp)
    {
        // In story mode, battles on the last turn are not counted, so no rumor can be set for a
        // turn that will not come.
        if (!StageView.Instance.IsFreeMode && StageManager.Instance.IsLastTurn)
        {
            Debug.Log("Pass Count Battle At Last Turn On Storymode");
            return;
        }

        if (camp == CampType.SEASIDE)
            _btCount_Sea += 1;
        else if (camp == CampType.MOUNTAIN)
            _btCount_Mou += 1;
        else
            return;             //not avaiable camp type.

        _tickCount += 1;

        // For example, mountain, seaside, mountain brings the tick count to 3, which saves M2 and
        // S1 as the previous counts, zeroes everything, and registers the rumor happenings for
        // those two counts.
        if (_tickCount >= MAX_NUMBER)       //Doubt Rumor Event발생시 
        {
            onCountReachedToMax?.Invoke();

            _prevBtCount_Mou = _btCount_Mou;
            _prevBtCount_Sea = _btCount_Sea;

            // The locals keep the counts before the reset so the registration below still sees
            // them.
            int prevbtMou = _btCount_Mou;
            int prevbtSea = _btCount_Sea;

            _tickCount = 0;
            _btCount_Sea = 0;
            _btCount_Mou = 0;
            RegisterRumorRegularOnNextTurn(prevbtMou, prevbtSea);
        }

        // Listeners get the counts after any reset, so right after a trigger they see zeros.
        onCountChanged?.Invoke(BtCounts);
    }

    public void ResetTickCountAndUpdateUI()
    {
    }
    public override void UpdateUI()
    {
        onCountChanged?.Invoke(BtCounts);
    }

    public void ResetAll()
    {
        // Dropping every subscriber stops callbacks to listeners from a finished stage.
        onCountChanged = null;
        onCountReachedToMax = null;
    }

    void RegisterRumorRegularOnNextTurn(int btMou, int btSea)       //소문 정규 생성시에는 table의 자동 감산을 이용해서 해제한다 
    {
        // Happenings go to the turn after the current one, and free mode reads its turn count from
        // its own stage manager.
        int thisTurn = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
        // Rows pick a variant and columns are battle counts from 0 to 3, so a camp's count is used
        // directly as the column.
        var rumorSeaCaseIdNames = new string[2, 4] { { "", "hpn_rumorS_01W", "hpn_rumorS_02W", "hpn_rumorS_03W" }
                                                    , { "", "hpn_rumorS_01S", "hpn_rumorS_02S", "hpn_rumorS_03S" } };
        var rumorMouCaseIdNames = new string[2, 4] { { "", "hpn_rumorM_01W", "hpn_rumorM_02W", "hpn_rumorM_03W" }
                                                    , { "", "hpn_rumorM_01S", "hpn_rumorM_02S", "hpn_rumorM_03S" } };

        int frIdx;
        if (StageView.Instance.IsFreeMode)
            frIdx = 1;
        else
            frIdx = (RecordDataManager.Instance.CurThemeNum < 2 ? 0 : 1);

        if (btSea > 3 || btMou > 3)
        {
            Debug.Log(string.Format("###[CountEvent] (BattleCount) Rumor Error? / (Cur) M{0:D2}-S{1:D2}", btMou, btSea));
            // A count above 3 would go past the last column, so it is reduced modulo 3; for
            // example 4 becomes 1.
            btSea = btSea % 3;
            btMou = btMou % 3;
        }
        HappeningCaseManager.Instance.RegisterRegularHpnToDrawnTable(rumorSeaCaseIdNames[frIdx, btSea], thisTurn + 1);
        HappeningCaseManager.Instance.RegisterRegularHpnToDrawnTable(rumorMouCaseIdNames[frIdx, btMou], thisTurn + 1);
    }
}
