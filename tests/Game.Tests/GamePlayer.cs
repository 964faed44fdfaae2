using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>The player's steps that the plays from the start share: the boot, a new game, a stage's entry and its turns.</summary>
static class GamePlayer
{
    static void Seconds(float seconds) => UnityHost.RunFrames((int)(seconds * 60));

    public static int Seed = 2;

    // The game's state that lives outside the engine's objects, as a new process starts it: the dialogue and the open
    // popups, and the singletons that no scene holds.
    public static void NewRun()
    {
        const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
        PopupBase.Popups.Clear();
        FunctionPopupBase.Popups.Clear();
        DialogueManager.EndDialogue();
        foreach (var eventField in new[] { "OnNodeChange", "OnEnd" }) typeof(DialogueManager).GetField(eventField, statics).SetValue(null, null);
        foreach (var type in new[] { typeof(RecordDataManager), typeof(InnEventManager), typeof(StageSaveManager), typeof(StageTileConfig) })
            type.GetField("_instance", statics).SetValue(null, null);
        // Each play draws the same numbers, so that it reaches the same branches on every run.
        typeof(Random).GetField("s_Rng", statics).SetValue(null, new System.Random(Seed));
    }

    public static void Boot()
    {
        NewRun();
        BootScene.Make();
        var logo = UnityHost.AddSceneObject<LogoScene>("LogoScene");
        Seconds(2);
        logo.OnFinish();
        Seconds(4);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").Perform();
        Seconds(2);
    }

    // From the boot, a new game of normal difficulty through its prologue into the lobby; a later week starts as the
    // title's test week does.
    public static void NewGame(int week = 1)
    {
        Boot();
        Object.FindObjectOfType<TitleView>().startingWeekNoForTest = week;
        Object.FindObjectOfType<TitleView>().StartNewGame();
        Seconds(3);
        Object.FindObjectOfType<NewGameView>().ClickDifficultyNormal();
        Seconds(10);
    }

    // From the lobby (in whichever mode it starts), through the week's lobby dialogues, what its tutorial gate asks built
    // and the preparations into the stage; the first week's lobby dialogue goes on into the stage by itself.
    public static void EnterStage()
    {
        bool prepared = false, built = false;
        for (int second = 0; second < 60 && ViewLoader.Instance.CurrentViewType == ViewType.InnLobbyView; second++)
        {
            if (AnswerDialogue()) { }
            else if (!prepared) { Object.FindObjectOfType<InnLobbyView>().ClickToPreparations(); prepared = true; }
            else if (!built) { BuildWhatTheGatesAsk(); built = true; }
            else Object.FindObjectOfType<IntermissionStagePreparing>()?.EnterGame();
            Seconds(1);
        }
        Seconds(15);
        Object.FindObjectOfType<CameraControl>().OnFinishStartAnimation();
        Seconds(20);
    }

    // What the lobby's tutorial gates ask built, from the week they start (the tiles their dialogues highlight): the
    // second week's mountain tavern and seaside twin room, the fifth's seaside cafe at its second step, a space of 3 and 4
    // a camp from the seventeenth, both suites from the thirty-fourth (and from the twentieth, mountain rooms for six).
    static readonly (int week, CampType camp, int pos, int step)[] GateAsks =
    {
        (2, CampType.MOUNTAIN, 1, 1), (2, CampType.SEASIDE, 8, 1), (5, CampType.SEASIDE, 0, 2), (17, CampType.MOUNTAIN, 3, 1),
        (17, CampType.SEASIDE, 3, 1), (34, CampType.MOUNTAIN, 11, 1), (34, CampType.SEASIDE, 11, 1),
    };

    // At a gated week (2, 5, 17 to 24, 34), whose gate holds the stage, replaying its dialogue, until what it asks is built,
    // the player builds it in the rooms menu, with what the earlier gates asked (a game started there stands for a player
    // who came through them). Weeks 18 to 20 refuse a facility while its camp can take a room, so the rooms come first,
    // as that refusal's dialogue shows; weeks 21 to 24 hold while any space is within the tokens' reach.
    static void BuildWhatTheGatesAsk()
    {
        int week = RecordDataManager.Instance.CurStageNum;
        if (week is not (2 or 5 or (>= 17 and <= 24) or 34)) return;
        var lobby = Object.FindObjectOfType<InnLobbyView>();
        var tiles = InnTileManager.Instance;
        void Answer() { for (int i = 0; i < 120 && AnswerDialogue(); i++) Seconds(0.5f); }
        void Expand(CampType camp, int pos)
        {
            for (int room = 6; room <= 11 && pos < 6 && week is >= 18 and <= 20; room++)
                if (tiles.IsExpandable(room, camp, true)) Expand(camp, room);
            lobby.manageInn.SelectTileAndShowDetail(tiles.FindTileSpaceForUIInnBoard(pos, camp));
            lobby.manageInn.BoardTileDetail.ClickExpandButton();
            Seconds(1);
            Answer();
        }
        lobby.ShowManageInnMenu();
        Seconds(1);
        Answer();
        foreach (var (from, camp, pos, step) in GateAsks)
            if (week >= from && tiles.FindTileSpaceForUIInnBoard(pos, camp).BoughtStep < step) Expand(camp, pos);
        for (int room = 6; room <= 11 && week >= 20 && LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.RoomTiles.Sum(x => x.Capacity) < 6; room++)
            if (tiles.IsExpandable(room, CampType.MOUNTAIN, true)) Expand(CampType.MOUNTAIN, room);
        for (int pos = 0; pos <= 11 && week is >= 21 and <= 24; pos++)
            foreach (var camp in new[] { CampType.MOUNTAIN, CampType.SEASIDE })
                if (tiles.IsExpandable(pos, camp, true)) Expand(camp, pos);
        lobby.GoBack();
        Seconds(1);
    }

