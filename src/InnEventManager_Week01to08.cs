using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 이벤트 함수명 생성시 주의사항. 
/// 이벤트함수명은 대상이될 다이얼로그의 아이디값 + 함수의 목적(_E:바로실행 or _P:스킵실행) 으로 구성된다.
/// - 그러므로 다이얼로그 아이디값은 반드시 '대문자'로 시작해야하며, 이것은 C#의 함수 파라미터 규칙에 위배된다.(강제로 실행하기 위해 reflection을 사용)
/// - 그래서 Dialog 파일에서 이벤트호출시 쌍따옴표로 감싸준다 {execute "SInnE_eventW03_S_S1A"}
/// </summary>
public partial class InnEventManager
{
    #region 4주차 EX 스토리 이벤트

    /// <summary>
    /// Queues one officer visit per camp, with the more famous camp first. It arrives next turn,
    /// and the other camp arrives four turns after that (week turn +1 and +5). Each visitor gets
    /// four move-skill effects and a sudden quest on its arrival turn. On equal fame tiers the
    /// mountain is not more famous, so seaside goes first: with tiers 2 and 2, campArr is {SEASIDE,
    /// MOUNTAIN}.
    /// </summary>
    void SInnE_FM_speEX_01()
    {
        CampStatOnStage mouStat = InnManagerOnStage.Instance.CampStat_Mou;
        CampStatOnStage seaStat = InnManagerOnStage.Instance.CampStat_Sea;

        bool mouIsMoreFamousThanSea = mouStat.CurFameTier > seaStat.CurFameTier;
        CampType[] campArr = { mouIsMoreFamousThanSea ? CampType.MOUNTAIN : CampType.SEASIDE,
                               mouIsMoreFamousThanSea ? CampType.SEASIDE : CampType.MOUNTAIN };

        Debug.Log($"More Famous MOU? [{mouIsMoreFamousThanSea}] -> {campArr[0]} / {campArr[1]}");

        // turns[i] lines up with campArr[i], so the leading camp takes the earlier turn.
        int[] turns = { FM_StageManager.Instance.TurnCountOnWeek + 1, FM_StageManager.Instance.TurnCountOnWeek + 5 };
        string[] charIdArr = { "officerM_FM_sprEX1", "officerS_FM_sprEX1" };
        string[] questIdArr = { "goal_fm_sprEX_01_M", "goal_fm_sprEX_01_S" };
        string[] mseArr = { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "" };

        // 우세한 쪽을 먼저 스폰하고
        for (int i = 0; i < campArr.Length; i++)
        {
            if (campArr[i] == CampType.NONE) continue;

            // 우세진영에 따라 스폰캐릭터, 돌발퀘스트, 이벤트정보 결정
            string charId = (campArr[i] == CampType.MOUNTAIN) ? charIdArr[0] : charIdArr[1];
            // Slot 3 of the shared effect array is rewritten for each camp before that camp's
            // reservations, so the loop below must finish for one camp before the next iteration
            // overwrites it.
            mseArr[3] = (campArr[i] == CampType.MOUNTAIN) ? "mse_fm_EnterHpn_sprEX1_b1m" : "mse_fm_EnterHpn_sprEX1_b1s";
            string questId = (campArr[i] == CampType.MOUNTAIN) ? questIdArr[0] : questIdArr[1];

            // 스폰할 캐릭터 지정
            string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turns[i], charId, campArr[i]);

            // 지정한 캐릭터에 이벤트 스폰정보 추가
            CharacterSpawnData findData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[0]);
            // All four effect names are looked up and reserved, including the camp-specific entry
            // in slot 3.
            foreach (string mseUName in mseArr)
            {
                findData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
            }

