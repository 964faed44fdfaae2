using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>The player's steps that the jobs through the start share: the boot, a new game, a stage's entry and its turns.</summary>
static class GamePlayer
{
    static void Seconds(float seconds) => UnityHost.RunFrames((int)(seconds * 60));

    public static void Boot()
    {
        BootScene.Make();
        var logo = UnityHost.AddSceneObject<LogoScene>("LogoScene");
        Seconds(2);
        logo.OnFinish();
        Seconds(4);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").Perform();
        Seconds(2);
    }

    // From the boot, a new game of normal difficulty through its prologue into the lobby.
    public static void NewGame()
    {
        Boot();
        Object.FindObjectOfType<TitleView>().StartNewGame();
        Seconds(3);
        Object.FindObjectOfType<NewGameView>().ClickDifficultyNormal();
        Seconds(10);
    }

    // From the lobby (in whichever mode it starts), through the preparations into the stage.
    public static void EnterStage()
    {
        Object.FindObjectOfType<InnLobbyView>().ClickToPreparations();
        Seconds(2);
        Object.FindObjectOfType<IntermissionStagePreparing>().EnterGame();
        Seconds(15);
        Object.FindObjectOfType<CameraControl>().OnFinishStartAnimation();
        Seconds(20);
    }

    // The player answers what each turn asks: a happening that must be answered now, the turn's
    // notices, the day's checkout, the stage's result and any other popup, and executes each phase
    // that waits, until the stage is left. In a battle, the window's opening animation ends with
    // its event (the host's part, calling SetReady) and the player ends the battle with its button.
    // A happening is answered with its first choice, or its last (free mode's gold) where asked.
    public static void PlayStage(System.Func<bool> playing = null, bool lastChoice = false)
    {
        playing ??= () => ViewLoader.Instance.CurrentViewType == ViewType.StageView;
        bool battleReady = false;
        for (int second = 0; second < 600 && playing(); second++)
        {
            var battle = BattleWindow.Instance;
            bool inBattle = PhaseManager.Instance.CurrentType == PhaseType.Battle && battle != null && battle.gameObject.activeInHierarchy;
            if (!inBattle) battleReady = false;
            // The second week's tutorial has the player guard in its battle: the skill's card, then a camp.
            var guard = inBattle && RecordDataManager.Instance.CurWeekCode == "theme01_stage02" && !StageManager.Instance.IsOccuredEvent("w02_stage_t1g")
                ? SkillManager.Instance.BattleSkills.Find(skill => skill.UName == "bSkill_Inn_Guard") : null;
            var decision = Object.FindObjectOfType<HappeningDecisionPopup>();
            var notice = Object.FindObjectOfType<HappeningNoticePopup>();
            var checkout = Object.FindObjectOfType<InnCheckoutPopup>();
            var result = Object.FindObjectOfType<GameResultPopup>();
            var weekResult = Object.FindObjectOfType<GameResultPopup_FM>();
            if (decision != null) { decision.ClickHpnItem(lastChoice ? decision.RefHpnCase.HpnWhenCoped.Length - 1 : 0); decision.Close(); }
            else if (PhaseManager.Instance.CurrentType == PhaseType.Move && HappeningCaseManager.Instance.HasNotReservingHpnsDueToExpire)
                System.Array.Find(Object.FindObjectsOfType<UIHappeningCard>(), card => card.RefHpnCase?.State == HpnCaseState.NORMAL && card.RefHpnCase.RemainedTurn <= 0).ClickHappeningCard();
            else if (notice != null) notice.CloseHpnNotice();
            else if (checkout != null) checkout.OK();
            else if (result != null) result.ClickToNext();
            else if (weekResult != null) weekResult.ClickToNext();
            else if (FunctionPopupBase.Popups.Find(p => p != null && p.gameObject.activeInHierarchy) is FunctionPopupBase popup) popup.Close();
            else if (PopupBase.Popups.Find(p => p != null && p.gameObject.activeInHierarchy) is PopupBase message) message.Ok();
            else if (inBattle && !battleReady) { battle.SetReady(); battleReady = true; }
            else if (inBattle && battle.endBattleButton.gameObject.activeInHierarchy) { battle.Hide(); battleReady = false; }
            else if (guard?.State == SkillState.NORMAL) SkillManager.Instance.TryToExcuteBattleSkill(guard);
            else if (guard?.State == SkillState.SELECTED)
            {
                if (battle.btnSelectingAll.isEnabled) battle.ClickToSelectCampAllForReservingSkill();
                else if (battle.btnSelectingAdv.isEnabled) battle.ClickToSelectCampMouForReservingSkill();
                else battle.ClickToSelectCampSeaForReservingSkill();
            }
            else if (PhaseManager.Instance.IsRequireUserReady) Object.FindObjectOfType<StageView>().ExecutePhaseAction();
            Seconds(1);
        }
        Seconds(10);
    }
}