    // The dialogue's player: a line goes on with the submit key, and of a choice the player clicks the option given (the
    // last one if there are fewer). False when no dialogue is open.
    public static bool AnswerDialogue(int choice = 0)
    {
        var popup = Object.FindObjectOfType<DialoguePortraitPopup>();
        if (popup == null || popup.isEnd) return false;
        if (DialogueManager.isActive && DialogueManager.nodeData?.isPlayer == true)
        {
            var options = System.Array.FindAll(Object.FindObjectsOfType<DialogueChoiceButton>(), option => option.gameObject != popup.playerChoicePrefab);
            System.Array.Sort(options, (a, b) => a.transform.localPosition.y.CompareTo(b.transform.localPosition.y));
            if (options.Length > 0) options[System.Math.Min(choice, options.Length - 1)].OnClick();
        }
        else Managers.Instance.InputActions.FindActionMap("UI").FindAction("Submit").Perform();
        return true;
    }

    // Where the tutorial holds the move back, the player does what it shows: answers a happening that waits, or puts a
    // move skill on the one skill tile that the tutorial opens for it (a card that has none is put back), the newest
    // skills first, as the tutorial teaches those (the weather's cards are not the player's); once a card is placed or
    // put back, the player tries the move again. False when nothing is left to try this turn.
    static bool FollowTutorial(System.Collections.Generic.List<object> tried, out MoveSkill placed)
    {
        var skills = SkillManager.Instance;
        var card = System.Array.Find(Object.FindObjectsOfType<UIHappeningCard>(), c => c.RefHpnCase?.State == HpnCaseState.NORMAL && c.RefHpnCase.CurReservedHpnItem == null && !tried.Contains(c.RefHpnCase));
        var selected = skills.CurSelectedPlayerMoveSkill;
        placed = card == null ? selected : null;
        if (card != null) { tried.Add(card.RefHpnCase); card.ClickHappeningCard(); }
        else if (selected != null)
        {
            var tile = System.Array.Find(Object.FindObjectsOfType<SkillTile>(), t => t.IsSelectable);
            if (tile != null) tile.TryToReserveInnMoveSkillOnRow(); else skills.TryToExcuteMoveSkill(selected);
        }
        else if (skills.MoveSkills.OrderByDescending(s => TableDataManager.Instance.FindMoveSkillData(s.UID).unlockWeek)
                     .FirstOrDefault(s => s.GeneratorType != SkillGeneratorType.Weather && s.State == SkillState.NORMAL && s.IsSelectable(true) && !tried.Contains(s)) is MoveSkill next)
        {
            tried.Add(next);
            skills.TryToExcuteMoveSkill(next);
        }
        else return false;
        return true;
    }

