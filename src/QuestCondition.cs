/*
 * Base class for the condition objects that decide a Quest's outcome. Quest creates a subclass and
 * calls Init for a fresh draw or InitAtQuickLoad to restore from a save. Init stores the quest and
 * picks the success parameter string for the current difficulty. The virtual defaults report no
 * progress text, never finish, and pass the done type through at judgement, so subclasses override
 * what they use. The protected helpers mark target characters for the quest, either directly on
 * the field or by reserving the mark in the spawn table. The turn properties switch between stage
 * and weekly free-mode counters.
 */
using System;
using System.Linq;
using UnityEngine;

public abstract class QuestCondition
{
    protected Quest _refQuest;

    /// <summary>
    /// Raw success parameter chosen by difficulty in Init; InitAtQuickLoad does not set it here.
    /// </summary>
    protected string _orgParam_success;

    public abstract void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo);

    public virtual string RefProgressInfo => "";
    public virtual string ParamForCheck => "";
    public virtual string ParamSforDesc => "";
    public virtual bool HasUncollected => false;

    /// <summary>
    /// Any difficulty other than NORMAL or HARD reads the EASY parameter.
    /// </summary>
    public virtual void Init(Quest refQuest)
    {
        _refQuest = refQuest;

        var difficulty = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty;
        var qData = TableDataManager.Instance.FindQuestData(refQuest.UName);

        switch (difficulty)
        {
            case DifficultyType.NORMAL:
                _orgParam_success = qData.checkParamNormal;
                break;
            case DifficultyType.HARD:
                _orgParam_success = qData.checkParamHard;
                break;
            case DifficultyType.EASY:
            default:
                _orgParam_success = qData.checkParamEasy;
                break;
        }

        Debug.Log(string.Format("[Quest] {0} - {1}", _refQuest.UName, this.GetType()));
        
    }

    /// <summary>
    /// The default never finishes, so a quest whose subclass does not override this is settled only
    /// by JudgeResult.
    /// </summary>
    public virtual QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
        => QuestDoneType.NOT_YET;
    public virtual bool RefreshAboutUncollected() => false;
    /// <summary>
    /// Returns the done type unchanged; if that is still NOT_YET, the FixQuestRewardInfos call in
    /// Quest.WrapUpData sets ERROR.
    /// </summary>
    public virtual QuestDoneType JudgeResult(QuestDoneType curDoneType) => curDoneType;


    // MGR 함수를 간소화해서 퀘스트 조건 문서에서 사용한다.
    // 대상이 유니크 캐릭터 UName이라는 가정하에 AddQuestMarkOnCharSpawnData 함수를 개선하여 사용한다.
    protected CharacterSpawnData AddQuestMarkOnCharSpawnData(string uName, int targetTurn,
        bool isMustTargetTurn, bool isSpecificNormal)
    {
        // Returns null for a null name or a character missing from the table.
        if (uName == null) return null;

        var refCharData = TableDataManager.Instance.FindCharacterData(uName);
        if (refCharData == null) return null;

        // 체크 미진행 대상 전체 조사
        int curTurnCount = CurTurnCount;
        // When isMustTargetTurn is set, the search covers only the current turn; otherwise it runs
        // to the week's last spawn turn.
        int lastSpawnTurnCount = isMustTargetTurn ? CurTurnCount : LastSpawnTurnOnWeek;
        var targetCharSpawnData =
            SpawnManager.Instance.
                FindCharSpawnData(refCharData, curTurnCount,
                                lastSpawnTurnCount, isSpecificNormal);


        // With no existing spawn entry, a new one is added at targetTurn, and the first returned
        // spawn ID is used.
        if (targetCharSpawnData == null)
        {
            string[] arrSpawnID =
                SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(targetTurn, uName, refCharData.camp);

            targetCharSpawnData = SpawnManager.Instance.FindCharSpawnDataWithSpawnID(arrSpawnID[0]);

            targetCharSpawnData.ReserveQuestMarkWhenSpawn(_refQuest);
        }
        else if (targetCharSpawnData != null)
        {
            targetCharSpawnData.ReserveQuestMarkWhenSpawn(_refQuest);
        }

        return targetCharSpawnData;
    }
    // 유니크 + 커스텀 Normal 타입
    protected CharacterSpawnData AddQuestMarkOnCharSpawnData(string uName, int targetTurn,
        CampType refCamp)
    {
        // uName is either a character name or a CharacterGrade enum name. A grade name skips the
        // search, uses refCamp, and always adds a new spawn entry.
        CharacterSpawnData result = null;
        CampType refCampType = CampType.NONE;

        if (uName == null) return null;

        // consts 대응 - 문자열을 동적 enum 검색 후 처리에 활용하자
        bool isCharacterGradeType = Enum.GetNames(typeof(CharacterGrade)).Any(x => x == uName);
        if (!isCharacterGradeType)
        {
            var refCharData = TableDataManager.Instance.FindCharacterData(uName);
            if (refCharData == null) return null;

            // 체크 미진행 대상 전체 조사 - Guest의 경우 Normal 캐릭터는 자신이 Spawn한 대상만 체크한다.
            int curTurnCount = CurTurnCount;
            int lastSpawnTurnCount = LastSpawnTurnOnWeek;
            result =
                SpawnManager.Instance.
                    FindCharSpawnData(refCharData, curTurnCount,
                                    lastSpawnTurnCount, false);

            refCampType = refCharData.camp;
        }
        else
        {
            refCampType = refCamp;
        }

        if (result == null)
        {
            string[] arrSpawnID =
                SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(targetTurn, uName, refCampType);
            result = SpawnManager.Instance.FindCharSpawnDataWithSpawnID(arrSpawnID[0]);
        }

        // The quest mark is reserved only when a spawn entry was found or created.
        if (result != null)
        {
            result.ReserveQuestMarkWhenSpawn(_refQuest);
        }

        return result;
    }


    /// <summary>
    /// Splits slash-separated names and extra MSE names. A character already on the field is marked
    /// and given each MSE at once; otherwise the mark and MSE data are reserved on its spawn entry.
    /// </summary>
    protected void AddQuestMarkOnCharacter(string refUNames, string extraMseUNames, bool isByQuickLoad)
    {
        if (string.IsNullOrEmpty(refUNames)) return;

        var targetUnitUNames = refUNames.Split(DIConstants.SeperatorForSlash);
        var extraMse = string.IsNullOrEmpty(extraMseUNames) ? null : extraMseUNames.Split(DIConstants.SeperatorForSlash);

        // On a quick load, the reference turn is fixed at 1 instead of the current turn.
        int curTurn = isByQuickLoad ? 1 : CurTurnCount; 
        int unitIndex = 0;
        while (unitIndex < targetUnitUNames.Length)
        {
            // 특수 컨텐츠의 경우 일단 필드에 캐릭터가 있어도 매칭되는지 체크한다.
            // 일단은 UName만으로 체크하도록 했다...
            if (CharacterManager.Instance.CurCharactersOnField.Exists(x => x.UName == targetUnitUNames[unitIndex]))
            {
                var refChar = CharacterManager.Instance.CurCharactersOnField.Find(x => x.UName == targetUnitUNames[unitIndex]);
                refChar.ActionController.AddMarkedQuest(_refQuest);
                

                if(extraMse != null)
                {
                    for (int mseIndex = 0; mseIndex < extraMse.Length; mseIndex++)
                    {
                        // Empty MSE entries, such as those from a trailing slash, are skipped.
                        if (string.IsNullOrEmpty(extraMse[mseIndex])) continue;

                        refChar.ActionController.InforceToAttachSupEffectsAndActiveByNoSkillMSE(extraMse[mseIndex]);
                    }
                }
                Debug.Log(string.Format("### [Quest]({0}) - ADV on Field / {1} - Turn{2:D2}(CurT) with MSE [{3}]",
                    _refQuest.ConditionType, refChar.CharName, curTurn, extraMse));
            }
            else
            {
                var charSpawnData = AddQuestMarkOnCharSpawnData(targetUnitUNames[unitIndex], curTurn, false, true);
                if (extraMse != null)
                {
                    for (int mseIndex = 0; mseIndex < extraMse.Length; mseIndex++)
                    {
                        if (string.IsNullOrEmpty(extraMse[mseIndex])) continue;

                        charSpawnData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(extraMse[mseIndex]));
                    }
                }
                Debug.Log(string.Format("### [Quest]({0}) - ADV in SpawnTable / {1} - Turn{2:D2}(refT) with MSE [{3}]",
                    _refQuest.ConditionType, charSpawnData.UName, curTurn, extraMse));
            }

            unitIndex++;
        }
    }



    /// <summary>
    /// Free mode counts turns and days within the week; normal mode uses the stage totals.
    /// </summary>
    protected int CurTurnCount => StageView.Instance.IsFreeMode == false ? StageManager.Instance.TurnCount : FM_StageManager.Instance.TurnCountOnWeek;
    protected int CurDayCount => StageView.Instance.IsFreeMode == false ? StageManager.Instance.DayCount : FM_StageManager.Instance.DayCountOnWeek;
    protected int LastSpawnTurnOnWeek => StageView.Instance.IsFreeMode == false ? StageManager.Instance.SpawnTurnLength : FM_StageManager.Instance.TurnLenOnWeek;
}
