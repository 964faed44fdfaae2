/*
 * Runs the movement step of a turn. OnEnter computes paths, records whether a battle is pending,
 * resets tile occupancy, enables move skill and happening cards, refreshes the battle and spawn
 * info, and applies inn events. OnExecute turns the cards off, builds the pre-move list and starts
 * skill installation, whose completion callback clears _isSkillInstalling. CheckEndPhase then
 * gates the end of the phase in a fixed order: pre-moves done, installation done, every
 * character's action ended, skill-tile effects applied once, dialogue popup ended, and a short
 * delay elapsed.
 */
using UnityEngine;

public class Phase_Move : Phase
{
    private bool _isSkillInstalling = false;
    /// <summary>
    /// _wasPreMoveClear and _wasMoveClear latch once their wait has passed, so later CheckEndPhase
    /// calls skip rescanning the character lists; OnEnter resets both.
    /// </summary>
    private bool _wasPreMoveClear = false;
    private bool _wasMoveClear = false;
    private bool _beBattleOnEnter;
    /// <summary>
    /// Set in OnEnter and cleared right after the skill-tile effects run, so
    /// ExcuteEffectsAtMovePhase fires at most once per entry into the phase even though
    /// CheckEndPhase is called repeatedly.
    /// </summary>
    private bool _needExcuteOnSkillTiles = false;
    /// <summary>
    /// Seconds added from Time.deltaTime in CheckEndPhase once every other wait has passed; OnEnter
    /// resets it to 0.
    /// </summary>
    private float delayTime;

    public override PhaseType Type { get => PhaseType.Move; }
    public override bool IsRequireUserReady => true;
    public bool BeBattleOnEnter => _beBattleOnEnter;

    protected override void OnEnter()
    {
        CharacterManager.Instance.CalculatePathOnEnterMovePhase();
        // The result is kept in _beBattleOnEnter and exposed through BeBattleOnEnter.
        _beBattleOnEnter = CharacterManager.Instance.CheckOccurringBattle();
        _needExcuteOnSkillTiles = true;

        // must be after CheckOccurringBattle()
        RefTileMap.ResetCharactersOnTiles();

        SkillManager.Instance.EnableMoveSkillCards(true);
        StageView.Instance.UIHpnCardList.EnableHpnCards(true);
        StageView.Instance.StageRoomInfo.ShowBattleInfo();
        StageView.Instance.NextSpawnInfo.ShowNextSpawnInfos();

        // The return value is ignored here.
        PlayInnEventsOnEnter();

        _wasPreMoveClear = false;
        _wasMoveClear = false;
        delayTime = 0f;
    }

    protected override void OnExecute()
    {
        MouseControl.SetCursor(MouseCursorType.Loading);
        CharacterManager.Instance.SetupPreMoveCharacterList();
        SkillManager.Instance.EnableMoveSkillCards(false);
        // The flag is raised before the install call, so a completion callback that runs
        // synchronously inside InstallSkillsOnExcute still leaves it cleared rather than stuck at
        // true.
        _isSkillInstalling = true;

        SkillManager.Instance.InstallSkillsOnExcute(PhaseType.Move, () => { _isSkillInstalling = false; });
        StageView.Instance.UIHpnCardList.EnableHpnCards(false);

        // if battle occurs
        if (CharacterManager.Instance.BeInBattle)
            BattleManager.Instance.CalculateWinRateWithBattleSkill();
    }

    protected override void OnQuit()
    {
        InnEventManager.Instance.CheckEventTriggerOnly_OnQuit_Move();
        if (StageView.Instance.IsFreeMode)
            FM_StageManager.Instance.UpdateSignObjStateAtEntrance();
        else
            StageManager.Instance.UpdateSignObjStateAtEntrance();
    }

