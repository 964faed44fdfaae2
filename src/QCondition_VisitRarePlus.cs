/*
 * Tracks how many rare-or-better characters a quest camp sees, and the sign of the target picks
 * the mode. A positive target counts qualifying visits until it is reached. A zero or negative
 * target counts characters that leave, die or pass by, and fails once more than the allowed number
 * do so. Init computes the target and allocates the pass-by tag array, so it must run before
 * CheckQuestProgressState. ParamForCheck and InitAtQuickLoad save and restore target, count and
 * tags, and JudgeResult settles a quest that is still open.
 */
using System;
using UnityEngine;

public class QCondition_VisitRarePlus : QuestCondition
{
    private string _paramSforDesc = "";
    private int _criterion;
    private int _curCount;    
    /// <summary>
    /// Holds up to 20 UIDs of characters already counted as passing by; 0 marks a free slot, so a
    /// UID of 0 cannot be tracked.
    /// </summary>
    private int[] _goPastTags;

    //// Override /////////////////////////////////////////////////////////////////////////////////
    public override string ParamSforDesc => _paramSforDesc;
    /// <summary>
    /// Joins target, count and tag list with the slash separator, and the tag list uses the other
    /// separator inside it, so InitAtQuickLoad reads the fields back in this order.
    /// </summary>
    public override string ParamForCheck => $"{_criterion}{DIConstants.SeperatorForSlash}{_curCount}{DIConstants.SeperatorForSlash}{GoPastTagsForQuickLoad}";
    public override string RefProgressInfo
    {
        get
        {            
            // In removal mode _curCount only goes down, so it is negated to show how many have
            // gone as a positive number.
            if (_criterion < 0 ) return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT"), -1 * _curCount); // 내쫓기-확인 퀘스트 //[16.01.08 수정]
            else if(_criterion == 0) return "";                                                                             // 재진입 퀘스트
            else return $"{_curCount}/{_criterion}";                                                                        // 방문달성/저격 퀘스트
        }
    }

    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);  
        
        // A "%" turns the number into a percentage of rare-plus units, and the sign is split off
        // so truncation works on the magnitude. Example: "-30%" with 7 to spawn and 2 on the field
        // gives 9 * 30 * 0.01 = 2.7, which truncates to 2 and is negated to -2.
        if (_orgParam_success.Contains('%'))
        {
            var tempParam = int.Parse(_orgParam_success.Split('%')[0]);
            var isForMinus = tempParam < 0;
            tempParam = isForMinus ? -1 * tempParam : tempParam;

            var totalRarePlus = SpawnManager.Instance.GetTotalUnitCount_RarePlus(_refQuest.Camp);
            var curOccurRarePlus = CharacterManager.Instance.GetTotalUnitCountOnNormalAndCrossroad_RarePlus(_refQuest.Camp);
            _criterion = (int)(Math.Truncate((totalRarePlus + curOccurRarePlus) * tempParam * 0.01f));
            _criterion = isForMinus ? -1 * _criterion : _criterion;

            // The description always shows the magnitude of the target.
            _paramSforDesc = _criterion >= 0 ? string.Format("{0}", _criterion) : string.Format("{0}", -1 * _criterion); // 저격-내쫓기 퀘스트 //[16.01.08 수정]
            Debug.Log($"[VisitRarePlsu] beSpawned {totalRarePlus:D2} / curSpawned {curOccurRarePlus:D2} / ratio {tempParam} / criterion {_criterion:D2}");
        }
        else
        {
            _criterion = int.Parse(_orgParam_success);
            _paramSforDesc = _criterion >= 0 ? string.Format("{0}", _criterion) : string.Format("{0}", -1 * _criterion); // 저격-내쫓기 퀘스트 //[16.01.08 수정]
            Debug.Log($"[VisitRarePlsu] criterion {_criterion:D2}");
        }
        _curCount = 0;
        _goPastTags = new int[20];
    }
	public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
        // Calls base.Init rather than Init, so the target comes from the save instead of being
        // recomputed from current unit counts.
        base.Init(refQuest);
        // The tag array is reallocated before unpacking so restored UIDs fill it from index 0.
        _goPastTags = new int[20];

        // ( 각각의 파라미터, test05, 차례대로 (criterion / curCount) 가 들어감.
        string[] idRanges = saveInfo.paramForCheck.Split(DIConstants.SeperatorForSlash);
        int.TryParse(idRanges[0], out _criterion);
        _paramSforDesc = _criterion >= 0 ? string.Format("{0}", _criterion) : string.Format("{0}", -1 * _criterion); // 저격-내쫓기 퀘스트 //[16.01.08 수정]
        int.TryParse(idRanges[1], out _curCount);
        UnpackGoPastTags(idRanges[2]);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // 참여자 조건 체크 /////////////////
        if (refObjParam.GetType() != typeof(CharacterInStage)) return QuestDoneType.NOT_YET;
        CharacterInStage curChar = (CharacterInStage)refObjParam;

        // Only grades at or above RARE count. STORY is excluded separately, and characters with
        // the WANNA_BUY_AE stay type are skipped.
        if ((int)curChar.Grade < (int)CharacterGrade.RARE) return QuestDoneType.NOT_YET;
        if (curChar.Grade == CharacterGrade.STORY) return QuestDoneType.NOT_YET;
        if (curChar.NoStayType == NoStayType.WANNA_BUY_AE) return QuestDoneType.NOT_YET;//활력소: 가공식품 스테이지에서 방문퀘스트 안 넘어가게 제외시킴

        // 진행도 조건 체크 /////////////////
        var isOkCamp = (_refQuest.Camp == CampType.INN) || (_refQuest.Camp == curChar.Camp);

        // In this mode each qualifying departure lowers _curCount, and the quest fails once the
        // count is below the target. Example: a target of -2 allows two departures; the third
        // makes -3, and -2 > -3 returns FAILED. A zero target fails on the first departure.
        if (_criterion <= 0)
		{//퀘스트 달성 수치가 0 이하 일 때 : "내쫓기-저격"

			switch (extraStrParam)
			{
                case "GoAway":
                case "Die":
                    // If this character was already counted for passing by, its tag is removed
                    // here and it is not counted again, so passing and then leaving costs one
                    // step.
                    if (isOkCamp && !CheckDuplicatedAndRemoveGoPastTag(curChar.UID))
                    {
                        Debug.Log($"##### {_refQuest.L10N_Title}: [GoAway] {_curCount} / {_criterion}  / {curChar.CharName}");

                        _curCount--;
                    }
                    break;
                case "GoPast":
                    // The tag stops the same UID being counted twice for passing by. If all 20
                    // slots are taken, RecordGoPastTag stores nothing, so a later event for that
                    // character counts again.
                    if (isOkCamp && !Array.Exists(_goPastTags, x => x == curChar.UID))
                    {
                        RecordGoPastTag(curChar.UID);
                        Debug.Log($"##### {_refQuest.L10N_Title}: [GoPast] {_curCount} / {_criterion}  / {curChar.CharName} ({curChar.TilePosition.row}행)");

                        _curCount--;
                    }
                    break;
                default:
                    // Unknown or null event names change nothing.
                    return QuestDoneType.NOT_YET;//아무런 인자가 넘어오지 않았다면 패스
            }
            if (_criterion > _curCount) return QuestDoneType.FAILED;
            else return QuestDoneType.NOT_YET;
        }
		else
		{//퀘스트 달성 수치가 0 초과 일 때 : "방문달성-재진입-저격"
            // Only calls with no event name are counted; INN quests count them for any camp.
            if (_refQuest.Camp == CampType.INN && extraStrParam == null) _curCount++;
            else if (_refQuest.Camp == curChar.Camp && extraStrParam == null) _curCount++;
            else return QuestDoneType.NOT_YET;

            // For a positive target, only calls with a null event name count, and success comes as
            // soon as the count reaches the target.
            if (_criterion <= _curCount) return QuestDoneType.SUCCESS;
            else return QuestDoneType.NOT_YET;
        }
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        //카드가 넘어갈 여지가 있으면 성공으로 판단
        if (_criterion <= 0)//퀘스트 달성 수치가 0 이하 일 때 : "내쫓기-저격"
		{
            // An open quest in removal mode is judged as if every RARE or UNIQUE character still
            // on the field will also leave. Example: target -3 and count -1 with 2 on the field
            // gives -3, which is not below -3, so SUCCESS; with 3 on the field it gives -4 and
            // FAILED.
            if (curDoneType == QuestDoneType.NOT_YET)
            {
                int rarePlusOnField = 0;
                if (CampType.INN == _refQuest.Camp)
                {
                    // INN quests count these characters from every camp; other quests count only
                    // their own camp.
                    rarePlusOnField = CharacterManager.Instance.CurCharactersOnField.FindAll(x => x.Grade == CharacterGrade.RARE || x.Grade == CharacterGrade.UNIQUE)?.Count ?? 0;
                }
                else
                {
                    rarePlusOnField = CharacterManager.Instance.CurCharactersOnField.FindAll(x => x.Camp == _refQuest.Camp && (x.Grade == CharacterGrade.RARE || x.Grade == CharacterGrade.UNIQUE))?.Count ?? 0;
                }
                if (_criterion > (_curCount) - (rarePlusOnField))
                    return QuestDoneType.FAILED;
                else
                    return QuestDoneType.SUCCESS;
            }
            else return curDoneType;
        }
		else
		{//퀘스트 달성 수치가 0 초과 일 때 : "방문달성-재진입-저격"
            // A positive target that was not reached by judgement time is a failure.
            if (curDoneType == QuestDoneType.NOT_YET) return QuestDoneType.FAILED;//여유가 없으면 바로 실패 !
            else return curDoneType;
        }
    }

    /// <summary>
    /// Puts the UID into the first free slot. Returns false when the UID is already present or no
    /// slot is free.
    /// </summary>
    private bool RecordGoPastTag(int advUID)
    {
        if (Array.Exists(_goPastTags, x => x == advUID)) return false;
        if (!Array.Exists(_goPastTags, x => x == 0)) return false;
        else
        {
            var findedIndex = Array.FindIndex(_goPastTags, x => x == 0);
            _goPastTags[findedIndex] = advUID;
            return true;
        }
    }

    /// <summary>
    /// Clears the UID's slot and returns true if it was tagged; returns false otherwise.
    /// </summary>
    private bool CheckDuplicatedAndRemoveGoPastTag(int advUID)
    {
        if (!Array.Exists(_goPastTags, x => x == advUID)) return false;
        else
        {
            var findedIndex = Array.FindIndex(_goPastTags, x => x == advUID);
            _goPastTags[findedIndex] = 0;
            return true;
        }
    }
    
	/// <summary>
	/// Writes each nonzero tag followed by a separator, so the string is either empty or ends with
	/// a separator.
	/// </summary>
	private string GoPastTagsForQuickLoad
    {
        get
        {
            var rt = "";
            for (int i = 0; i < _goPastTags.Length; i++)
            {
                if (_goPastTags[i] != 0)
                    rt += $"{_goPastTags[i]}{DIConstants.SeparatorChar}";
            }
            return rt;
        }
    }

    private void UnpackGoPastTags(string saveParams)
    {
        int index = 0;
        if (string.IsNullOrEmpty(saveParams)) return;
        var ids = saveParams.Split(DIConstants.SeparatorChar);
        foreach (string id in ids)
        {
            if (index >= _goPastTags.Length) return;
            // The trailing separator leaves an empty last entry, which is skipped. Entries beyond
            // 20 are dropped.
            if (string.IsNullOrEmpty(id)) continue;
            _goPastTags[index] = int.Parse(id);
            index++;
        }
    }
}
