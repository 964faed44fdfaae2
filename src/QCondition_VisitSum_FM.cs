/*
 * Counts visitors of every grade for free mode only; both init paths return early outside free
 * mode. The target is a percentage of all units, normal and rare-plus, still to spawn plus those
 * on the normal and crossroad tiles. Target and count are saved together. Each counted visit is
 * checked against the target at once, and an open quest fails at judgement.
 */
using System;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////////////////////////////
/// QCondition_VisitSum_FM
/// 
public class QCondition_VisitSum_FM : QuestCondition
{
    private string _paramSforDesc = "";
    private int _criterion;
    private int _curCount;

    //// Override /////////////////////////////////////////////////////////////////////////////////
    public override string ParamSforDesc => _paramSforDesc;
    public override string RefProgressInfo => $"{_curCount}/{_criterion}";
    public override string ParamForCheck => $"{_criterion}{DIConstants.SeparatorChar}{_curCount}";

    public override void Init(Quest refQuest)
    {
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only for FreeMode");
            return;
        }
        base.Init(refQuest);

        // A value that does not parse gives a percentage of 0, so the target is 0.
        int.TryParse(_orgParam_success, out int tempParam);

        var totalGeneral = SpawnManager.Instance.GetTotalUnitCount_Normal(_refQuest.Camp);
        var totalRarePlus = SpawnManager.Instance.GetTotalUnitCount_RarePlus(_refQuest.Camp);
        var curOccurGeneral = CharacterManager.Instance.GetTotalUnitCountOnNormalAndCrossroad_Normal(_refQuest.Camp);
        var curOccurRarePlus = CharacterManager.Instance.GetTotalUnitCountOnNormalAndCrossroad_RarePlus(_refQuest.Camp);
        // Example: 10 normal and 2 rare-plus to spawn, plus 3 and 1 on the field, sum to 16; at
        // "30" that gives 16 * 30 * 0.01 = 4.8, which truncates to 4.
        _criterion = (int)(Math.Truncate((totalGeneral + totalRarePlus + curOccurGeneral + curOccurRarePlus) * tempParam * 0.01f));

        _paramSforDesc = _criterion.ToString();
        _curCount = 0;

        Debug.Log($"[VisitSum_FM] beSpawned {totalGeneral + totalRarePlus:D2} / curSpawned {curOccurGeneral + curOccurRarePlus:D2} / ratio {tempParam} / criterion {_criterion:D2}");
	}

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        if (!StageView.Instance.IsFreeMode)
        {
            Debug.Log("Only for FreeMode");
            return;
        }

        // Target and count come from the save, so the target is not recomputed from the current
        // field.
        base.Init(refQuest);
        string[] idRanges = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);
        int.TryParse(idRanges[0], out _criterion);
        _paramSforDesc = _criterion.ToString();
        int.TryParse(idRanges[1], out _curCount);
    }

    /// <summary>
    /// Grade and event name are ignored. INN quests count every character, and other quests count
    /// only their own camp.
    /// </summary>
    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        //### 1. 참여자 조건 체크
        //
        if (refObjParam.GetType() != typeof(CharacterInStage)) return QuestDoneType.NOT_YET;
        //
        CharacterInStage curChar = (CharacterInStage)refObjParam;

        //### 2. 진행도 조건 체크
        //
        if (_refQuest.Camp == CampType.INN) _curCount++;
        else if (_refQuest.Camp == curChar.Camp) _curCount++;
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
