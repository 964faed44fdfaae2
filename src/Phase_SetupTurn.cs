/*
 * Prepares a new turn. OnEnter checks for a fame tier upgrade on turn 1, registers facility use
 * and happenings, and sets up daily events, skills, quests, happening cases, the spawn timetable
 * and weather. When a fame upgrade occurs, the popup's close callback refreshes the camp fame UI
 * and calls ExecuteAction. PlayStartPhaseEffect plays the timeline and the day and turn banners.
 * OnExecute spawns characters and runs turn-start side effects (lightning tiles, rumor doubt,
 * scripted story objects) whose results decide whether CheckEndPhase also waits for the camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class Phase_SetupTurn : Phase
{
    private bool _isRequiresUserReady;
    /// <summary>
    /// PlayStartPhaseEffect resets _needsForWait and _isOccurUnitDeath. The lightning-tile getter
    /// sets _isOccurUnitDeath when a character dies, and ExecuteEtcActionThatMustWait combines it
    /// into _needsForWait.
    /// </summary>
    private bool _needsForWait = false;
    private bool _isOccurUnitDeath = false;
    private bool _chkEndPhase;
    private bool _needToShowFamePopup_Sea;
    private bool _needToShowFamePopup_Mou;

    /// <summary>
    /// Seconds accumulated by CheckEndPhase since OnEnter reset it.
    /// </summary>
    private float _deltaTime;

    public override PhaseType Type { get => PhaseType.SetupTurn; }
    public override bool IsRequireUserReady => _isRequiresUserReady;


    protected override void OnEnter()
    {
        _deltaTime = 0f;
        _needToShowFamePopup_Sea = false;
        _needToShowFamePopup_Mou = false;
        // This must run before the popup check below, because it sets both fame popup flags;
        // IsRequireUserReady is true only when one of them is set.
        _isRequiresUserReady = CheckToUpgradeFame();
        RegisterUsingFacilitiesAndHpns();

        if (!StageView.Instance.IsFreeMode)
            StageManager.Instance.SetUpDailyEventOnSetupTurn();

        SkillManager.Instance.SetHpnMoveSkillsOnStage();
        SkillManager.Instance.ReplaceBeUpgradedSkillForFreeMode();
        InnManagerOnStage.Instance.ResetReferenceValuesOnEachTurn();
        QuestManager.Instance.DrawQuestItemAndCreateQuestCardOnThisTurn();
        HappeningCaseManager.Instance.DrawHpnCaseAndCreatHpnCardOnThisTurn();
        SpawnManager.Instance.AddCharactersToSpawnTimeTableBySupEffectsOnInn();

        WeatherManager.Instance.CreateWeatherEffect();

        // Fame upgrade popup after calc stat point
        if (_needToShowFamePopup_Sea || _needToShowFamePopup_Mou)
        {
            System.Action callback = () =>
            {
                if (_needToShowFamePopup_Mou)
                    StageView.Instance.CampStatInfo_Forest.RefreshFameUIWhenUpgrade();
                if (_needToShowFamePopup_Sea)
                    StageView.Instance.CampStatInfo_Seaside.RefreshFameUIWhenUpgrade();

                ExecuteAction();
            };
            FameTierUpgradePopup.Instance.ShowFameInfo(_needToShowFamePopup_Sea, _needToShowFamePopup_Mou, callback);
        }
    }
    protected override void OnQuit() { }
    protected override void OnExecute()
    {
        SpawnManager.Instance.SpawnCharactersOnThisTurn();
        ExecuteEtcActionThatMustWait();
    }
    public override void PlayStartPhaseEffect(System.Action callback)
    {
        _needsForWait = false;
        _isOccurUnitDeath = false;

        // playEffectTimeTable
        StageView.Instance.uiTimelineTable.PlayMovingTimeline(CurTurnCount);

        // In the MORNING period the day banner plays first and chains to the turn banner. Other
        // periods play only the turn banner. In both cases callback is handed on to
        // TurnInfoMsg.Play.
        if (CurPeriod == PeriodOfDay.MORNING)
        {
            PlayDayInfo(callback);
            StageView.Instance.UIQuestCardList.EmphasizeQuestCards();
        }
        else
        {
            PlayTurnInfo(callback);
        }

        // playUIEffect
        StageView.Instance.skillCardListForMoveAndBattle.UpdateSkillCardUI();
        HappeningCaseManager.Instance.UpdateAllHpnCardUI();

        // to support icon info
        StageView.Instance.UIInnSupEffectIconList.SetSupEffectIcons();
        RefSkillTileMap.UpdateAreaRemainTurnInfo();

        MouseControl.SetCursor(MouseCursorType.FinishLoading);

        if(StageView.Instance.IsFreeMode)
            FM_StageManager.Instance.UpdateSignObjStateAtEntrance();
        else
            StageManager.Instance.UpdateSignObjStateAtEntrance();
    }

    private void PlayDayInfo(System.Action callback)
    {
        Transform go = UILoader.SpawnByPath("Prefabs/Effects/DayInfoEffect");
        go.transform.position = Vector3.zero;
        go.transform.localScale = Vector3.one;

        go.GetComponent<DayInfoMsg>().Play(CurDayCount, () => { PlayTurnInfo(callback); });
    }

    private void PlayTurnInfo(System.Action callback)
    {
        Transform turnInfoEffect = UILoader.SpawnByPath("Prefabs/Effects/TurnInfoEffect");

        // When the banner cannot be spawned, callback is not passed on, so whatever it would
        // trigger does not run from here.
        if (turnInfoEffect == null)
        {
            return;
        }

        turnInfoEffect.transform.position = Vector3.zero;
        turnInfoEffect.transform.localScale = Vector3.one;

        turnInfoEffect.GetComponent<TurnInfoMsg>().Play(CurTurnCount, callback);
    }

    /// <summary>
    /// Applies every MoveSkill component on the happening skill object to each non-null character
    /// on stage.
    /// </summary>
    private void CreateGlobalSkill()
    {
        MoveSkill[] skills = StageView.Instance.skillComponentsForHappening.GetComponents<MoveSkill>();
        if (skills == null)
        {
            return;
        }

        foreach (var ch in CharacterManager.Instance.Characters)
        {
            if (ch == null)
            {
                continue;
            }

            foreach (var skill in skills)
            {
                if (skill != null)
                {
                    skill.ApplyGlobalSkillToCharacter(ch);
                }
            }
        }
    }

    /// <summary>
    /// Acts only on turn 1. The upgrade tuple's Item1 is the forest (Mou) result and Item2 is the
    /// seaside (Sea) result. For example, (true, false) sets only the Mou popup flag and returns
    /// true.
    /// </summary>
    private bool CheckToUpgradeFame()
    {
        if (CommonMethods.CurTurnCount != 1)
            return false;

        bool isUpgradedSea = false;
        bool isUpgradedMou = false;
        if(!StageView.Instance.IsFreeMode)
        {
            var tuple = StageManager.Instance.TryToUpgradeFameTier();
            isUpgradedSea = tuple.Item2; isUpgradedMou = tuple.Item1;
        }
        else
        {
            var tuple = FM_StageManager.Instance.TryToUpgradeFameTier();
            isUpgradedSea = tuple.Item2; isUpgradedMou = tuple.Item1;
        }

        _needToShowFamePopup_Mou = isUpgradedMou;
        _needToShowFamePopup_Sea = isUpgradedSea;
        return _needToShowFamePopup_Mou || _needToShowFamePopup_Sea;
    }

    private void RegisterUsingFacilitiesAndHpns()
    {
        CharacterManager.Instance.RegisterUsingFacilitiesByStayingUnit();
        HappeningCaseManager.Instance.CalculateReactHpnCase();
    }

    private void ExecuteEtcActionThatMustWait()
    {
        // Order matters: the skill-tile getter runs first because it can set _isOccurUnitDeath,
        // which is read on the next line but one.
        var resultSkillTile = ExecuteOccuringSomethingOnSkillTile;
        var resultPushInnStat = ExecuteInnStatusVariationBySupFx;
        var resultT05Motion = ExecuteT05MotionOnStoryMode;

        _needsForWait = resultSkillTile || _isOccurUnitDeath || resultPushInnStat || resultT05Motion;
    }

    /// <summary>
    /// The Mou rumor is checked first, so when both rumor types are present only Mou receives doubt
    /// this turn. Doubt is RemainedTurn × ((int)difficulty + 1), scaled by name: Rumor1 ×1, Rumor2
    /// ×1.5 rounded, Rumor3 ×3. For example, RemainedTurn 3 with difficulty value 1 gives 6, and
    /// Rumor2 gives 9. RemainedTurn 1 with difficulty value 2 gives 3, and Rumor2 gives 4.5, which
    /// Mathf.RoundToInt rounds to the even value 4.
    /// </summary>
    private bool ExecuteInnStatusVariationBySupFx
    {
        get
        {
            DifficultyType difficulty = StageView.Instance.IsFreeMode 
                ? FM_StageManager.Instance.Difficulty : RecordDataManager.Instance.GetCurDifficulty;
            if (InnManagerOnStage.Instance.SupFXsOnInn.Exists((x) => { return x.SupType == SupportType.I_RUMORDOUBT_M; }))
            {
                var supFx = InnManagerOnStage.Instance.SupFXsOnInn.Find((x) => { return x.SupType == SupportType.I_RUMORDOUBT_M; });
                int doubtSize = supFx.RemainedTurn * ((int)difficulty + 1);
                if (supFx.UName.Contains("Rumor1"))
                    doubtSize *= 1;
                else if (supFx.UName.Contains("Rumor2"))
                    doubtSize = Mathf.RoundToInt(doubtSize * 1.5f);
                else if (supFx.UName.Contains("Rumor3"))
                    doubtSize *= 3;

                InnManagerOnStage.Instance.CampStat_Mou.AddDirectlyDoubt(doubtSize);
                return true;
            }
            else if (InnManagerOnStage.Instance.SupFXsOnInn.Exists((x) => { return x.SupType == SupportType.I_RUMORDOUBT_S; }))
            {
                var supFx = InnManagerOnStage.Instance.SupFXsOnInn.Find((x) => { return x.SupType == SupportType.I_RUMORDOUBT_S; });
                int doubtSize = supFx.RemainedTurn * ((int)difficulty + 1);
                if (supFx.UName.Contains("Rumor1"))
                    doubtSize *= 1;
                else if (supFx.UName.Contains("Rumor2"))
                    doubtSize = Mathf.RoundToInt(doubtSize * 1.5f);
                else if (supFx.UName.Contains("Rumor3"))
                    doubtSize *= 3;

                InnManagerOnStage.Instance.CampStat_Sea.AddDirectlyDoubt(doubtSize);
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Handles R_BEDEATH tiles whose area has exactly one turn left. For each tile the camera tilts
    /// to its row. Characters on that row die by lightning; an empty lightning-row tile instead
    /// shows a bolt on a random lane. Lightning-row skills are removed after handling whether or
    /// not anyone died. Returns true if any death or bolt occurred.
    /// </summary>
    private bool ExecuteOccuringSomethingOnSkillTile
    {
        get
        {
            // When FindSkillTiles returns null, the null-conditional leaves the list null and the
            // getter returns false.
            var skillTileList = RefSkillTileMap.FindSkillTiles(SupportType.R_BEDEATH)?.FindAll(x => x.RefSkillOnTile.RemainedTurnForArea == 1);
            if (skillTileList == null || skillTileList.Count == 0)
                return false;

            bool result = false;
            for (int i = 0;  i < skillTileList.Count; i++)
            {
                CommonMethods.TiltCameraToRow(skillTileList[i].CloseTileRow);

                List<CharacterInStage> list = CharacterManager.Instance.GetCharactersOnRow(skillTileList[i]);
                if (list?.Count > 0)
                {
                    // 캐릭터 있음
                    for (int j = 0; j < list.Count; j++)
                        list[j].DieOnStage(DeathType.LIGHTNING);

                    // Called once per tile with victims, not once per character.
                    QuestManager.Instance.Check_AvoidDeath(2);

                    var cam = Camera.main.GetComponent<CameraControl>();
                    if (cam != null)
                        cam.PlayCameraEffect(CameraEffectType.THUNDERBOLT);

                    _isOccurUnitDeath = true;
                    result = true;
                }
                else
                {
                    // 그냥 번개일 땐 번개치는 이펙트 위치 다르게 배치해서 보이게
                    if (skillTileList[i].RefSkillOnTile.UName == "mSkill_Wea_LightningRow")
                    {
                        int row = skillTileList[i].CloseTileRow;
                        int laneLength = 3;
                        // Random.Range with int arguments excludes the upper bound, so the lane is
                        // 0, 1 or 2.
                        int rnd = Random.Range(0, laneLength);

                        Debug.Log("그냥 번개 치는 곳 & lane 개수 조심하기");

                        var go = UILoader.SpawnByPath("Prefabs/Effects/VfxThunderboltOnStage");
                        go.transform.position = RefTileMap.GetTile(skillTileList[i].Camp, row, rnd).transform.position;
                        go.transform.localScale = Vector3.one;
                        // The effect despawns itself through the auto-destruct callback; if that
                        // component is missing, the null-conditional skips the registration.
                        go.GetComponent<CFX_AutoDestructShuriken>()?.SetCallbackAction(effectObj => { UILoader.Despawn(effectObj.transform); });

                        var cam = Camera.main.GetComponent<CameraControl>();
                        if (cam != null)
                            cam.PlayCameraEffect(CameraEffectType.THUNDERBOLT);

                        result = true;
                    }
                }

                if(skillTileList[i].RefSkillOnTile.UName == "mSkill_Wea_LightningRow")
                    SkillManager.Instance.RemoveSpecificWeatherSkill(skillTileList[i].RefSkillOnTile);
            }

            return result;
        }
    }

    /// <summary>
    /// Story mode only: stages 18 and 36 trigger on turn 6, and stage 19 triggers on turns 6 and 9.
    /// Returns true only when CreateObjectsForEvent succeeds, after the camera tilts to row 11.
    /// </summary>
    private bool ExecuteT05MotionOnStoryMode
    {
        get
        {
            if (StageView.Instance.IsFreeMode)
                return false;

            int eventWeekNum = 0;
            switch (StageManager.Instance.CurWeekInitData.stageNumber)
            {
                case 18: if (StageManager.Instance.TurnCount == 6) { eventWeekNum = 18; } break;
                case 19: if (StageManager.Instance.TurnCount == 6) { eventWeekNum = 19; } else if (StageManager.Instance.TurnCount == 9) { eventWeekNum = 19; } break;
                case 36: if (StageManager.Instance.TurnCount == 6) { eventWeekNum = 36; } break;
            }

            if (eventWeekNum != 0 && StageManager.Instance.CreateObjectsForEvent(eventWeekNum))
            {
                CommonMethods.TiltCameraToRow(11);
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// _deltaTime counts from OnEnter, so at 60 frames per second at least about 18 calls return
    /// false. After that the method waits for the timeline, for the camera to stop moving only when
    /// _needsForWait is set, and for every character's CurDeathType to return to NONE, which holds
    /// the phase while lightning deaths play out.
    /// </summary>
    public override bool CheckEndPhase()
    {
        _deltaTime += Time.deltaTime;

        if (_deltaTime < 0.3f)
            return false;

        if (!StageView.Instance.uiTimelineTable.IsEndAction)
            return false;

        if (_needsForWait)
        {
            CameraControl cam = Camera.main.GetComponent<CameraControl>();
            if (cam != null && cam.isCameraMoving)
                return false;
        }

        foreach (CharacterInStage c in CharacterManager.Instance.Characters)
        {
            if (c.CurDeathType != DeathType.NONE)
                return false;
        }

        return true;
    }
}
