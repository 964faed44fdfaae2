using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Xunit;
using Zenvelin.SettingsGenerator;
using Zenvelin.UGUIComponentsForSettings;
using Object = UnityEngine.Object;

/// <summary>
/// Jobs that rest on the host's scene and prefab contents, played from the start as the player plays them: the
/// lobby's rooms and know-how, the stage's move skills and draw cards, the save view's new game, the settings.
/// </summary>
public class SceneJobsTests : GameTest
{
    static T Live<T>() where T : Object => Object.FindObjectOfType<T>();

    static InnStatusInLobby Inn => LobbyManager.Instance.InnStatus;

    // A new game played through its first two weeks into the third week's lobby; when the second week's stage shows its
    // result, it pays the tokens given (as a quest's or a battle's reward does) besides those its guests' fame earned,
    // and the mountain's are spent (as a happening's token cost takes them).
    static void IntoTheThirdWeeksLobby(int seaside, int all)
    {
        GamePlayer.NewGame();
        GamePlayer.EnterStage();
        GamePlayer.PlayStage();
        GamePlayer.EnterStage();
        GamePlayer.PlayStage(() => ViewLoader.Instance.CurrentViewType == ViewType.StageView && Live<GameResultPopup>() == null);
        var inn = InnManagerOnStage.Instance;
        inn.AddDirectlyTokenAndShowEffect(seaside, CampType.SEASIDE);
        inn.AddDirectlyTokenAndShowEffect(-inn.CurTokenMou, CampType.MOUNTAIN);
        inn.AddDirectlyTokenAndShowEffect(all, CampType.INN);
        GamePlayer.PlayStage();
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        Assert.Equal(3, RecordDataManager.Instance.CurStageNum);
    }

    // A space of the camp whose next level the inn may take this week, tokens aside.
    static TileSpace Expandable(CampType camp)
    {
        var tiles = InnTileManager.Instance;
        for (int pos = 0; pos < 13; pos++)
        {
            var space = tiles.FindTileSpaceForUIInnBoard(pos, camp);
            if (space != null && space.HasPurchasableThisWeek && !space.HasRestrictByStoryEvent && (space.IsRoomSpace
                ? tiles.CheckEnoughToBuyExceptTokens(space.PurchasableRoomTile) : tiles.CheckEnoughToBuyExceptTokens(space.PurchasableFacilTile)))
                return space;
        }
        return null;
    }

    static (int camp, int all) Cost(TileSpace space) => space.IsRoomSpace
        ? (space.PurchasableRoomTile.CostCampToken, space.PurchasableRoomTile.CostGoldToken)
        : (space.PurchasableFacilTile.CostCampToken, space.PurchasableFacilTile.CostGoldToken);

