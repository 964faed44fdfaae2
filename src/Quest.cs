/*
 * Holds one quest's runtime state, from its table definition through drawing, progress checks,
 * final judgement and reward payout. A quest is built either from table data (state NOT_DRAW) or
 * from a save, and both paths go through CommonInit, which picks the success rewards for the
 * current difficulty. DrawAndSetReady moves a quest to IN_PROGRESS, sets its turn deadline,
 * creates its QuestCondition and its UI card. CheckCondition (also wired to character events by
 * AddCheckActionOnUnit) and the per-turn WrapUpData move it to RESULT, and SupplyQuestReward pays
 * out and sets DONE. Difficulty, period and theme are read from FM_StageManager in free mode and
 * from StageManager or RecordDataManager otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class Quest
{
    int _uid;
    string _uName;

    CampType _campType;
    QuestGrade _questGrade;
    QConditionType _conditionType;

    QuestReward[] _resultsOnGreatSuccess = null;
    /// <summary>
    /// Each array set here comes from MakeQuestRewards and so has exactly three slots, any of which
    /// may be null.
    /// </summary>
    QuestReward[] _resultsOnSuccess = null;
    QuestReward[] _resultsOnFailed = null;

    string _thumbIconImg;

    string _strTitle;
    string _strDesc;
    string _strDescGreatSuccess;
    string _strCondition;
    string _strDescFailed;
    string _strNoticeDesc;

    string _strResultDesc_GreatSuccess;
    string _strResultDesc_Success;
    string _strResultDesc_Failed;

    string _illustImg;
    string _resultImg_GreatSuccess = null;
    string _resultImg_Success = null;
    string _resultImg_Failed = null;

    /// <summary>
    /// Turn budget parsed from the table duration; the value 99 is treated as unlimited by
    /// IsLimitedTurnQuest.
    /// </summary>
    int _deadline;
    /// <summary>
    /// Starts equal to _deadline and is decremented by WrapUpData; the quest is judged once it
    /// drops below zero.
    /// </summary>
    int _remainedTurn;

    QuestState _state;
    QuestDoneType _qDoneType;

    UIQuestCard _questCard = null;
    /// <summary>
    /// Assigned only by SetupQuest or by loading a save whose state is past NOT_DRAW, so it stays
    /// null for an undrawn quest.
    /// </summary>
    QuestCondition _checkAction;

    string _noticeEventName;
    string _successEventName;
    string _failedEventName;

    public int UID => _uid;
    public string UName => _uName;
    public CampType Camp => _campType;
    public QuestGrade QuestGrade => _questGrade;
    public QConditionType ConditionType => _conditionType;

    public string NoticeEventName => _noticeEventName;
    public string SuccessEventName => _successEventName;
    public string FailedEventName => _failedEventName;

    public string ThumbIconImg => _thumbIconImg;

    public string L10N_DescSuccess 
    { 
        get
        {
            // With no condition yet, the format argument falls back to an empty string. When the
            // condition has progress text such as "2/5", " (2/5)" is appended, wrapped in a
            // Brown500 color tag, before rich-text replacement.
            string orgDesc = string.Format(Localization.Get(_strCondition), _checkAction?.ParamSforDesc ?? "");
            if ((_checkAction?.RefProgressInfo ?? "") == "")
                return UITextReplacer.ReplaceToRichText(orgDesc);
            else
                return UITextReplacer.ReplaceToRichText(orgDesc + " <color=#" + ColorUtility.ToHtmlStringRGB(UIColor.Brown500)
                    + ">(" + _checkAction.RefProgressInfo + ")</color>");
        }
    }
    /// <summary>
    /// Unlike L10N_DescSuccess, this reads _checkAction without a null check, so it needs a drawn
    /// or restored quest.
    /// </summary>
    public string L10N_DescFailed => string.Format(Localization.Get(_strDescFailed), _checkAction.ParamSforDesc);
    public string L10N_NoticeDesc => Localization.Get(_strNoticeDesc);

    public string IllustImg => _illustImg;
    public string L10N_Title => Localization.Get(_strTitle);
    /// <summary>
    /// Also reads _checkAction directly, so it needs the condition to exist.
    /// </summary>
    public string L10N_Desc => string.Format(Localization.Get(_strDesc), _checkAction.ParamSforDesc);

    public string StrProgressInfo => UITextReplacer.ReplaceToRichText(_checkAction?.RefProgressInfo ?? "");

    public int Deadline => _deadline;
    public int RemainedTurn => _remainedTurn;
    public QuestState State => _state;
    public QuestDoneType QDoneType => _qDoneType;
    public UIQuestCard QuestCard => _questCard;
    public QuestCondition CheckAction => _checkAction;

    /// <summary>
    /// Copies the static table fields only; state and done type are left for the calling Init to
    /// set.
    /// </summary>
    void CommonInit(QuestData baseData)
    {
        _uid = baseData.uid;
        _uName = baseData.uName;
        _campType = baseData.campType;
        _questGrade = baseData.questGrade;
        _conditionType = baseData.conditionType;

        _noticeEventName = baseData.noticeEvent;
        _successEventName = baseData.successEvent;
        _failedEventName = baseData.failedEvent;

        _thumbIconImg = baseData.thumbIconImg;
        _illustImg = baseData.illustImg;

        _strTitle = baseData.strTitle;
        _strDesc = baseData.strDesc;
        _strCondition = baseData.strCondition;

        _strResultDesc_Success = baseData.strResultDesc_Success;
        _strResultDesc_Failed = baseData.strResultDesc_Failed;

        // Only the success rewards vary by difficulty; any value other than NORMAL or HARD uses
        // the EASY list.
        switch (StageView.Instance.IsFreeMode ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty)
        {
            case DifficultyType.NORMAL:
                _resultsOnSuccess = MakeQuestRewards(baseData.qResults_Success_Normal);
                break;
            case DifficultyType.HARD:
                _resultsOnSuccess = MakeQuestRewards(baseData.qResults_Success_Hard);
                break;
            case DifficultyType.EASY:
            default:
                _resultsOnSuccess = MakeQuestRewards(baseData.qResults_Success_Easy);
                break;
        }

        // The failure rewards are the same list at every difficulty.
        _resultsOnFailed = MakeQuestRewards(baseData.questResults_Failed);
    }

    public void Init(QuestData baseData)
    {
        CommonInit(baseData);

        _state = QuestState.NOT_DRAW;
        _qDoneType = QuestDoneType.NOT_YET;
    }

    /// <summary>
    /// Rebuilds the static part from the table entry named in the save, then overlays the saved
    /// progress on top of it.
    /// </summary>
    public void Init(SaveInfo_Quest questSaveData)
    {
        var orgData = TableDataManager.Instance.FindQuestData(questSaveData.uName);
        CommonInit(orgData);

        _state = (QuestState)questSaveData.questState;
        _qDoneType = (QuestDoneType)questSaveData.questDoneType;

        // Restored even for undrawn quests, so a notice name set through OverrideNoticeEventName
        // survives a reload.
        _noticeEventName = questSaveData.noticeEventName;
        // For an undrawn quest, deadline and remaining turns stay 0, the event names keep their
        // table values, and no condition is created.
        if (_state != QuestState.NOT_DRAW)
        {
            _deadline = questSaveData.deadline;
            _remainedTurn = questSaveData.curRemainedTurn;

            _successEventName = questSaveData.successEventName;
            _failedEventName = questSaveData.failedEventName;

            // Builds the condition without calling its normal Init and restores it from the saved
            // condition data.
            _checkAction = MakeQuestCondition(questSaveData.qCondition);
        }
    }

    // 외부에서 QuestCard 연출용 NoticeEvent 이름 변경
    public void OverrideNoticeEventName(string noticeEventName)
    {
        // A name with no matching inn event in the table is ignored, and the current name is kept.
        if (TableDataManager.Instance.FindInnEventData(noticeEventName) == null)
            return;

        _noticeEventName = noticeEventName;
    }


    /// <summary>
    /// Valid only from NOT_DRAW; any other state logs a warning and returns, so the deadline and
    /// condition are not rebuilt.
    /// </summary>
    public void DrawAndSetReady()
    {
        if (_state != QuestState.NOT_DRAW)
        {
            Debug.Log("Warning - Quest InitState Error");
            return;
        }

        // SetupQuest runs first so that the quest handed to the new card already has its state,
        // deadline and condition.
        SetupQuest();
        MakeQuestCardAndInit(false);
    }

    public void MakeQuestCardAndInit(bool isForQuickLoad = false)
    {
        // The card list creates the card object for this quest; the UIQuestCard component is taken
        // from it.
        var newCardObj = StageView.Instance.UIQuestCardList.CreateQuestCardObj(this);
        _questCard = newCardObj.GetComponent<UIQuestCard>();

        if (_questCard == null)
            Debug.Log("퀘스트 완료한 경우 퀵로드했을 때의 문제점을 해결해야 한다.");

        // The quick-load variant of card Init is used only for restored quests that were already
        // drawn; everything else uses the normal Init.
        if (isForQuickLoad && _state != QuestState.NOT_DRAW)  
            _questCard.Init(this, isForQuickLoad);
        else 
            _questCard.Init(this);
    }

    /// <summary>
    /// Order matters: the state is set first, then the deadline, then the condition, whose Init
    /// runs here because forQuickLoad is false.
    /// </summary>
    void SetupQuest()
    {
        _state = QuestState.IN_PROGRESS;

        SetupDeadlinesAndRemainTurn();

        _checkAction = MakeQuestActCondition(); // 조건 객체 생성
    }

    /// <summary>
    /// Reads the duration string again from the table and resets both the deadline and the
    /// remaining turns.
    /// </summary>
    public void SetupDeadlinesAndRemainTurn()
    {
        // 시간 제한이 있는지 확인
        string orgDeadline = TableDataManager.Instance.FindQuestData(_uName).duration;

        // A slash-separated duration holds one entry per difficulty, indexed by the difficulty's
        // numeric value.
        if (orgDeadline.Contains('/'))
        {
            string[] subStrDeadlines = orgDeadline.Split('/');

            DifficultyType dmCur = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty;
            // A difficulty whose numeric value is beyond the listed entries falls back to EASY.
            // For example, with two entries, any difficulty valued 2 or more reads the EASY entry.
            DifficultyType dmNormal = dmCur >= (DifficultyType)subStrDeadlines.Length ? DifficultyType.EASY : dmCur;

            _deadline = CommonMethods.ConvertStrTurnInfoToInt(subStrDeadlines[(int)dmNormal]);
        }
        else
        {
            _deadline = CommonMethods.ConvertStrTurnInfoToInt(orgDeadline);
        }

        _remainedTurn = _deadline;
    }


    /// <summary>
    /// Ignored unless IN_PROGRESS. The condition decides the new done type, and only a finished
    /// result moves the quest to RESULT. NOT_YET just refreshes the card.
    /// </summary>
    public void CheckCondition(object refObjParam, string extraStrParam)
    {
        if (_state != QuestState.IN_PROGRESS) return;

        _qDoneType = _checkAction.CheckQuestProgressState(refObjParam, extraStrParam);

        switch (_qDoneType)
        {
            case QuestDoneType.GREAT_SUCCESS:
                BeGreatSucceeded();
                break;
            case QuestDoneType.SUCCESS:
                BeSucceeded();
                break;
            case QuestDoneType.FAILED:
                BeFailed();
                break;
        }

        // Runs for every outcome, including NOT_YET, so a drawn quest needs a card here.
        _questCard.UpdateCardUI();
    }

    /// <summary>
    /// Per-turn bookkeeping. Example with deadline 2: calls take remaining turns 2→1, 1→0, then
    /// 0→-1, and that third call ends the quest.
    /// </summary>
    public void WrapUpData()
    {
        if (_state != QuestState.IN_PROGRESS) return;

        if (_remainedTurn >= 0)
            --_remainedTurn;

        // PERFORM의 경우
        bool isLastTurn = !StageView.Instance.IsFreeMode && StageManager.Instance.IsLastTurn;
        
        // Outside free mode, the stage's last turn also ends the quest, whatever turns remain.
        if (_remainedTurn < 0 || isLastTurn)
        {
            _state = QuestState.RESULT;
            // The condition makes the final call from the current done type before the rewards are
            // fixed and the theme goal is checked.
            _qDoneType = _checkAction.JudgeResult(_qDoneType);
            FixQuestRewardInfos();


            var refThemeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
            refThemeInfo.CheckGoal_QuestClearOrFail(this);

            Debug.Log(string.Format("[Quest] {0} {1} on {2}T", L10N_Title, _qDoneType, StageManager.Instance.TurnCount));
        }
    }

    /// <summary>
    /// Runs when the quest is in progress or already failed; it returns only when neither holds.
    /// </summary>
    public void WrapUpAndExecuteImmediatelyToFailed()
    {
        if (_state != QuestState.IN_PROGRESS && _qDoneType != QuestDoneType.FAILED) return;

        _state = QuestState.RESULT;

        // WrapUpData처럼 성공이냐 실패냐를 최종 판정하지 않는다.

    }

    /// <summary>
    /// Uncollected state is refreshed only at night, and only for conditions that report
    /// HasUncollected.
    /// </summary>
    public void RefreshForResetUncollected()
    {
        var refPeriodOfDay = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay;

        if (_checkAction.HasUncollected && refPeriodOfDay == PeriodOfDay.NIGHT)
            _checkAction.RefreshAboutUncollected();

        if (_state == QuestState.IN_PROGRESS)
            _questCard.UpdateCardUI();
    }

    // The handlers added for each character, so that RemoveCheckActionOnUnit takes the same
    // delegate instances off again.
    Dictionary<CharacterInStage, System.Action[]> _checkActionsOnUnit = new Dictionary<CharacterInStage, System.Action[]>();

    public void AddCheckActionOnUnit(CharacterInStage character)
    {
        if (character == null) return;

        // Index assignment overwrites any earlier entry for the same character, so only the latest
        // array can be removed by RemoveCheckActionOnUnit.
        System.Action[] actions = _checkActionsOnUnit[character] = new System.Action[]
        {
            () => CheckCondition(character, "EnterInn"),
            () => CheckCondition(character, "BattleReady"),
            () => CheckCondition(character, "Die"),
            () => CheckCondition(character, "BreakAway"),
            () => CheckCondition(character, "GoAway"),
        };
        // The array indices are tied to these five events and must match the order used in
        // RemoveCheckActionOnUnit.
        character.OnEnterInn += actions[0];
        character.OnBattleReady += actions[1];
        character.OnDie += actions[2];
        character.OnBreakAway += actions[3];
        character.OnGoAway += actions[4];
    }

    public void RemoveCheckActionOnUnit(CharacterInStage character)
    {
        // A null character, or one never added, returns without touching any events.
        if (character == null || !_checkActionsOnUnit.Remove(character, out System.Action[] actions)) return;

        character.OnEnterInn -= actions[0];
        character.OnBattleReady -= actions[1];
        character.OnDie -= actions[2];
        character.OnBreakAway -= actions[3];
        character.OnGoAway -= actions[4];
    }


    /// <summary>
    /// Each Be* method checks the done type again, so it does nothing unless CheckCondition or a
    /// special-event call has just set the matching value.
    /// </summary>
    void BeGreatSucceeded()
    {
        if (_qDoneType != QuestDoneType.GREAT_SUCCESS) return;

        // Unlike success and failure, a great success does not report to the theme goal check.
        FixQuestRewardInfos();

        _state = QuestState.RESULT;

        // CheckGoal 없음
    }

    void BeSucceeded()
    {
        if (_qDoneType != QuestDoneType.SUCCESS) return;

        // The success message is shown before the rewards are fixed and the state becomes RESULT.
        StageQuestSuccessMsg.Show(this);

        FixQuestRewardInfos();

        _state = QuestState.RESULT;

        var refThemeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        refThemeInfo.CheckGoal_QuestClearOrFail(this);

    }

    void BeFailed()
    {
        if (_qDoneType != QuestDoneType.FAILED) return;

        FixQuestRewardInfos();

        _state = QuestState.RESULT;

        var refThemeInfo = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurFmThemeInfo : RecordDataManager.Instance.CurThemeInfo;
        refThemeInfo.CheckGoal_QuestClearOrFail(this);
    }

    /// <summary>
    /// Picks the reward list for the current done type and lets each non-null reward fix its
    /// details before payout. NOT_YET or any other value sets ERROR instead.
    /// </summary>
    void FixQuestRewardInfos()
    {
        QuestReward[] targetQuestRewards;

        switch (_qDoneType)
        {
            case QuestDoneType.GREAT_SUCCESS:
                targetQuestRewards = _resultsOnGreatSuccess;
                break;
            case QuestDoneType.SUCCESS:
                targetQuestRewards = _resultsOnSuccess;
                break;
            case QuestDoneType.FAILED:
                targetQuestRewards = _resultsOnFailed;
                break;
            default:
                _state = QuestState.ERROR;
                Debug.Log("Error - Invalid QuestDoneState");
                return;
        }

        foreach (var item in targetQuestRewards)
        {
            if(item != null)
                item.FixQuestRewardInfos();
        }

    }


    /// <summary>
    /// Pays out the fixed rewards, clears this quest's marks from characters, sets DONE, refreshes
    /// the card if present and plays a success or fail sound.
    /// </summary>
    public void SupplyQuestReward()
    {
        QuestReward[] targetQuestRewards;
        string seSoundName;

        switch (_qDoneType)
        {
            case QuestDoneType.GREAT_SUCCESS:
                targetQuestRewards = _resultsOnGreatSuccess;
                seSoundName = "sfx_questcard_success";
                break;
            case QuestDoneType.SUCCESS:
                targetQuestRewards = _resultsOnSuccess;
                seSoundName = "sfx_questcard_success";
                break;
            case QuestDoneType.FAILED:
                targetQuestRewards = _resultsOnFailed;
                seSoundName = "sfx_questcard_fail";
                break;
            // An invalid done type sets ERROR and returns before any reward, state change or
            // sound.
            default:
                _state = QuestState.ERROR;
                seSoundName = "sfx_questcard_fail";
                Debug.Log("Error - Invalid QuestDoneState");
                return;
        }


        foreach (var item in targetQuestRewards)
        {
            if (item != null)
                item.ExecuteQuestReward();
        }

        CharacterManager.Instance.RemoveMarkedQuestFromRelatedCharacters(this);

        _state = QuestState.DONE;

        if(_questCard == null)
            Debug.Log("아마도 퀵로드 때 발생할 오류로 보인다.");

        // The null-conditional allows a quest with no card; the log above records when that
        // happens.
        _questCard?.UpdateCardUI();

        SoundManager.Instance.PlaySoundByName(seSoundName);
    }


    /// <summary>
    /// Init is skipped so the table parameters are not re-read; InitAtQuickLoad restores the
    /// condition from the save instead.
    /// </summary>
    QuestCondition MakeQuestCondition(SaveInfo_QuestCondition saveInfo)
    {
        QuestCondition newOne = MakeQuestActCondition(true);
        newOne.InitAtQuickLoad(this, saveInfo);
        return newOne;
    }


    /// <summary>
    /// Maps each condition type to its class. Some types share one class (FULLBOOKING and
    /// FULLBOOKING_SAME, HPN_DO and HPN_DO_BLACK), and an unmapped type returns null without Init.
    /// </summary>
    QuestCondition MakeQuestActCondition(bool forQuickLoad = false)
    {
        QuestCondition newOne;

        switch (_conditionType)
        {
            case QConditionType.VISIT_SUM:
                newOne = new QCondition_VisitSum();
                break;
            case QConditionType.NO_BATTLE:
                newOne = new QCondition_NoBattle();
                break;
            case QConditionType.BTCOUNTLESS:
                newOne = new QCondition_BTCountless();
                break;
            case QConditionType.NO_DOUBTALERT:
                newOne = new QCondition_NoDoubtAlert();
                break;
            case QConditionType.EARNGOLD:
                newOne = new QCondition_EarnGold();
                break;
            case QConditionType.PORTALACCIDENT:
                newOne = new QCondition_PortalAccident();
                break;
            case QConditionType.DUE_DILIGENCE:
                newOne = new QCondition_DueDiligence();
                break;
            case QConditionType.VISIT_MUST:
                newOne = new QCondition_VisitMust();
                break;
            case QConditionType.INCFAME:
                newOne = new QCondition_IncFame();
                break;
            case QConditionType.USESKILL:
                newOne = new QCondition_UseSkill();
                break;
            case QConditionType.VISIT_CAMPONLY:
                newOne = new QCondition_VisitCampOnly();
                break;
            case QConditionType.FULLBOOKING:
            case QConditionType.FULLBOOKING_SAME:
                newOne = new QCondition_FullBooking();
                break;
            case QConditionType.VISIT_RAREPLUS:
                newOne = new QCondition_VisitRarePlus();
                break;
            case QConditionType.ONLYCODE:
                newOne = new QCondition_OnlyCode();
                break;
            case QConditionType.NOTMISSED_FB:
                newOne = new QCondition_NotMissedFB();
                break;
            case QConditionType.VISIT_OR_NOT:
                newOne = new QCondition_VisitOrNot();
                break;
            case QConditionType.AVOID_DEATH:
                newOne = new QCondition_AvoidDeath();
                break;
            case QConditionType.VISIT_MSE:
                newOne = new QCondition_VisitMSE();
                break;
            case QConditionType.HAVEGOLD_FM:
                newOne = new QCondition_HaveGold_FM();
                break;
            case QConditionType.STAFF_USE:
                newOne = new QCondition_UseStaff();
                break;
            case QConditionType.HPN_DO:
            case QConditionType.HPN_DO_BLACK:
                newOne = new QCondition_UseHpn();
                break;
            case QConditionType.VISIT_GAP_LESS:
                newOne = new QCondition_VisitGap();
                break;
            case QConditionType.VISIT_RAREPLUS_FM:
                newOne = new QCondition_VisitRarePlus_FM();
                break;
            case QConditionType.VISIT_SUM_FM:
                newOne = new QCondition_VisitSum_FM();
                break;
            case QConditionType.VISIT_GROUP:
                newOne = new QCondition_VisitGroup();
                break;
            case QConditionType.CHKIN_SUITE:
                newOne = new QCondition_ChkinSuite();
                break;
            case QConditionType.BT_SUPPORT:
                newOne = new QCondition_BTSupport();
                break;
            case QConditionType.SOLDOUT_CB:
                newOne = new QCondition_SoldoutCB();
                break;
            case QConditionType.COURIER_CB_CHAP:
                newOne = new QCondition_CourierCB();
                break;
            case QConditionType.CHKIN_PERIOD:
                newOne = new QCondition_ChkinPeriod();
                break;
            default:
                return null;
        }

        // On a quick load, the caller initializes the condition from save data instead.
        if (!forQuickLoad)
            newOne.Init(this);

        return newOne;
    }

    /// <summary>
    /// Always returns a three-slot array. An empty or null input gives three nulls, and pieces
    /// beyond the third are ignored.
    /// </summary>
    QuestReward[] MakeQuestRewards(string value)
    {
        QuestReward[] result = new QuestReward[3];

        // 값이 비어있는지 체크
        if (string.IsNullOrEmpty(value))
            return result;

        // value로 문자열 배열 3개 반환(ex. 중급-상급-최상급 순)
        string[] subStrRewardInfos;
        subStrRewardInfos = value.Split(DIConstants.SeparatorChar);

        for (int ii = 0; ii < 3; ii++)
        {
            string dataRef;

            // A value with fewer than three pieces passes null for the missing slots. For example,
            // "A" looks up "A", then null twice.
            if (ii >= subStrRewardInfos.Length)
                dataRef = null;
            else
                dataRef = subStrRewardInfos[ii];

            QuestRewardData refData = TableDataManager.Instance.FindQuestRewardData(dataRef);

            // A slot whose lookup finds no reward data stays null; every consumer skips null
            // slots.
            if (refData == null)
            {
                result[ii] = null;
                continue;
            }

            QuestReward newReward;

            // Several token and ability types share one class, and NONE or any unlisted type gets
            // the base QuestReward.
            switch (refData.qRewardType)
            {
                case QuestRewardType.DOUBT:
                    newReward = new QuestReward_DoubtValue();
                    break;
                case QuestRewardType.DRAWHPNI:
                    newReward = new QuestReward_DrawHpnItem();
                    break;
                case QuestRewardType.DURABILITY:
                    newReward = new QuestReward_Durability();
                    break;
                case QuestRewardType.ETC:
                    newReward = new QuestReward_Etc();
                    break;
                case QuestRewardType.FAME:
                    newReward = new QuestReward_Fame();
                    break;
                case QuestRewardType.GAMEOVER:
                    newReward = new QuestReward_GameOver();
                    break;
                case QuestRewardType.GOLD:
                    newReward = new QuestReward_Gold();
                    break;
                case QuestRewardType.TOKEN_MOU:
                case QuestRewardType.TOKEN_SEA:
                case QuestRewardType.TOKEN_ALL:
                case QuestRewardType.TOKEN_FM:
                    newReward = new QuestReward_Tokens();
                    break;
                case QuestRewardType.ABIL_OPER:
                case QuestRewardType.ABIL_FOOD:
                case QuestRewardType.ABIL_SERV:
                case QuestRewardType.ABIL_ALL:
                    newReward = new QuestReward_Abil();
                    break;
                case QuestRewardType.COURIER_CB:
                    newReward = new QuestReward_CourierCB();
                    break;
                case QuestRewardType.NONE:
                default:
                    newReward = new QuestReward();
                    break;
            }

            newReward.Init(refData, this);
            result[ii] = newReward;
        }
        
        return result;
    }
    
    /// <summary>
    /// Needs the card to exist.
    /// </summary>
    public void RemoveQuest()
    {
        _questCard.ClearQuestItem();
    }

    // 특별 케이스 - 문자열 처리로 대응중이다.
    // 1) 0일차에 OnlyCode 등의 체크가 다회차로 수행되는 문제를 해결중
    // 2) 현재 턴 != 원본 데이터 체크 턴인 경우,
    // 즉 CheckAction 생성 후 이틀치 이상이 지나 교전 10회 Countless를 수행중인 등 Table 내부에 기록된 대상과 일치하지 않는 경우로 판단된다.
    // 여기서 확실하게 체크하기 어려우니 이렇게 처리하자.
    public void MakeQuestClearForSpecialEvent()
    {
        Debug.Log(string.Format("{0} {1} {2}", L10N_Title, _conditionType, _qDoneType));
        if (_conditionType != QConditionType.ONLYCODE) return;
        if (_qDoneType != QuestDoneType.NOT_YET) return;

        _qDoneType = QuestDoneType.SUCCESS;
        BeSucceeded();

        _questCard.UpdateCardUI();
    }
    /// <summary>
    /// Same gate as the clear variant, ending in failure.
    /// </summary>
    public void MakeQuestFailForSpecialEvent()
    {
        Debug.Log(string.Format("{0} {1} {2}", L10N_Title, _conditionType, _qDoneType));
        if (_conditionType != QConditionType.ONLYCODE) return;
        if (_qDoneType != QuestDoneType.NOT_YET) return;

        _qDoneType = QuestDoneType.FAILED;
        BeFailed();

        _questCard.UpdateCardUI();
    }

    // OnlyCode 전용 로직 - 실패 보상 데이터 중 Undefined Camp가 등록된 것이 있다면 Closed 캠프로 전환한다.
    public void DefinesUndefinedCampInFailedRewards(CampType targetCamp)
    {
        // Null reward slots are skipped; each remaining reward resolves its undefined camp to
        // targetCamp.
        foreach (var item in _resultsOnFailed)
        {
            if (item == null) continue;
            item.DefinesUndefinedCamp(targetCamp);
        }
    }

    // OnlyCode 전용 로직 - 실패 시 결과 설명 교체 기능
    public void ChangedResultDesc_Failed(string nextDescStrKey)
    {
        // Stores a localization key that StrResultDesc and StrResultDesc_Failed resolve when read.
        _strResultDesc_Failed = nextDescStrKey;
    }


    public bool IsEssential => _questGrade == QuestGrade.ESSENTIAL;
    public bool IsSuccess => _qDoneType == QuestDoneType.SUCCESS;
    public bool IsFailed => _qDoneType == QuestDoneType.FAILED;
    
    /// <summary>
    /// NOT_YET or any other value yields an empty string.
    /// </summary>
    public string StrResultDesc => _qDoneType switch
    {
        QuestDoneType.SUCCESS => Localization.Get(_strResultDesc_Success),
        QuestDoneType.GREAT_SUCCESS => Localization.Get(_strResultDesc_GreatSuccess),
        QuestDoneType.FAILED => Localization.Get(_strResultDesc_Failed),
        _ => "",
    };

    public string StrResultDesc_Failed => Localization.Get(_strResultDesc_Failed);

    /// <summary>
    /// Returns null while the quest is unresolved, so callers must handle a null array.
    /// </summary>
    public QuestReward[] RewardsOnResult => _qDoneType switch
    {
        QuestDoneType.SUCCESS => _resultsOnSuccess,
        QuestDoneType.GREAT_SUCCESS => _resultsOnGreatSuccess,
        QuestDoneType.FAILED => _resultsOnFailed,
        _ => null,
    };

    public QuestReward[] GetRewardsInfo(QuestDoneType type) => type switch
    {
        QuestDoneType.SUCCESS => _resultsOnSuccess,
        QuestDoneType.GREAT_SUCCESS => _resultsOnGreatSuccess,
        QuestDoneType.FAILED => _resultsOnFailed,
        _ => null,
    };

    /// <summary>
    /// 99 is the table's unlimited-duration value.
    /// </summary>
    public bool IsLimitedTurnQuest => _deadline == 99 ? false : true;

    /// <summary>
    /// The BTCOUNTLESS branch casts _checkAction, so it needs the condition to exist;
    /// MakeQuestActCondition creates QCondition_BTCountless for that type.
    /// </summary>
    public bool IsAboutNoBattle => 
        _conditionType == QConditionType.NO_BATTLE 
        || (_conditionType == QConditionType.BTCOUNTLESS ? ((QCondition_BTCountless)_checkAction).IsLastChance : false)
        || _conditionType == QConditionType.DUE_DILIGENCE;

    

    /// <summary>
    /// After a quick load, a card is recreated only for quests in progress or awaiting their
    /// result; undrawn and finished quests get none.
    /// </summary>
    public bool IsNeedShowingCardWhenQuickLoad
    {
        get
        {
            switch (_state)
            {
                case QuestState.IN_PROGRESS:
                case QuestState.RESULT:
                case QuestState.AFTER_RESULT:
                    Debug.Log(string.Format("NeedShowingCard - {0} {1}", _uName, _state));
                    return true;

                case QuestState.NOT_DRAW:
                case QuestState.DONE:
                default:
                    return false;
            }
        }
    }
}