    public override bool CheckEndPhase()
    {
        // wait for pre-moving characters
        if (!_wasPreMoveClear)
        {
            foreach (CharacterInStage ch in CharacterManager.Instance.CharactersInPreMove)
            {
                if (ch.ActionController.IsNeedPreMove)
                    return false;
            }
        }
        // Reached only when no pre-move character still reports IsNeedPreMove, or when the latch
        // was already set.
        _wasPreMoveClear = true;

        // wait for skill installation to end
        if (_isSkillInstalling)
            return false;
        // Runs on every call that gets past the installation wait, including calls that later
        // return false while characters are still moving.
        CharacterManager.Instance.PreMovingIsOver(this.CurPeriod);

        if (!_wasMoveClear)
        {
            // wait for all characters to finish moving.
            foreach (CharacterInStage unit in CharacterManager.Instance.Characters)
            {
                if (!unit.ActionController.IsEndAction) return false;
            }

            // The moving sound is stopped only once, on the call where every character first
            // reports IsEndAction.
            SoundManager.Instance.StopMovingSound();
        }
        _wasMoveClear = true;

        if (_needExcuteOnSkillTiles)
        {
            RefSkillTileMap.ExcuteEffectsAtMovePhase();
            _needExcuteOnSkillTiles = false;
        }

        // Skill-tile effects are applied before this wait, so they run even while a dialogue is
        // still open.
        if (!DialoguePortraitPopup.Instance.isEnd)
            return false;

        // The delay starts counting only after the dialogue has ended; at 60 frames per second
        // (deltaTime about 0.0167) this takes about 12 more calls before the method returns true.
        if(delayTime < 0.2f)
        {
            delayTime += Time.deltaTime;
            return false;
        }

        return true;
    }

    /// <summary>
    /// In story mode it first asks InnEventManager for an on-enter move event and stops there if
    /// one is found. Otherwise, and always in free mode, it collects event names from the turn's
    /// timetable, from just-drawn quests and from just-drawn happening cases, then applies them.
    /// Returns true when any event was applied.
    /// </summary>
    protected override bool PlayInnEventsOnEnter()
    {
        bool isFreeMode = StageView.Instance.IsFreeMode;
        if (!isFreeMode && InnEventManager.Instance.CheckEvent_OnEnter_Move())
        {
            return true;
        }
        else
        {
            System.Collections.Generic.List<string> events = new System.Collections.Generic.List<string>();

            // The turn counters are read as 1-based: turn 1 reads entry 0 of the timetable.
            string innEvents = isFreeMode ? FM_StageManager.Instance.SpecDiagEventTimeTable[FM_StageManager.Instance.TurnCountOnWeek - 1] 
                    : StageManager.Instance.SpecDiagEventTimeTable[StageManager.Instance.TurnCount - 1];
            if (!string.IsNullOrEmpty(innEvents))
            {
                // One timetable entry can hold several event names joined by
                // DIConstants.SeparatorChar; each piece becomes its own event.
                string[] temp = innEvents.Split(DIConstants.SeparatorChar);
                for (int i = 0; i < temp.Length; i++)
                {
                    events.Add(temp[i]);
                }
            }

            // Only quests whose NoticeEventName resolves to inn event data are kept, and a null
            // name is looked up as an empty string. A null JustDrawedQuests list leaves quests
            // null, and this source is skipped.
            var quests = QuestManager.Instance.JustDrawedQuests?.FindAll(x => TableDataManager.Instance.FindInnEventData(x.NoticeEventName ?? "") != null);
            if (quests != null)
            {
                foreach (var quest in quests)
                {
                    events.Add(quest.NoticeEventName);
                }
            }

            var userHpns = HappeningCaseManager.Instance.JustDrawedHpnCases?
                .FindAll(x => TableDataManager.Instance.FindInnEventData(x.NoticeEventName ?? "") != null);
            if (userHpns != null)
            {
                foreach (var hpn in userHpns)
                {
                    events.Add(hpn.NoticeEventName);
                }
            }

            // Events are applied in the order they were gathered: timetable entries first, then
            // quest notices, then happening notices.
            if (events.Count > 0)
            {
                foreach (var ev in events)
                {
                    InnEventManager.Instance.ApplyInnEventsOnStage(ev);
                }
                return true;
            }
        }

        return false;
    }
}
