/*
 * Counts rare-or-better characters for free mode only. Both Init and InitAtQuickLoad do nothing
 * outside free mode. The target is a percentage of the rare-plus units still to spawn plus those
 * already on the field. Each counted character raises the count, success comes when the count
 * reaches the target, and an unfinished quest fails at judgement.
 */
using System;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////////////////
/// QCondition_VisitRarePlus_FM
/// 
public class QCondition_VisitRarePlus_FM : QuestCondition
{
    private string _paramSforDesc = "";
    private int _criterion;
    private int _curCount;

    //// Override /////////////////////////////////////////////////////////////////////////////////
    public override string ParamSforDesc => _paramSforDesc;
    public override string RefProgressInfo => $"{_curCount}/{_criterion}";
    /// <summary>
    /// Saves target and count in that order, and InitAtQuickLoad splits them back the same way.
    /// </summary>
    public override string ParamForCheck => $"{_criterion}{DIConstants.SeparatorChar}{_curCount}";

    public override void Init(Quest refQuest)
    {
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only for FreeMode");
            return;
        }

        base.Init(refQuest);

        // A value that does not parse leaves the percentage at 0. The target is then 0, which the
        // first counted character already meets.
        int.TryParse(_orgParam_success, out int tempParam);

        var totalRarePlus = SpawnManager.Instance.GetTotalUnitCount_RarePlus(_refQuest.Camp);
        var curOccurRarePlus = CharacterManager.Instance.GetTotalUnitCountOnNormalAndCrossroad_RarePlus(_refQuest.Camp);
        // Example: 13 to spawn plus 3 on the field at "40" gives 16 * 40 * 0.01 = 6.4, which
        // truncates to 6.
        _criterion = (int)(Math.Truncate((totalRarePlus + curOccurRarePlus) * tempParam * 0.01f));

        _paramSforDesc = _criterion.ToString();
        _curCount = 0;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only for FreeMode");
            return;
        }

        base.Init(refQuest);
        string[] idRanges = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);
        int.TryParse(idRanges[0], out _criterion);
        _paramSforDesc = _criterion.ToString();
        int.TryParse(idRanges[1], out _curCount);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        //### 1. 참여자 조건 체크
        //
        if (refObjParam.GetType() != typeof(CharacterInStage)) return QuestDoneType.NOT_YET;
        //
        CharacterInStage curChar = (CharacterInStage)refObjParam;

        // INN quests count every call whatever the event name. Other quests count only their own
        // camp's characters, and only on calls with a null event name.
        if ((int)curChar.Grade < (int)CharacterGrade.RARE) return QuestDoneType.NOT_YET;

        //### 2. 진행도 조건 체크
        //
        if (_refQuest.Camp == CampType.INN) _curCount++;
        else if (_refQuest.Camp == curChar.Camp && extraStrParam == null) _curCount++;
        else return QuestDoneType.NOT_YET;

        //### 3. 결과 체크
        //
        if (_criterion <= _curCount) return QuestDoneType.SUCCESS;
        else return QuestDoneType.NOT_YET;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        // A quest still open at judgement fails.
        if (curDoneType == QuestDoneType.NOT_YET) return QuestDoneType.FAILED;//여유가 없으면 바로 실패 ! 

        else return curDoneType;
    }
}
