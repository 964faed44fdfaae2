/*
 * Succeeds when the stock count in AniseEventCon reaches zero, and fails at judgment otherwise.
 * Init records the count before the turn's first decrease. A check sets _has1stSold once the live
 * count drops below that recorded number. The progress text then switches from the recorded count
 * to the controller's live stock count. Both values are saved as "count,flag" and restored on
 * quick load, after which the controller rebuilds its count info for the UI.
 */
using System;

public class QCondition_SoldoutCB : QuestCondition
{
    public override string ParamForCheck { get { return string.Format("{0},{1}", _firstCBNum, _has1stSold); } }
    /// <summary>
    /// Before the first sale the recorded starting count is shown; after it, the controller's stock
    /// count is shown.
    /// </summary>
    public override string RefProgressInfo { get { return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_REMAINCOUNT_EA", true), _has1stSold ? InnManagerOnStage.Instance.AniseEventCon.AeStockCountForQuestUI : _firstCBNum); } }

    private int _firstCBNum;
    private bool _has1stSold;


    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);

        _has1stSold = false;
        _firstCBNum = InnManagerOnStage.Instance.AniseEventCon.AeCountBefore1stDecreaseOnThisTurn;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);

        // Saved and parsed with a literal comma, matching the format written by ParamForCheck.
        string[] checkInSvInfo = saveInfo.paramForCheck.Split(',');
        Int32.TryParse(checkInSvInfo[0], out _firstCBNum);
        Boolean.TryParse(checkInSvInfo[1], out _has1stSold);


        // The controller's display counts are refreshed so the progress text matches the restored
        // flag.
        InnManagerOnStage.Instance.AniseEventCon.SetCountInfosBeforeActiveAniseEffectForShowCountUI();
        // DB쪽 이벤트 처리가 재개된 후 발생하므로, 이벤트 기초세팅은 건드리지 않아도 된다.
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        int eventDecCount = InnManagerOnStage.Instance.AniseEventCon.AeCount_CbStock; // 이벤트 후 수량
        // Once set, the flag never goes back to false within the quest.
        if (_firstCBNum > eventDecCount && !_has1stSold)
        {
            _has1stSold = true;
        }

        // Only a stock of exactly zero succeeds; any other count keeps the quest open.
        if (eventDecCount == 0)
        {
            return QuestDoneType.SUCCESS;
        }
        else
        {
            return QuestDoneType.NOT_YET;
        }
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        if (curDoneType == QuestDoneType.NOT_YET)
        {
            return QuestDoneType.FAILED;
        }
        else
        {
            return curDoneType;
        }
    }
}
