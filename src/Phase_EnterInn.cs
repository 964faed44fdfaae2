/*
 * Runs the phase in which units reach the inn. OnEnter takes the battle-ready characters and
 * remembers the camp of the first one ready to enter. For each entering mountain or seaside unit
 * it shows a popup for staying units, and it starts one portal animation for the whole phase. It
 * then lets staying visitors claim vacant rooms and records the camp of a rejected one.
 * CheckEndPhase is polled until every unit has finished acting and the portal animation call
 * succeeds. After that it plays at most one batch of story inn events per phase and waits for the
 * dialogue popup to close. OnExecute may schedule a heat wave happening for the next turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class Phase_EnterInn : Phase
{
    /// <summary>
    /// Filled in OnEnter and cleared by CheckEndPhase once the portal animation call succeeds, so
    /// later polls skip the per-unit wait.
    /// </summary>
    private List<CharacterInStage> _characters;
    private bool _isNobodyEnterInnOnThisTurn;

    /// <summary>
    /// Set on the first poll that finds a story event, so PlayInnEventsOnExecuteAfterUnitEnterInn
    /// runs at most once per phase.
    /// </summary>
    private bool _hasInnEventOnExecute;
    private bool _isOnPlayingInnEventOnExcute;

    private bool _isOnPlayingEnterInn;

    /// <summary>
    /// Camp of the first character that is ready to enter, or NONE; it selects the heat wave
    /// happening and the stage 10 portal event.
    /// </summary>
    private CampType _curEnterCamp = CampType.NONE;
    private CampType _occurRejectCamp = CampType.NONE;

    public CampType OccurRejectCamp => _occurRejectCamp;

    public override PhaseType Type => PhaseType.EnterInn;

    /// <summary>
    /// Set in OnEnter when the unstable portal support effect is present while a unit enters; only
    /// the stage 10 event branch reads it.
    /// </summary>
    private bool _occurPotalError = false;

    /// <summary>
    /// Resets every per-phase flag first, because the same instance is entered again on each turn.
    /// </summary>
    protected override void OnEnter()
    {
        _hasInnEventOnExecute = false;
        _isOnPlayingInnEventOnExcute = false;
        _isOnPlayingEnterInn = false;
        _occurPotalError = false;

        _characters = CharacterManager.Instance.GetBattleReadyCharacters;
        // An empty list means nobody enters this turn.
        _isNobodyEnterInnOnThisTurn = _characters.Count > 0 ? false : true;
        // Find returns the first match, so with units from both camps the earlier one in the list
        // decides the camp.
        _curEnterCamp = _characters.Exists(x => x.ReadyToEnter) ? _characters.Find(x => x.ReadyToEnter).Camp : CampType.NONE;

        // Guards the portal animation so that only the first entering unit starts it, even when
        // several units enter.
        bool pTrigger = false;
        foreach (CharacterInStage c in _characters)
        {
            if (c != null && c.ReadyToEnter)
            {
                Action callback;

                switch (c.Camp)
                {
                    case CampType.MOUNTAIN:
                        // The popup callback clears this flag; non-staying units never show the
                        // popup, so for them it stays set.
                        _isOnPlayingEnterInn = true;
                        if (c.NoStayType == NoStayType.STAY)
                        {
                            callback = () => { _isOnPlayingEnterInn = false; };
                            EnterInnInfoPopup.Instance.ShowEnterInnPopup(CampType.MOUNTAIN, true, callback);
                        }

                        if (!pTrigger)
                        {
                            // With the unstable portal effect the mountain and seaside cases swap
                            // the animation arguments they pass, and the phase records a portal
                            // error.
                            if (HasUnstabledPortal)
                            {
                                _occurPotalError = true;
                                InnManagerOnStage.Instance.SetPortalAnimation(2);
                            }
                            else
                            {
                                InnManagerOnStage.Instance.SetPortalAnimation(3);
                            }
                            pTrigger = true;
                        }
                        break;

                    case CampType.SEASIDE:
                        _isOnPlayingEnterInn = true;

                        if (c.NoStayType == NoStayType.STAY)
                        {
                            callback = () => { _isOnPlayingEnterInn = false; };
                            EnterInnInfoPopup.Instance.ShowEnterInnPopup(CampType.SEASIDE, true, callback);
                        }

                        if (!pTrigger)
                        {
                            if (HasUnstabledPortal)
                            {
                                _occurPotalError = true;
                                InnManagerOnStage.Instance.SetPortalAnimation(3);
                            }
                            else
                            {
                                InnManagerOnStage.Instance.SetPortalAnimation(2);
                            }
                            pTrigger = true;
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        // 빈 방이 있을 경우, 빈 방에 들어갈 수 있는 캐릭터를 체크
        List<CharacterInStage> visitorsWantToDwell = CharacterManager.Instance.Characters.FindAll(x => x.ReadyToEnter && x.NoStayType == NoStayType.STAY);
        // The rejected camp below is read from IsRejected after this vacancy pick has run.
        CharacterManager.Instance.PickVisitorsForVacancy(visitorsWantToDwell);

        //거절된 해당 캐릭터들의 캠프 정보 받아오기
        _occurRejectCamp = 
        (visitorsWantToDwell.Count > 0) ?
            (visitorsWantToDwell.Exists(x => x.IsRejected) ? visitorsWantToDwell.Find(x => x.IsRejected).Camp : CampType.NONE)
            : CampType.NONE;

        //거절된 방문자 리스트 제거 후 진행
        visitorsWantToDwell = CharacterManager.Instance.Characters.FindAll(x => x.ReadyToEnter && x.NoStayType == NoStayType.STAY && !x.IsRejected);
        // This list is rebuilt without rejected visitors, so only accepted staying visitors can
        // claim story-reserved rooms.
        InnTileManager.Instance.PickVisitorForReservedRoomForStory(visitorsWantToDwell);

        //Stage Info Window 비전투상태로 전환
        StageView.Instance.StageRoomInfo.HideObjBattle();
    }

    protected override void OnQuit()
    {
    }

    protected override void OnExecute()
    {
        // A heat wave happening is possible only outside the night period, on a heat wave turn,
        // and when a unit entered from either camp.
        if (CurPeriod != PeriodOfDay.NIGHT)
        {
            if (WeatherManager.Instance.WeatherTypeOnThisTurn == WeatherType.HEATWAVE)
            {
                if (_curEnterCamp == CampType.MOUNTAIN || _curEnterCamp == CampType.SEASIDE)
                {
                    // Random.Range with integers excludes the upper bound, so 33 of the values
                    // 0..99 pass, which is about a 33 percent chance.
                    if (UnityEngine.Random.Range(0, 100) < 33)
                    {
                        string heatWaveCase = (_curEnterCamp == CampType.MOUNTAIN) ? "hpn_weather_heatwaveM" : "hpn_weather_heatwaveS";
                        // The happening is added for the next turn, CurTurnCount + 1.
                        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable(heatWaveCase, CurTurnCount + 1);
                    }
                }

            }
        }
    }

    public override bool CheckEndPhase()
    {
        // Any unit still acting keeps the phase open; null entries are skipped.
        foreach (CharacterInStage a in _characters)
        {
            if (a != null && !a.ActionController.IsEndAction)
            {
                return false;
            }
        }

        // This update runs again on every poll until the portal animation call below succeeds.
        if (StageView.Instance.IsFreeMode) FM_StageManager.Instance.UpdateSignObjStateAtEntrance();
        else StageManager.Instance.UpdateSignObjStateAtEntrance();

        // A false result ends this poll before the list is cleared, so the phase keeps polling
        // until the animation call succeeds.
        if (!InnManagerOnStage.Instance.SetPortalAnimation(1))
        {
            return false;
        }

        SoundManager.Instance.StopMovingSound();

        //인스턴스 데이터 초기화 
        _characters.Clear();

        // The story event check runs only once; later polls only wait for the dialogue that it
        // started.
        if (_hasInnEventOnExecute == false)
        {
            _isOnPlayingInnEventOnExcute = PlayInnEventsOnExecuteAfterUnitEnterInn();
        }

        if (_isOnPlayingInnEventOnExcute == true)
        {
            _hasInnEventOnExecute = true;

            // The phase stays open while the dialogue popup is still playing.
            if (DialoguePortraitPopup.Instance.isEnd == true)
                _isOnPlayingInnEventOnExcute = false;
            else
                return false;
        }

        return true;
    }

    /// <summary>
    /// True when any support effect on the inn is the unstable portal type; an empty list gives
    /// false.
    /// </summary>
    private bool HasUnstabledPortal
    {
        get
        {
            foreach (SupportEffect effect in InnManagerOnStage.Instance.SupFXsOnInn)
            {
                if (effect.SupType == SupportType.I_UNSTABLEPORTAL)
                {
                    return true;
                }
            }

            return false;
        }
    }

    private bool PlayInnEventsOnExecuteAfterUnitEnterInn()
    {
        // Free mode has no story inn events here.
        if (StageView.Instance.IsFreeMode) return false;

        switch (RecordDataManager.Instance.CurStageNum)
        {
            case 9:
                {
                    // For stage 9 this branch only shortens the happening to zero turns; it does
                    // not return, so the general event check below still runs.
                    if (QuestManager.Instance.IsSucceededQuest("goal_t03S01_3") && !StageManager.Instance.IsOccuredEvent("w09_stage_05"))
                    {
                        HappeningCase hpn = HappeningCaseManager.Instance.FindInProgressHpnItem("hpn_goMeet_specT03_choice1");
                        if (hpn != null) hpn.ChangeRemainTurnToZero();
                    }
                    break;
                }

            case 10:
                {
                    if (_occurPotalError)
                    {
                        CampType campThisTurn = InnManagerOnStage.Instance.VictimCampThisTurnByPortalAccident;
                        // With no victim camp this turn the entering camp picks the event;
                        // otherwise the victim camp picks it.
                        if (campThisTurn == CampType.NONE)
                        {
                            switch (_curEnterCamp)
                            { 
                                case CampType.MOUNTAIN:
                                    return InnEventManager.Instance.ApplyInnEventsOnStage("w10_stage_08Ba");
                                                                
                                case CampType.SEASIDE:
                                    return InnEventManager.Instance.ApplyInnEventsOnStage("w10_stage_08Bb");
                                
                                default: break;
                            }
                        }
                        else
                        {
                            switch (campThisTurn)
                            {
                                case CampType.MOUNTAIN:
                                    return InnEventManager.Instance.ApplyInnEventsOnStage("w10_stage_08Aa");

                                case CampType.SEASIDE:
                                    return InnEventManager.Instance.ApplyInnEventsOnStage("w10_stage_08Ab");

                                default: break;
                            }
                        }
                    }
                    break;
                }

            case 11:
                {
                    if (StageManager.Instance.IsOccuredEvent("w11_stage_03")
                        && !QuestManager.Instance.IsSucceededQuest("goal_t03S03_2"))
                    {
                        List<CharacterInStage> entered_characetrs = CharacterManager.Instance.FindVisitorsInStayingCurPeriod();
                        // The exact skin name is tested first, because the prefix test below also
                        // matches it.
                        if (entered_characetrs.Exists(x => x.UName == "turtleN01_T03_Skin2"))
                        {
                            return InnEventManager.Instance.ApplyInnEventsOnStage("w11_stage_05s");
                        }
                        else if (entered_characetrs.Exists(x => x.UName.Contains("turtleN01_T03_")))
                        {
                            return InnEventManager.Instance.ApplyInnEventsOnStage("w11_stage_05h");
                        }
                    }
                    break;
                }
        }

        // Stages without a matching story case, and cases that fall through, use the general entry
        // event check.
        if (InnEventManager.Instance.CheckEvent_OnExecuteAfterUnitEnterInn_EnterInn()) { return true; }

        return false;
    }
}