    [Fact]
    public void TheThirdWeekBuysAndRefundsInTheLobbyAndPlacesSkillsAndDrawsInTheStage()
    {
        IntoTheThirdWeeksLobby(seaside: 5, all: 5);
        var lobby = Live<InnLobbyView>();

        // Rooms: a seaside space is expanded with its tokens, a mountain one refused without, the first refunded.
        lobby.ShowManageInnMenu();
        Seconds(1);
        var manage = lobby.manageInn;
        int sea = Inn.CurTokenSea, allTokens = Inn.CurTokenAll;
        Assert.Equal(0, Inn.CurTokenMou);
        // The board's spaces are made anew after each trade: each is found again by its place.
        var seaside = Expandable(CampType.SEASIDE);
        TileSpace Seaside() => InnTileManager.Instance.FindTileSpaceForUIInnBoard(seaside.PosIndex, CampType.SEASIDE);
        var (campCost, allCost) = Cost(seaside);
        sbyte step = seaside.BoughtStep;
        manage.SelectTileAndShowDetail(seaside);
        manage.BoardTileDetail.ClickExpandButton();
        Seconds(1);
        Assert.Equal(step + 1, Seaside().BoughtStep);
        Assert.Equal((sea - campCost, allTokens - allCost), (Inn.CurTokenSea, Inn.CurTokenAll));

        var mountain = Expandable(CampType.MOUNTAIN);
        Assert.True(Cost(mountain).camp > 0);
        manage.SelectTileAndShowDetail(mountain);
        manage.BoardTileDetail.ClickExpandButton();
        Seconds(1);
        Assert.Equal(mountain.OwnedStep, InnTileManager.Instance.FindTileSpaceForUIInnBoard(mountain.PosIndex, CampType.MOUNTAIN).BoughtStep);

        manage.SelectTileAndShowDetail(Seaside());
        manage.BoardTileDetail.ClickRefundButton();
        Seconds(1);
        Assert.Equal(step, Seaside().BoughtStep);
        Assert.Equal((sea, allTokens), (Inn.CurTokenSea, Inn.CurTokenAll));

        // Know-how: the seaside board's first step (its first slot) is bought and refunded; the mountain one is refused.
        lobby.ShowPurchaseKnowhowMenu();
        Seconds(1);
        var knowhow = lobby.purchaseKnowhow;
        KnowhowBonus First(CampType camp) => KnowhowBonusManager.Instance.KnowhowBonus.Find(x => x.Camp == camp && x.Category == 1 && x.OrderByCategory == 1);
        knowhow.ClickToBuy();
        Seconds(1);
        Assert.True(First(CampType.SEASIDE).IsBought);
        Assert.Equal(sea - First(CampType.SEASIDE).CostCampToken, Inn.CurTokenSea);
        knowhow.ClickToRefund();
        Seconds(1);
        Assert.True(First(CampType.SEASIDE).IsNotBuy);
        Assert.Equal(sea, Inn.CurTokenSea);
        knowhow.ClickToMountainTab();
        knowhow.ClickToBuy();
        Seconds(1);
        Assert.True(First(CampType.MOUNTAIN).IsNotBuy);

        // The stage's first move phase.
        GamePlayer.EnterStage();
        GamePlayer.PlayStage(() => PhaseManager.Instance.CurrentType != PhaseType.Move);
        Assert.Equal(PhaseType.Move, PhaseManager.Instance.CurrentType);
        PlaceAndDeleteAMoveSkill();
        UseTheLocalEventsDrawCard();
        Assert.Empty(UnityHost.Exceptions);
    }

    // A move skill's card is picked (the skill mode's transition plays), the skill placed on an open tile slot and
    // deleted from it; a slot takes nothing while no skill is picked.
    static void PlaceAndDeleteAMoveSkill()
    {
        var cards = StageView.Instance.skillCardListForMoveAndBattle;
        var skill = SkillManager.Instance.MoveSkills.Find(x => x.State == SkillState.NORMAL && cards.GetUIMoveSkillCardBySkill(x) != null);
        cards.GetUIMoveSkillCardBySkill(skill).ClickSkillCard();
        Seconds(1);
        Assert.Equal(SkillState.SELECTED, skill.State);
        Assert.True(StageView.Instance.IsOnSkillMode);

        var slots = Object.FindObjectsOfType<SkillInfoType>();
        var slot = Array.Find(slots, x => x.IsActiveSlot);
        slot.ClickSkillTileBtn();
        Seconds(1);
        Assert.Equal(SkillState.RESERVED, skill.State);
        Assert.False(StageView.Instance.IsOnSkillMode);
        Assert.Same(skill, slot._parentUICtrlComponent.RefSkillTile.RefSkillOnTile);

        var other = Array.Find(slots, x => x != slot && x._parentUICtrlComponent.RefSkillTile.RefSkillOnTile == null);
        other.ClickSkillTileBtn();
        Seconds(1);
        Assert.Null(other._parentUICtrlComponent.RefSkillTile.RefSkillOnTile);

        Array.Find(Object.FindObjectsOfType<UISkillTile>(), x => x.BtnDeleteObj.activeSelf).ClickToDelete();
        Seconds(1);
        Assert.Null(slot._parentUICtrlComponent.RefSkillTile.RefSkillOnTile);
        Assert.NotEqual(SkillState.RESERVED, skill.State);
    }