    // The player answers what each turn asks: a happening that must be answered now, the turn's
    // notices, the day's checkout, the stage's result and any other popup, and executes each phase
    // that waits, until the stage is left. In a battle, the window's opening animation ends with
    // its event (the host's part, calling SetReady) and the player ends the battle with its button.
    // A happening is answered with its first choice, or its last (free mode's gold) where asked.
    public static void PlayStage(System.Func<bool> playing = null, bool lastChoice = false)
    {
        playing ??= () => ViewLoader.Instance.CurrentViewType == ViewType.StageView;
        bool battleReady = false, judge = false, retry = false;
        int heldTurn = -1, overSeconds = 0;
        string heldLine = null, shown = null; // the tutorial's line when it held the move, and after the last try
        MoveSkill placed = null;
        var tried = new System.Collections.Generic.List<object>();
        for (int second = 0; second < 600 && playing(); second++)
        {
            var battle = BattleWindow.Instance;
            bool inBattle = PhaseManager.Instance.CurrentType == PhaseType.Battle && battle != null && battle.gameObject.activeInHierarchy;
            if (!inBattle) battleReady = false;
            // The second week's tutorial has the player guard in its battle, the ninth week's has Butter engage: the
            // skill's card, then a camp.
            var week = inBattle && !StageView.Instance.IsFreeMode ? RecordDataManager.Instance.CurWeekCode : null;
            var tutorialSkill = SkillManager.Instance.BattleSkills.Find(skill => skill.UName ==
                (week == "theme01_stage02" && !StageManager.Instance.IsOccuredEvent("w02_stage_t1g") ? "bSkill_Inn_Guard"
                : week == "theme03_stage01" && !StageManager.Instance.IsOccuredEvent("w09_stage_03") ? "bSkill_Butter_Engagement" : null));
            var decision = Object.FindObjectOfType<HappeningDecisionPopup>();
            var notice = Object.FindObjectOfType<HappeningNoticePopup>();
            var checkout = Object.FindObjectOfType<InnCheckoutPopup>();
            var result = Object.FindObjectOfType<GameResultPopup>();
            var weekResult = Object.FindObjectOfType<GameResultPopup_FM>();
            var gameOver = Object.FindObjectOfType<GameOverPopup>();
            overSeconds = gameOver != null && gameOver.IsOpened && !StageView.Instance.IsFreeMode ? overSeconds + 1 : 0;
            bool held = !StageView.Instance.IsFreeMode && StageManager.Instance.NeedsTutorial && PhaseManager.Instance.CurrentType == PhaseType.Move
                && !PhaseManager.Instance.CurrentPhase.HasExecuted && heldTurn == StageManager.Instance.TurnCount;
            if (!held) { tried.Clear(); placed = null; heldLine = null; judge = retry = false; }
            if (judge && shown == null && DialogueManager.isActive) shown = DialogueManager.nodeData?.comments?.FirstOrDefault();
            if (AnswerDialogue()) { Seconds(0.3f); continue; }
            if (decision != null) { decision.ClickHpnItem(lastChoice ? decision.RefHpnCase.HpnWhenCoped.Length - 1 : 0); decision.Close(); }
            else if (PhaseManager.Instance.CurrentType == PhaseType.Move && HappeningCaseManager.Instance.HasNotReservingHpnsDueToExpire)
                System.Array.Find(Object.FindObjectsOfType<UIHappeningCard>(), card => card.RefHpnCase?.State == HpnCaseState.NORMAL && card.RefHpnCase.RemainedTurn <= 0).ClickHappeningCard();
            else if (notice != null) notice.CloseHpnNotice();
            else if (checkout != null) checkout.OK();
            else if (result != null) result.ClickToNext();
            else if (weekResult != null) weekResult.ClickToNext();
            // A story's game over: its text typed, the player leaves the quick-load list and goes back to the week's lobby.
            else if (overSeconds > 0 && PopupBase.Popups.Find(p => p != null && p.gameObject.activeInHierarchy) is PopupBase confirm) confirm.Ok();
            else if (overSeconds >= 4) { Managers.Instance.InputActions.FindActionMap("UI").FindAction("Cancel").Perform(); gameOver.GoToLobby(); }
            else if (overSeconds > 0) { }
            else if (FunctionPopupBase.Popups.Find(p => p != null && p.gameObject.activeInHierarchy) is FunctionPopupBase popup) popup.Close();
            else if (PopupBase.Popups.Find(p => p != null && p.gameObject.activeInHierarchy) is PopupBase message) message.Ok();
            else if (inBattle && !battleReady) { battle.SetReady(); battleReady = true; }
            else if (inBattle && battle.endBattleButton.gameObject.activeInHierarchy) { battle.Hide(); battleReady = false; }
            else if (tutorialSkill?.State == SkillState.NORMAL) SkillManager.Instance.TryToExcuteBattleSkill(tutorialSkill);
            else if (tutorialSkill?.State == SkillState.SELECTED)
            {
                if (battle.btnSelectingAll.isEnabled) battle.ClickToSelectCampAllForReservingSkill();
                else if (battle.btnSelectingAdv.isEnabled) battle.ClickToSelectCampMouForReservingSkill();
                else battle.ClickToSelectCampSeaForReservingSkill();
            }
            // A card after which the tutorial holds the move with the same line is taken back, so that its staff keep their
            // points; one that changed the line stays, and the cards taken back may be wanted now.
            else if (held && judge)
            {
                if (placed?.State == SkillState.RESERVED && shown == heldLine)
                    System.Array.Find(Object.FindObjectsOfType<SkillTile>(), t => t.RefSkillOnTile == placed)?.TryToCancelReservedInnMoveSkillOnRow();
                else if (placed?.State == SkillState.RESERVED) tried.Clear();
                heldLine = shown;
                placed = null;
                judge = false;
            }
            else if (held && !retry && FollowTutorial(tried, out var newlyPlaced)) { placed = newlyPlaced ?? placed; retry = newlyPlaced != null; }
            else if (PhaseManager.Instance.IsRequireUserReady)
            {
                heldTurn = PhaseManager.Instance.CurrentType == PhaseType.Move ? StageManager.Instance.TurnCount : -1;
                judge = true;
                retry = false;
                shown = null;
                Object.FindObjectOfType<StageView>().ExecutePhaseAction();
            }
            Seconds(1);
        }
        Seconds(10);
    }
}