            // 해당턴에 돌발퀘스트 아이템 생성
            QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questId, turns[i]);
        }
    }
    /// <summary>
    /// Appends an "M" marker to the theme's RefParam, joined by the separator char if text is
    /// already there. Empty becomes "M", and "S" becomes "S" + separator + "M". The 02 mountain
    /// handlers test this string for "M".
    /// </summary>
    void SInnE_FM_speEX_01Mo_E()
    {
        string curParam = FM_StageManager.Instance.CurFmThemeInfo.RefParam;
        string newParam = string.IsNullOrEmpty(curParam) ? $"M" : $"{curParam}{DIConstants.SeparatorChar}M";

        Debug.Log($"FREEMODE [{curParam}] -> [{newParam}]");
        FM_StageManager.Instance.CurFmThemeInfo.SetRefParam(newParam);
    }
    /// <summary>
    /// Seaside counterpart of the method above: it appends "S", which the 02 seaside handlers test
    /// for.
    /// </summary>
    void SInnE_FM_speEX_01So_E()
    {
        string curParam = FM_StageManager.Instance.CurFmThemeInfo.RefParam;
        string newParam = string.IsNullOrEmpty(curParam) ? $"S" : $"{curParam}{DIConstants.SeparatorChar}S";

        Debug.Log($"FREEMODE [{curParam}] -> [{newParam}]");
        FM_StageManager.Instance.CurFmThemeInfo.SetRefParam(newParam);
    }

    /// <summary>
    /// Queues the mountain examiner for next week-turn with a sudden quest. The last effect is the
    /// ia1m variant when RefParam contains "M" (set by SInnE_FM_speEX_01Mo_E) and the ib1m variant
    /// otherwise.
    /// </summary>
    void SInnE_FM_speEX_02M1_E()
    {
        int turn = FM_StageManager.Instance.TurnCountOnWeek + 1;
        string charId = "examinerM_FM_sprEX";
        string questId = "goal_fm_sprEX_02_M";
        string[] mseArr = { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "mse_fm_EnterHpn_sprEX1_ia1m" };

        // This is a substring test on the whole RefParam, so any "M" anywhere in the joined string
        // selects the ia variant.
        if (!FM_StageManager.Instance.CurFmThemeInfo.RefParam.Contains("M"))
            mseArr[3] = "mse_fm_EnterHpn_sprEX1_ib1m";

        // 스폰할 캐릭터 지정
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn, charId, CampType.MOUNTAIN);

        // 지정한 캐릭터에 이벤트 스폰정보 추가
        CharacterSpawnData findData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[0]);
        foreach (string mseUName in mseArr)
        {
            findData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
        }

        // 해당턴에 돌발퀘스트 아이템 생성
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questId, turn);
    }
    /// <summary>
    /// Seaside mirror of SInnE_FM_speEX_02M1_E: it uses the seaside examiner and quest, and chooses
    /// ia1s or ib1s by whether RefParam contains "S".
    /// </summary>
    void SInnE_FM_speEX_02S1_E()
    {
        int turn = FM_StageManager.Instance.TurnCountOnWeek + 1;
        string charId = "examinerS_FM_sprEX";
        string questId = "goal_fm_sprEX_02_S";
        string[] mseArr = { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "mse_fm_EnterHpn_sprEX1_ia1s" };

        if (!FM_StageManager.Instance.CurFmThemeInfo.RefParam.Contains("S"))
            mseArr[3] = "mse_fm_EnterHpn_sprEX1_ib1s";

        // 스폰할 캐릭터 지정
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn, charId, CampType.SEASIDE);

        // 지정한 캐릭터에 이벤트 스폰정보 추가
        CharacterSpawnData findData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[0]);
        foreach (string mseUName in mseArr)
        {
            findData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
        }

        // 해당턴에 돌발퀘스트 아이템 생성
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questId, turn);
    }
    /// <summary>
    /// Same as SInnE_FM_speEX_02M1_E, but the entering effect is the second-stage ia2m/ib2m pair.
    /// </summary>
    void SInnE_FM_speEX_02M2_E()
    {
        int turn = FM_StageManager.Instance.TurnCountOnWeek + 1;
        string charId = "examinerM_FM_sprEX";
        string questId = "goal_fm_sprEX_02_M";
        string[] mseArr = { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "mse_fm_EnterHpn_sprEX1_ia2m" };

        if (!FM_StageManager.Instance.CurFmThemeInfo.RefParam.Contains("M"))
            mseArr[3] = "mse_fm_EnterHpn_sprEX1_ib2m";

        // 스폰할 캐릭터 지정
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn, charId, CampType.MOUNTAIN);

        // 지정한 캐릭터에 이벤트 스폰정보 추가
        CharacterSpawnData findData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[0]);
        foreach (string mseUName in mseArr)
        {
            findData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
        }

        // 해당턴에 돌발퀘스트 아이템 생성
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questId, turn);
    }
    /// <summary>
    /// Seaside second-stage variant: it chooses ia2s or ib2s by whether RefParam contains "S".
    /// </summary>
    void SInnE_FM_speEX_02S2_E()
    {
        int turn = FM_StageManager.Instance.TurnCountOnWeek + 1;
        string charId = "examinerS_FM_sprEX";
        string questId = "goal_fm_sprEX_02_S";
        string[] mseArr = { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "mse_fm_EnterHpn_sprEX1_ia2s" };

        if (!FM_StageManager.Instance.CurFmThemeInfo.RefParam.Contains("S"))
            mseArr[3] = "mse_fm_EnterHpn_sprEX1_ib2s";

        // 스폰할 캐릭터 지정
        string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turn, charId, CampType.SEASIDE);

        // 지정한 캐릭터에 이벤트 스폰정보 추가
        CharacterSpawnData findData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnIDs[0]);
        foreach (string mseUName in mseArr)
        {
            findData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
        }

        // 해당턴에 돌발퀘스트 아이템 생성
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questId, turn);
    }
    /// <summary>
    /// Queues a pair of characters (officer and examiner) per camp, each with the four effects on
    /// every spawned ID, plus the camp's sudden quest. With both flags true as set below, seaside
    /// is queued for next week-turn and mountain for week-turn +9. campArr[1] becomes NONE only
    /// when just one flag is set.
    /// </summary>
    void SInnE_FM_speEX_03_E()
    {
        string param = FM_StageManager.Instance.CurFmThemeInfo.RefParam;
        bool hasMou = true;
        bool hasSea = true;

        if (!hasMou && !hasSea) return;

        CampType[] campArr = new CampType[2];

        if (hasMou && hasSea)
        {
            campArr[0] = CampType.SEASIDE;
            campArr[1] = CampType.MOUNTAIN;
        }
        else
        {
            campArr[0] = hasMou ? CampType.MOUNTAIN : CampType.SEASIDE;
            campArr[1] = CampType.NONE;
        }

        Debug.Log($"[{param}] -> {campArr[0]} / {campArr[1]}");

        // turns[0] goes to campArr[0] and turns[1] to campArr[1], so the second camp comes eight
        // turns after the first.
        int[] turns = { FM_StageManager.Instance.TurnCountOnWeek + 1, FM_StageManager.Instance.TurnCountOnWeek + 9 };
        // Row 0 holds the mountain pair and row 1 the seaside pair. Each pair is joined with the
        // slash separator into one id string and passed to the spawn call.
        string[,] charIdArr = { { "officerM_FM_sprEX2", "examinerM_FM_sprEX" }, { "officerS_FM_sprEX2", "examinerS_FM_sprEX" } };
        string[] questIdArr = { "goal_fm_sprEX_03_M", "goal_fm_sprEX_03_S" };
        string[] mseArr = { "mse_fm_investigate", "mse_noSkill_immune", "mse_noSkill_NoStaying", "" };

        for (int i = 0; i < campArr.Length; i++)
        {
            if (campArr[i] == CampType.NONE) continue;

            // 진영에 따라 스폰캐릭터, 돌발퀘스트, 이벤트정보 결정
            string charId = (campArr[i] == CampType.MOUNTAIN) ? $"{charIdArr[0, 0]}{DIConstants.SeperatorForSlash}{charIdArr[0, 1]}"
                                                              : $"{charIdArr[1, 0]}{DIConstants.SeperatorForSlash}{charIdArr[1, 1]}";
            // Slot 3 is set per camp before any reservation for that camp, the same way as in
            // SInnE_FM_speEX_01.
            mseArr[3] = (campArr[i] == CampType.MOUNTAIN) ? "mse_fm_EnterHpn_sprEX1_b2m" : "mse_fm_EnterHpn_sprEX1_b2s";
            string questId = (campArr[i] == CampType.MOUNTAIN) ? questIdArr[0] : questIdArr[1];

            // 스폰할 캐릭터 지정
            string[] spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(turns[i], charId, campArr[i]);

            // 지정한 캐릭터에 이벤트 스폰정보 추가
            foreach (string spawnID in spawnIDs)
            {
                CharacterSpawnData findData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnID);
                foreach (string mseUName in mseArr)
                {
                    findData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
                }
            }

            // 해당턴에 돌발퀘스트 아이템 생성
            QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(questId, turns[i]);
        }
    }

    #endregion 4주차 EX 스토리 이벤트


    #region 1주차 니청 대화파일에 등록된 이벤트함수

    /// <summary>
    /// Moves from the lobby into the stage view through LobbyManager's delayed entry.
    /// </summary>
    void SInnE_diagW01_LB01_E()
    {
        LobbyManager.Instance.EnterStageViewOnDelay();
    }

    /// <summary>
    /// Unlocks the handout skill and a gallery CG, then disables the execute button.
    /// SInnE_diagW01_S_T01B_E turns it back on.
    /// </summary>
    void SInnE_diagW01_S_T01A_E()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Inn_Handout");
        SInnE_UnlockGalleryCG(799001);
        StageView.Instance.EnableExecuteBtnForTutorial(false);
    }
    /// <summary>
    /// Re-enables the execute button that SInnE_diagW01_S_T01A_E disabled.
    /// </summary>
    void SInnE_diagW01_S_T01B_E()
    {
        StageView.Instance.EnableExecuteBtnForTutorial(true);
    }
    void SInnE_diagW01_S_T01C_E()
    {
        CommonMethods.TiltCameraToRow(11); // 1주차 1턴-비둘기상자에 로그인, 찌라시 배포 위치 내려다보기
        // Highlights the handout skill in button group 0.
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout", true);
    }
    void SInnE_diagW01_S_T03A_E()
    {
        CommonMethods.TiltCameraToRow(7);  // 1주차 3턴 - 출장 노점 타일에 로그인, 찌라시 배포 위치 내려다보기
        // Unlocks the food stall skill and its gallery CG, after the camera tilt.
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Inn_FoodStall");
        SInnE_UnlockGalleryCG(799002);
    }
    void SInnE_diagW01_S_T03B_E()
    {
        CommonMethods.TiltCameraToRow(7);  // 1주차 3턴 - 출장 노점 타일에 로그인, 찌라시 배포 위치 내려다보기
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_FoodStall", true);
    }
    /// <summary>
    /// Has the same body as SInnE_diagW01_S_T04B_E: tilt to row 11 and highlight the handout
    /// button.
    /// </summary>
    void SInnE_diagW01_S_T04A_E()
    {
        CommonMethods.TiltCameraToRow(11);   // 1주차 4턴-비둘기상자에 로그인, 찌라시 배포 위치 내려다보기
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout", true);
    }
    void SInnE_diagW01_S_T04B_E()
    {
        CommonMethods.TiltCameraToRow(11);   // 1주차 4턴-비둘기상자에 로그인, 찌라시 배포 위치 내려다보기
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Handout", true);
    }
    void SInnE_diagW01_S_T06A_E()
    {
        CommonMethods.TiltCameraToRow(9);    // 1주차 6턴 - 웅덩이에 로그인, 찌라시 배포 위치 내려다보기
        // Unlocks the caffeine skill together with its gallery CG.
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Inn_Caffeine");
        SInnE_UnlockGalleryCG(799003);
    }
    void SInnE_diagW01_S_T06B_E()
    {
        CommonMethods.TiltCameraToRow(9);    // 1주차 6턴 - 웅덩이에 로그인, 찌라시 배포 위치 내려다보기
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_Caffeine", true);
    }
    /// <summary>
    /// Unlocks the wheel skill and its gallery CG, without moving the camera.
    /// </summary>
    void SInnE_diagW01_S_T07_E()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("mSkill_Inn_Wheel");
        SInnE_UnlockGalleryCG(799004);
    }
    /// <summary>
    /// Only writes a log line here; no menu state is changed.
    /// </summary>
    void SInnE_diagW01_S_T14_E()
    {
        Debug.Log($"인 스테이지 메뉴 버튼을 요 때 활성화한다");
    }
    void SInnE_diagW01_S_T09_E()
    {
        Debug.Log($"오토세이브/퀵로드 접근 권한을 요 때 활성화한다?");
    }
    /// <summary>
    /// Has no effect when fired.
    /// </summary>
    void SInnE_diagW01_S_T10A_E()
    {
    }
    void SInnE_diagW01_S_T11B_E()
    {
        SInnE_ShowEnterInnRow(); // 여인숙 스테이지 입장 버튼이 있는 줄을 비추고
        Debug.Log($"퀵로드버튼 반짝");
    }
    /// <summary>
    /// Same row tilt as SInnE_diagW01_S_T11B_E, but it highlights the food stall button instead of
    /// only logging.
    /// </summary>
    void SInnE_diagW01_S_T11CD_E()
    {
        SInnE_ShowEnterInnRow(); // 여인숙 스테이지 입장 버튼이 있는 줄을 비추고
        StageView.Instance.HighlightButtonsForTutorial(0, "mSkill_Inn_FoodStall", true); // 참여 버튼 반짝반짝
    }

    /// <summary>
    /// Returns true to stop the move from executing and replays the guiding dialogue instead. Turns
    /// 1, 3, 4 and 5 each require the given move skill group to be reserved first.
    /// </summary>
    bool CheckUnavailableExecuteMoveWithEventForWeek01()
    {
        // The turn checks run first. A turn that passes them still reaches the battle check below,
        // so turn 3 with the food stall reserved can still be blocked there.
        int curTurn = StageManager.Instance.TurnCount;

        switch (curTurn)
        {
            case 1:
                if (!SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_I_SIGNBOARD))
                {
                    ApplyInnEventsOnStage("w01_stage_t01c");
                    return true;
                }
                break;
            case 3:
                if (!SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_I_FOODSTALL))
                {
                    ApplyInnEventsOnStage("w01_stage_t03b");
                    return true;
                }
                break;
            case 4:
                if (!SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_I_SIGNBOARD))
                {
                    ApplyInnEventsOnStage("w01_stage_t04b");
                    return true;
                }
                break;
            case 5:
                // Turn 5 checks the caffeine group and, on failure, replays the t06a dialogue.
                if (!SkillManager.Instance.IsReservedMoveSkill((int)SkillGroup.M_I_CAFFEINE))
                {
                    ApplyInnEventsOnStage("w01_stage_t06a");
                    return true;
                }
                break;
            default:
                break;
        }

        // Any move phase during battle is blocked. Turn 8 replays t11c. Otherwise the dialogue
        // depends on whether the current move phase was entered in battle: t11a when it was not,
        // t11b when it was.
        if (CharacterManager.Instance.BeInBattle && PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            if (curTurn == 8)
            {
                ApplyInnEventsOnStage("w01_stage_t11c");
            }
            else if (!((Phase_Move)PhaseManager.Instance.CurrentPhase).BeBattleOnEnter)
            {
                ApplyInnEventsOnStage("w01_stage_t11a");
            }
            else
            {
                ApplyInnEventsOnStage("w01_stage_t11b");
            }

            return true;
        }

        return false;
    }

    #endregion 1주차 니청 대화파일에 등록된 이벤트함수


    #region 2주차 니청 대화파일에 등록된 이벤트함수

    /// <summary>
    /// Has no effect when fired.
    /// </summary>
    void SInnE_diagW02_LB01_P()
    {
    }
    /// <summary>
    /// Runs the same tile highlighting as SInnE_diagW02_LB03_E.
    /// </summary>
    void SInnE_diagW02_LB02_E()
    {
        SInnE_diagW02_LB03_E();
    }
    /// <summary>
    /// w02_lobby_03(응원 양손소매스컹크 보더콜리 텍스트)과 w02_lobby_04의 이벤트 아이디(응원 대화창)에 로그인해 일어나는 이벤트이다.
    /// 해제 가능 타일에 반짝임 이펙트를 적용한다. 어떤 타일을 해제할지는 선택하게 해야한다.
    /// </summary>
    void SInnE_diagW02_LB03_E()
    {
        // Highlights only the target tiles not yet expanded: mountain slot 1 and seaside slot 8.
        // When both are expanded, nothing is highlighted.
        bool hasMou = InnTileManager.Instance.IsExpanded(1, CampType.MOUNTAIN);
        bool hasDefence = InnTileManager.Instance.IsExpanded(8, CampType.SEASIDE);
        if (!hasMou)
            InnLobbyView.Instance.manageInn.ShowHighlight(CampType.MOUNTAIN, 1);
        if (!hasDefence)
            InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, 8);
    }

    /// <summary>
    /// Chains straight into the w02_lobby_05T intermission event.
    /// </summary>
    void SInnE_diagW02_LB04_E()
    {
        Instance.ApplyInnEventsOnIntermission("w02_lobby_05T");
    }

    void SInnE_diagW02_LB05T_E()
    {
    }
    /// <summary>
    /// Tilts to the inn row and then highlights the execute button.
    /// </summary>
    void SInnE_diagW02_S_T1B_E()
    {
        SInnE_ShowEnterInnRow();   // 관련 버튼들이 있는 줄을 비추고
        SInnE_HighlightExecuteBtn();   // 대화문 종료 후 실행 버튼 반짝반짝
    }
    /// <summary>
    /// Unlocks the guard battle skill and a gallery CG, and shows the doubt gauges.
    /// </summary>
    void SInnE_diagW02_S_T1C_E()
    {
        SkillManager.Instance.UnlockSkillAndSetReady("bSkill_Inn_Guard");
        SInnE_UnlockGalleryCG(799005);
        StageView.Instance.SetDoubtGaugesActive(true);
    }
    void SInnE_diagW02_S_T1F_E()
    {
        StageView.Instance.HighlightButtonsForTutorial(1, "bSkill_Inn_Guard", true);
    }
    /// <summary>
    /// Shows the battle and black-market counters and repositions them. It then swaps quest
    /// goal_t01S02_m4 for goal_t01S02_m5, due next turn.
    /// </summary>
    void SInnE_diagW02_S_T1G_E()
    {
        StageView.Instance.SetEventControllerUIActive(true, CountEventType.BATTLE_EVENT);
        StageView.Instance.SetEventControllerUIActive(true, CountEventType.BLACKMARKET_EVENT);
        StageView.Instance.RepositionEventCounterUI();

        int turn = StageManager.Instance.TurnCount + 1;
        QuestManager.Instance.RemoveQuestItemByInnEvent("goal_t01S02_m4");
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t01S02_m5", turn);
    }
    /// <summary>
    /// Has the same body as SInnE_diagW02_S_T08B_E: it highlights the flea-market happening in
    /// button group 2.
    /// </summary>
    void SInnE_diagW02_S_T08A_E()
    {
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_fleaMarketS_W02", true);
    }
    void SInnE_diagW02_S_T08B_E()
    {
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_fleaMarketS_W02", true);
    }

    /// <summary>
    /// Has no effect when fired.
    /// </summary>
    void SInnE_eventW03_S_S1B()
    {
    }

    /// <summary>
    /// Blocks leaving inn management until w02_lobby_03 has occurred and both tutorial tiles are
    /// owned or bought. A block returns whatever ApplyInnEventsOnIntermission returns for
    /// w02_lobby_02.
    /// </summary>
    bool HasRestrictionByTutorialAtExitManageInnForWeek02()
    {
        if (!RecordDataManager.Instance.IsOccuredEvent("w02_lobby_03"))
            return ApplyInnEventsOnIntermission("w02_lobby_02");

        if (!InnTileManager.Instance.IsOwnedOrBought("tavernM_Normal_lv1") || !InnTileManager.Instance.IsOwnedOrBought("standardTw08S_lv1"))
            return ApplyInnEventsOnIntermission("w02_lobby_02");

        return false;
    }

    bool HasRestrictByStoryEventOnWeek02(int tilePosIndex, int boughtStep, int ownStep, int unlockStep, CampType camp)
    {
        // On seaside only slot 8 passes, and on mountain only slot 1. Any other camp value is not
        // restricted. A blocked choice replays w02_lobby_02 and returns true.
        if (camp == CampType.SEASIDE)
        {
            if (tilePosIndex != 8)
            {
                ApplyInnEventsOnIntermission("w02_lobby_02");
                return true;
            }
        }
        else if (camp == CampType.MOUNTAIN && tilePosIndex != 1)
        {
            ApplyInnEventsOnIntermission("w02_lobby_02");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starting the stage uses the same condition as leaving inn management.
    /// </summary>
    bool HasRestrictionStartingStageByTutorialForWeek02()
    {
        return HasRestrictionByTutorialAtExitManageInnForWeek02();
    }

    bool CheckUnavailableExecuteMoveWithEventForWeek02()
    {
        // On turn 5, execution stays blocked while the week-2 flea-market happening is drawn and
        // still in NORMAL state. In that case it replays w02_stage_t08b. A missing happening does
        // not block.
        if (StageManager.Instance.TurnCount == 5)
        {
            HappeningCase hpnCase = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_fleaMarketS_W02");
            if (hpnCase != null && hpnCase.State == HpnCaseState.NORMAL)
            {
                ApplyInnEventsOnStage("w02_stage_t08b");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Until w02_stage_t1g has occurred, a battle can start only with the guard skill reserved. A
    /// null reserved skill becomes "", so it is blocked too and replays w02_stage_t1f.
    /// </summary>
    bool CheckUnavailableStartBattleWithEventForWeek02()
    {
        if (!StageManager.Instance.IsOccuredEvent("w02_stage_t1g"))
        {
            string reservedSkill = BattleManager.Instance.ReservedSkill?.UName ?? "";
            if (reservedSkill != "bSkill_Inn_Guard")
            {
                ApplyInnEventsOnStage("w02_stage_t1f");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The result is whatever applying w02_stage_t1g returns, so the ending battle waits on that
    /// event.
    /// </summary>
    bool CheckEvent_BeforeEndBattleOnStoryForWeek02()
    {
        return ApplyInnEventsOnStage("w02_stage_t1g");
    }

    /// <summary>
    /// Chains into the w03_stage_t2b stage event.
    /// </summary>
    void SInnE_diagW03_S_T2A_E()
    {
        ApplyInnEventsOnStage("w03_stage_t2b");
    }

    void SInnE_diagW03_S_T2B_P()
    {
        // Finds the muddy-road move skill and tilts the camera to the close row of its tile. When
        // FindSkillTile returns null, the row falls back to 0.
        MoveSkill move = SkillManager.Instance.MoveSkills.Find(x => x.UName == "mSkill_Wea_MuddyRoad");
        int row = StageManager.Instance.skillTileMap.FindSkillTile(move)?.CloseTileRow ?? 0;

        Debug.Log($"[TEST] 웅덩이 위치로 카메라 이동: {move} {row}");
        CommonMethods.TiltCameraToRow(row);
    }

    /// <summary>
    /// Picks the black-market happening for the camp with more dead adventurers and queues it for
    /// next turn. For example, mountain 3 and seaside 1 gives the M version.
    /// </summary>
    void SInnE_eventW03_S_S3A()
    {
        string storyEvent;
        int mou = InnManagerOnStage.Instance.BlackMarketEventCon.DeadAdvsCount_Mou;
        int sea = InnManagerOnStage.Instance.BlackMarketEventCon.DeadAdvsCount_Sea;

        if (mou > sea)
            storyEvent = "hpn_blackMarketM_w03";
        else if (mou < sea)
            storyEvent = "hpn_blackMarketS_w03";
        else
            storyEvent = Random.Range(0, 100) < 50 ? "hpn_blackMarketM_w03" : "hpn_blackMarketS_w03";

        int nextTurn = StageManager.Instance.TurnCount + 1;
        HappeningCaseManager.Instance.MakeHpnCaseAndAddToDrawnTable(storyEvent, nextTurn);
    }
    void SInnE_diagW03_S_S3B_E()
    {
        InnManagerOnStage.Instance.BlackMarketEventCon.ReduceCountForTutorial();
    }

    #endregion 2주차 니청 대화파일에 등록된 이벤트함수


    #region 3주차 니청 대화파일에 등록된 이벤트함수
    /// <summary>
    /// Returns to the title view.
    /// </summary>
    void SInnE_diagW04_T_END_E()
    {
        ViewLoader.Instance.LoadView(ViewType.TitleView, -1);
    }

    /// <summary>
    /// While a move phase runs in battle, execution is blocked when any in-progress DUE_DILIGENCE
    /// quest targets a battle-ready character. The match is quest.CheckAction.ParamForCheck against
    /// the character's SpawnID. The first match replays w04_stage_s2c and returns true.
    /// </summary>
    bool CheckUnavailableExecuteMoveWithEventForWeek04()
    {
        if (CharacterManager.Instance.BeInBattle && PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            List<Quest> quests = QuestManager.Instance.DrawedQuestItems.FindAll(
                x => x.ConditionType == QConditionType.DUE_DILIGENCE && x.State == QuestState.IN_PROGRESS);

            if (quests != null && quests.Count != 0)
            {
                foreach (Quest quest in quests)
                {
                    if (CharacterManager.Instance.GetBattleReadyCharacters.Exists(x => x.SpawnID == quest.CheckAction.ParamForCheck))
                    {
                        Instance.ApplyInnEventsOnStage("w04_stage_s2c");
                        return true;
                    }
                }
            }
        }
        return false;
    }

    #endregion 3주차 니청 대화파일에 등록된 이벤트함수


    #region 5주차 1튜토 니청 대화파일에 등록된 이벤트함수

    /// <summary>
    /// The lobby tutorial runs as a chain: LB01 starts w05_lobby_t1, LB_T1 starts t1b, and LB_T1B
    /// starts t2.
    /// </summary>
    void SInnE_diagW05_LB01_E()
    {
        ApplyInnEventsOnIntermission("w05_lobby_t1");
    }

    void SInnE_diagW05_LB_T1_E()
    {
        ApplyInnEventsOnIntermission("w05_lobby_t1b");
    }

    void SInnE_diagW05_LB_T1B_E()
    {
        ApplyInnEventsOnIntermission("w05_lobby_t2");
    }

    /// <summary>
    /// Starting the stage is blocked until w05_lobby_t3 has occurred and the level-2 seaside cafe
    /// is owned or bought. A block returns the result of applying w05_lobby_t3a.
    /// </summary>
    bool HasRestrictionStartingStageByTutorialForWeek05()
    {
        if (!RecordDataManager.Instance.IsOccuredEvent("w05_lobby_t3"))
            return ApplyInnEventsOnIntermission("w05_lobby_t3a");

        if (!InnTileManager.Instance.IsOwnedOrBought("cafeS_Normal_lv2"))
            return ApplyInnEventsOnIntermission("w05_lobby_t3a");

        return false;
    }

    /// <summary>
    /// Highlights seaside tile slot 0 in the inn manager.
    /// </summary>
    void SInnE_diagW05_LB_T3_E()
    {
        InnLobbyView.Instance.manageInn.ShowHighlight(CampType.SEASIDE, 0);
    }

    /// <summary>
    /// Turns on the staff UI in the stage view.
    /// </summary>
    void SInnE_diagW05_S_T1_E()
    {
        StageView.Instance.SetStaffUIActive(true);
    }

    #endregion 5주차 1튜토 니청 대화파일에 등록된 이벤트함수


    #region 6주차 니청 대화파일에 등록된 이벤트함수

    /// <summary>
    /// Has no effect when fired.
    /// </summary>
    void SInnE_diagW06_LB01_E()
    {
    }
    /// <summary>
    /// Logs the move and applies w06_stage_t1 as an intermission event. SInnE_diagW06_S_T0_E
    /// applies the same id as a stage event.
    /// </summary>
    void SInnE_diagW06_LB_T1_E()
    {
        Debug.Log($"캐릭터 스킬 소개 페이지로 이동");
        ApplyInnEventsOnIntermission("w06_stage_t1");
    }
    void SInnE_diagW06_S_T0_E()
    {
        Debug.Log($"캐릭터 스킬 소개 페이지로 이동");
        ApplyInnEventsOnStage("w06_stage_t1");
    }

    bool CheckUnavailableExecuteMoveWithEventForWeek06()
    {
        // Up to turn 4, a reserved promote skill plays w06_stage_t2 but does not block. The name
        // test is a substring Contains, so any UName containing the promote name counts.
        if (StageManager.Instance.TurnCount <= 4)
        {
            var move = SkillManager.Instance.MoveSkills.Exists(x => x.UName.Contains("mSkill_Sara_Promote") && x.State == SkillState.RESERVED);
            if (move)
                ApplyInnEventsOnStage("w06_stage_t2");
        }

        // On turn 4, if quest goal_t02S02_1 has not succeeded and no promote skill is reserved,
        // w06_stage_t4 plays and the move is blocked. With the skill reserved, t2 plays and the
        // method returns false.
        if (StageManager.Instance.TurnCount == 4)
        {
            if (!QuestManager.Instance.IsSucceededQuest("goal_t02S02_1"))
            {
                var move = SkillManager.Instance.MoveSkills.Exists(x => x.UName.Contains("mSkill_Sara_Promote") && x.State == SkillState.RESERVED);
                if (!move)
                {
                    ApplyInnEventsOnStage("w06_stage_t4");
                    return true;
                }
            }
        }

        return false;
    }
    #endregion 6주차 니청 대화파일에 등록된 이벤트함수


    #region 7주차 니청 대화파일에 등록된 이벤트함수

    /// <summary>
    /// Schedules the next story dialogue from where the promote skill's tile is. On mountain,
    /// w07_stage_a1 comes two turns later. Otherwise w07_stage_b0 comes after the skill's remaining
    /// area turns: turn 5 with 3 remaining schedules b0 at turn 8.
    /// </summary>
    void SInnE_diagW07_S_A0_E()
    {
        int curTurn = StageManager.Instance.TurnCount;
        MoveSkill move = SkillManager.Instance.MoveSkills.Find(x => x.UName.Contains("mSkill_Sara_Promote"));

        if (StageManager.Instance.skillTileMap.FindSkillTile(move).Camp == CampType.MOUNTAIN)
        {
            curTurn += 2;
            Debug.Log($"07 A0->A1_{curTurn}");
            StageManager.Instance.PushSpecDiagEventToTimeTable("w07_stage_a1", curTurn);
        }
        else
        {
            curTurn += move.RemainedTurnForArea;
            Debug.Log($"07 A0->B0_{curTurn}");
            StageManager.Instance.PushSpecDiagEventToTimeTable("w07_stage_b0", curTurn);
        }
    }

    /// <summary>
    /// Schedules w07_stage_a2 for when the promote skill's remaining area turns run out, for
    /// example turn 6 + 2 = turn 8.
    /// </summary>
    void SInnE_diagW07_S_A1_E()
    {
        MoveSkill move = SkillManager.Instance.MoveSkills.Find(x => x.UName.Contains("mSkill_Sara_Promote"));

        int curTurn = StageManager.Instance.TurnCount + move.RemainedTurnForArea;
        StageManager.Instance.PushSpecDiagEventToTimeTable("w07_stage_a2", curTurn);
    }

    /// <summary>
    /// Adds quest goal_t02S03_3 to the drawn table for next turn.
    /// </summary>
    void SInnE_diagW07_QuestAdd()
    {
        int nextTurn = StageManager.Instance.TurnCount + 1;
        QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable("goal_t02S03_3", nextTurn);
    }

    /// <summary>
    /// Ends with w07_stage_end2 when b1 happened but b2 did not. Every other combination plays
    /// end1.
    /// </summary>
    void SInnE_diagW07_S_END_E()
    {
        if (StageManager.Instance.IsOccuredEvent("w07_stage_b1") && !StageManager.Instance.IsOccuredEvent("w07_stage_b2"))
            ApplyInnEventsOnStage("w07_stage_end2");
        else
            ApplyInnEventsOnStage("w07_stage_end1");
    }

    /// <summary>
    /// Before turn 9, and before w07_stage_a0 has occurred, a reserved promote skill triggers a0.
    /// Both paths return false, so the move is never blocked here.
    /// </summary>
    bool CheckUnavailableExecuteMoveWithEventForWeek07()
    {
        if (StageManager.Instance.TurnCount < 9 && !StageManager.Instance.IsOccuredEvent("w07_stage_a0"))
        {
            var move = SkillManager.Instance.MoveSkills.Find(
                x => x.UName.Contains("mSkill_Sara_Promote") && x.State == SkillState.RESERVED);
            if (move != null)
            {
                ApplyInnEventsOnStage("w07_stage_a0");
            }
            return false;
        }
        return false;
    }

    /// <returns>9턴이 되는 순간 행 이동 명령을 클릭하게 되는데 
    /// 비밀통로를 이용한게 아니고 바다쪽에서 편지를 배달하고 있다면 이벤트 w07_stage_b1 호출</returns>
    bool CheckEvent_OnExecute_ResultForWeek07()
    {
        // Fires at most once, because b1 occurring closes the gate. It needs turn 9 or later, b0
        // already played, and a mountain facility tile used in the current period.
        if (StageManager.Instance.TurnCount >= 9 && StageManager.Instance.IsOccuredEvent("w07_stage_b0") && !StageManager.Instance.IsOccuredEvent("w07_stage_b1"))
        {
            if (CharacterManager.Instance.HasUsedFacilTileOnCurPeriod(CampType.MOUNTAIN))
            {
                ApplyInnEventsOnStage("w07_stage_b1");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// After b1 and before b2, having at least 1 SARA cost triggers w07_stage_b2 and returns true.
    /// </summary>
    bool CheckEvent_OnEnter_MoveForWeek07()
    {
        if (StageManager.Instance.IsOccuredEvent("w07_stage_b1") && !StageManager.Instance.IsOccuredEvent("w07_stage_b2"))
        {
            if (CommonMethods.HasEnoughCost(CostType.SARA, 1))
            {
                ApplyInnEventsOnStage("w07_stage_b2");
                return true;
            }
        }
        return false;
    }

    #endregion 7주차 니청 대화파일에 등록된 이벤트함수


    #region 8주차 니청 대화파일에 등록된 이벤트함수

    void SInnE_diagW08_S_01_E()// w08_stage_01
    {
        // Highlights the flower-festival happening in button group 2.
        StageView.Instance.HighlightButtonsForTutorial(2, "hpn_flowerfest_spec_t02", true);
    }
    void SInnE_diagW08_S_02_E()// w08_stage_02
    {
        // Chains into the w08_stage_T1 stage event.
        ApplyInnEventsOnStage("w08_stage_T1");
    }
    void SInnE_diagW08_S_03_E()// w08_stage_03
    {
        // Unlocks a gallery CG and starts the flower-festival chain. It schedules w08_stage_04 two
        // turns ahead, and each later step schedules the next two turns after itself. For example,
        // 03 at turn 4 leads to 04 at 6, 05 at 8 and 06 at 10, each spawning visitors the turn
        // after it runs.
        SInnE_UnlockGalleryCG(799008);

        int curTurn = StageManager.Instance.TurnCount + 2;
        StageManager.Instance.PushSpecDiagEventToTimeTable("w08_stage_04", curTurn);
    }
    void SInnE_diagW08_S_04_E()// w08_stage_04
    {
        int curTurn = StageManager.Instance.TurnCount;  //스폰 이벤트 추가, 스폰 슬롯 관련 이벤트 추가하고
        // The longer tribe string is chosen only when the difficulty is both above NORMAL and
        // equal to HARD.
        string tribe = (RecordDataManager.Instance.GetCurDifficulty > DifficultyType.NORMAL && RecordDataManager.Instance.GetCurDifficulty == DifficultyType.HARD) ? "random/random" : "random";
        // Visitors are queued on the mountain for next turn and marked as must-visit on that same
        // turn with the entering effect. Then the next step of the chain is scheduled two turns
        // out.
        var spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(curTurn + 1, tribe, CampType.MOUNTAIN);
        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, curTurn + 1, "mse_flowerFest_wantsToEnter_00");
        StageManager.Instance.PushSpecDiagEventToTimeTable("w08_stage_05", curTurn + 2);
    }
    void SInnE_diagW08_S_05_E()// w08_stage_05
    {
        //스폰 이벤트 추가, 스폰 슬롯 관련 이벤트 추가
        int curTurn = StageManager.Instance.TurnCount;
        // Each tribe string here has one more "random" entry than in SInnE_diagW08_S_04_E.
        string tribe = (RecordDataManager.Instance.GetCurDifficulty > DifficultyType.NORMAL && RecordDataManager.Instance.GetCurDifficulty == DifficultyType.HARD) ? "random/random/random" : "random/random";
        var spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(curTurn + 1, tribe, CampType.MOUNTAIN);
        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, curTurn + 1, "mse_flowerFest_wantsToEnter_00");
        StageManager.Instance.PushSpecDiagEventToTimeTable("w08_stage_06", curTurn + 2);
    }
    void SInnE_diagW08_S_06_E()// w08_stage_06
    {
        int curTurn = StageManager.Instance.TurnCount;
        // Uses the same tribe rule as SInnE_diagW08_S_05_E, but this step ends the scheduling
        // chain instead of pushing another dialogue.
        string tribe = (RecordDataManager.Instance.GetCurDifficulty > DifficultyType.NORMAL && RecordDataManager.Instance.GetCurDifficulty == DifficultyType.HARD) ? "random/random/random" : "random/random";
        var spawnIDs = SpawnManager.Instance.AddCharactersToSpawnTimeTableByQuest(curTurn + 1, tribe, CampType.MOUNTAIN);
        SpawnManager.Instance.SetCharacterBeMustVisit(spawnIDs, curTurn + 1, "mse_flowerFest_wantsToEnter_00");

        //최대 생명체(숙소) 수치 +4, 스폰 이벤트(새들니)(2) 추가
        SupportEffectData supEffData = TableDataManager.Instance.FindSupportEffectData("sup_InnSpawnVisitor_Mou");
        // Builds the spawn ID from the event name, a zero-padded turn with a "T" suffix, and the
        // camp. At turn 5 the padded part is "07" (5 + 2 formatted D2).
        string spawnID = $"w08_stage_07{DIConstants.SeparatorForSpawnID}{curTurn+2:D2}T{DIConstants.SeparatorForSpawnID}{CampType.MOUNTAIN}";
        string mseID = $"1{DIConstants.SeparatorChar}random{DIConstants.SeparatorChar}mse_flowerFest_wantsToEnter_01";
        
        // Hands the support effect the composed spawn ID, the value 4 and the effect string
        // together.
        InnManagerOnStage.Instance.AttachSupEffect(supEffData, spawnID, 4, mseID);
    }
    #endregion 8주차 니청 대화파일에 등록된 이벤트함수
}