    // The local event's draw card draws its happening once a theme; a second use is refused.
    static void UseTheLocalEventsDrawCard()
    {
        var local = InnManagerOnStage.Instance.LocalEventCon;
        var card = Array.Find(Object.FindObjectsOfType<UIDrawSkillCard>(), x => x.name.EndsWith("1"));
        Assert.True(local.CanOccurLocalEvent);
        card.ClickDrawCard();
        Seconds(1);
        Assert.Equal(3, local.CurUseWeekCount);
        var drawn = HappeningCaseManager.Instance.DrawnHpnCases.FindAll(x => x.UName == "hpn_reg_volunteer").Count;
        Assert.Equal(1, drawn);
        card.ClickDrawCard();
        Seconds(1);
        Assert.Equal(drawn, HappeningCaseManager.Instance.DrawnHpnCases.FindAll(x => x.UName == "hpn_reg_volunteer").Count);
    }

    [Fact]
    public void TheSaveViewsNewGameStartsTheFirstWeek()
    {
        GamePlayer.Boot();
        Live<TitleView>().PopupSaveLoad();
        Seconds(3);
        Assert.Equal(ViewType.SaveLoadView, ViewLoader.Instance.CurrentViewType);
        Live<SaveLoadView>().ClickNewGame();
        Seconds(3);
        Assert.Equal(ViewType.NewGameView, ViewLoader.Instance.CurrentViewType);
        Live<NewGameView>().ClickDifficultyNormal();
        Seconds(10);
        Assert.Equal(ViewType.InnLobbyView, ViewLoader.Instance.CurrentViewType);
        Assert.Equal(1, RecordDataManager.Instance.CurStageNum);
        Assert.Empty(UnityHost.Exceptions);
    }

    static ToggleUGUI Toggle(string name) => SettingsPopup.Instance.transform.Find(name).GetComponent<ToggleUGUI>();

    static bool EffectIsOn => SettingsVolume.Instance.GetOrAddComponent<PostProcessEffectSettings>().active;

    [Fact]
    public void FullScreenAndTheEffectSettingTakeEffectAndAreKeptAfterARestart()
    {
        GamePlayer.Boot();
        Live<TitleView>().PopupSettings();
        Seconds(1);
        Assert.True(Toggle("FullScreenToggle").IsOn);
        Assert.True(Screen.fullScreen);
        Assert.True(EffectIsOn);

        Toggle("FullScreenToggle").OnClick();
        Toggle("EffectToggle").OnClick();
        Seconds(1);
        Assert.False(Screen.fullScreen);
        Assert.False(EffectIsOn);
        SettingsPopup.Instance.ClickClose();
        Seconds(1);

        // A restart: the window and the settings are as they were left.
        Application.Quit();
        UnityHost.Reset();
        GamePlayer.Boot();
        Assert.False(Screen.fullScreen);
        Assert.False(EffectIsOn);
        Live<TitleView>().PopupSettings();
        Seconds(1);
        Assert.False(Toggle("FullScreenToggle").IsOn);
        Assert.True(Toggle("EffectToggle").IsOn);
        SettingsPopup.Instance.ClickClose();
        Seconds(1);
        Assert.Empty(UnityHost.Exceptions);
    }

    [Fact]
    public void TheSecondWeeksAtticHoldsItsCharacterWhoseDialoguePlaysAndIsRecorded()
    {
        GamePlayer.NewGame();
        GamePlayer.EnterStage();
        GamePlayer.PlayStage();
        Assert.Equal(2, RecordDataManager.Instance.CurStageNum);

        // The lobby opens in the attic: the week's room holds the collection and the week's character.
        var room = AtticRoomLoader.Instance.CurrentRoomGroup;
        var character = Array.Find(room.AtticObjects, x => x.ObjectType == AtticObjectType.CHARACTER);
        Assert.Equal("ATTIC_002", character.AtticDiagName);
        Assert.Contains(room.AtticObjects, x => x.ObjectType == AtticObjectType.OBJECT && x.AtticDiagName == "collection");
        int attic = TableDataManager.Instance.InnAtticDatas.Find(x => x.atticUName == "ATTIC_002").uid;
        Assert.True(Managers.Instance.CurTotalCollection.InnAtticFlags[attic].Item1);

        // Pressing the character's indicator: Sara walks to it and its dialogue plays, a line a click, to its end.
        character.speechBubbleUI.OnPress(true);
        Seconds(2);
        Assert.Equal(character.transform.position.x, InnAtticManager.Instance.Sara.transform.position.x, 2);
        Assert.True(AtticDialogueManager.isActive);
        Assert.False(AtticDialogueManager.nodeData.isPlayer);
        UIAtticDialogue.Instance.Interact();
        Assert.True(AtticDialogueManager.nodeData.isPlayer);
        UIAtticDialogue.Instance.Interact();
        Seconds(1);
        Assert.False(AtticDialogueManager.isActive);
        Assert.Empty(UnityHost.Exceptions);
    }

    // A test scene opened from the start, as the editor plays it; each is a run of its own.
    static T OpenTestScene<T>(string scene) where T : Object
    {
        UnityHost.Reset();
        BootScene.Open(scene);
        Seconds(1);
        return Live<T>();
    }

    static string Label(object tester, string field) =>
        ((UILabel)tester.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tester)).text;

    [Fact]
    public void EachTestSceneOpensFromTheStartAndIsDrivenByTheInput()
    {
        var hpns = TableDataManager.Instance.HpnCaseData.FindAll(x => x.strTitle != "");
        var happenings = OpenTestScene<HappeningTester>("HappeningTester");
        Assert.Equal(hpns[0].uName + " " + hpns[0].L10N_Title, Label(happenings, "_labelCurrent"));
        happenings.ClickRight();
        Assert.Equal(hpns[1].uName + " " + hpns[1].L10N_Title, Label(happenings, "_labelCurrent"));
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("TabLeft").Perform();
        Assert.Equal(hpns[0].uName + " " + hpns[0].L10N_Title, Label(happenings, "_labelCurrent"));
        Assert.Empty(UnityHost.Exceptions);

        var quest = TableDataManager.Instance.AllQuestDatas.Find(x => x.strTitle != "");
        var quests = OpenTestScene<QuestTester>("QuestTester");
        Assert.Equal(quest.uName + " " + quest.L10N_Title, Label(quests, "_labelCurrent"));
        Assert.StartsWith(Localization.Get(quest.strResultDesc_Success), Label(quests, "_labelResult"));
        Assert.Empty(UnityHost.Exceptions);

        // The tester's one button plays the scene's dialogue and stops it.
        var dialogue = OpenTestScene<DialogueTester>("DialogueTester");
        dialogue.ButtonInteract();
        Seconds(1);
        Assert.False(DialoguePortraitPopup.Instance.isEnd);
        Assert.True(DialogueManager.isActive);
        dialogue.ButtonInteract();
        Seconds(1);
        Assert.True(DialoguePortraitPopup.Instance.isEnd);
        Assert.Empty(UnityHost.Exceptions);

        // The blank font draws nothing: every character of the lines is found missing.
        var fonts = OpenTestScene<FontAssetTester>("FontAssetTester");
        fonts.StartCheck();
        var lines = TableDataManager.Instance.DiagDatas;
        for (int i = 0; i < lines.Count && Label(fonts, "_number") != $"{lines.Count} / {lines.Count}"; i++) Seconds(1);
        Assert.Equal($"{lines.Count} / {lines.Count}", Label(fonts, "_number"));
        Assert.All(Localization.Get(lines[^1].strComment), c => Assert.Contains(c, fonts.MissingChar));
        Assert.Empty(UnityHost.Exceptions);

        OpenTestScene<Managers>("TestPopup");
        TestPopup.Show();
        Seconds(1);
        var popup = Live<TestPopup>();
        Assert.Contains(popup, PopupBase.Popups);
        popup.Close();
        Seconds(1);
        Assert.DoesNotContain(popup, PopupBase.Popups);
        Assert.Empty(UnityHost.Exceptions);
    }
}
