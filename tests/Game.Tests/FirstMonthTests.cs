using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// A new game's first month, played once from the start as a player plays it: the boot and the title, a new game, the
/// first week's lobby dialogue and tutorial, the second week's attic and lobby, where the player saves; the third
/// week's lobby, where the player builds, buys knowhow and reserves a happening, and its stage, left for the title and
/// continued; the fourth week to the monthly result and the second theme's lobby, where tokens are exchanged; then back
/// to the title for the collection and the load of the saved slot, and a restart. What the game computed is recorded
/// for the tests below.
/// </summary>
public class FirstMonthPlay : GameTest
{
    public readonly List<string> Exceptions = new();
    public readonly Dictionary<string, object> Values = new();          // what the game computed, by name
    public readonly HashSet<(string quest, QuestDoneType done)> PaidQuests = new();
    public readonly HashSet<(string item, bool resultB)> HappeningResults = new();
    public readonly List<int> Visitors = new();                          // the most guests that came to the inn, a week

    static T Live<T>() where T : Object => Object.FindObjectOfType<T>();
    static ViewType View => ViewLoader.Instance.CurrentViewType;
    static RecordDataManager Record => RecordDataManager.Instance;
    static InnStatusInLobby Inn => LobbyManager.Instance.InnStatus;
    static bool Occured(string innEvent) => Record.IsOccuredEvent(innEvent);
    static bool Achieved(string name) => SteamUserStats.GetAchievement(name, out bool achieved) && achieved;
    static readonly string[] InnSkills = { "mSkill_Inn_Handout", "mSkill_Inn_FoodStall", "mSkill_Inn_Caffeine", "mSkill_Inn_Wheel" };

    void Set(string name, object value) => Values[name] = value;

    public FirstMonthPlay()
    {
        try { Play(); }
        finally { Exceptions.AddRange(UnityHost.Exceptions.Select(x => x.ToString())); }
    }

    void Play()
    {
        GamePlayer.Boot();
        Set("TitleMenu", Live<TitleView>().titleMenuSet.activeSelf);
        Set("Characters", TableDataManager.Instance.CharacterDatas.Count);
        Set("BootView", View);

        // A new game: normal difficulty, its prologue, the first week's lobby and its dialogue, whose choice the player
        // answers with the second option.
        Live<TitleView>().StartNewGame();
        Seconds(3);
        Live<NewGameView>().ClickDifficultyNormal();
        Seconds(10);
        Set("NewGameView", View);
        Set("NewGameWeek", Record.CurStageNum);
        Set("LobbyDialogue", DialogueManager.isActive && Occured("w01_lobby_01"));
        for (int i = 0; i < 10 && !DialogueManager.nodeData.isPlayer; i++) { GamePlayer.AnswerDialogue(); Seconds(1); }
        GamePlayer.AnswerDialogue(1);
        Seconds(1);
        Set("ChoiceNode", DialogueManager.nodeData.nodeID);

        // The first week: the tutorial unlocks the inn's skills; guests come and stay.
        GamePlayer.EnterStage();
        Set("FirstStageView", View);
        Set("FirstStagePhase", PhaseManager.Instance.CurrentPhase != null);
        Set("InnSkillsLockedAtStart", InnSkills.All(name => SkillManager.Instance.MoveSkills.Find(s => s.UName == name).State == SkillState.LOCKED));
        bool unlocked = false;
        int guests = 0, staying = 0;
        PlayWeek(() =>
        {
            // At the first turn's move, the food stall (which the third turn's event unlocks) is clicked and then a skill
            // tile: refused.
            var stall = SkillManager.Instance.MoveSkills.Find(s => s.UName == "mSkill_Inn_FoodStall");
            if (!Values.ContainsKey("LockedRefused") && stall.State == SkillState.LOCKED && PhaseManager.Instance.CurrentType == PhaseType.Move
                && PhaseManager.Instance.IsRequireUserReady && !DialogueManager.isActive && SkillManager.Instance.CurSelectedPlayerMoveSkill == null)
            {
                int wispies = WorkerManager.Instance.WispieWorkers.Count(x => x.WorkerState == WorkerState.NORMAL);
                stall.SkillCard.ClickSkillCard();
                Seconds(1);
                Array.Find(Object.FindObjectsOfType<SkillTile>(), t => t.RefSkillOnTile == null).TryToReserveInnMoveSkillOnRow();
                Set("LockedRefused", (stall.State, SkillManager.Instance.CurSelectedPlayerMoveSkill, Array.Exists(Object.FindObjectsOfType<SkillTile>(), t => t.RefSkillOnTile != null),
                    wispies - WorkerManager.Instance.WispieWorkers.Count(x => x.WorkerState == WorkerState.NORMAL)));
            }
            unlocked = InnSkills.All(name => SkillManager.Instance.MoveSkills.Find(s => s.UName == name).State != SkillState.LOCKED);
            guests = Math.Max(guests, CharacterManager.Instance.Characters.Count);
            staying = Math.Max(staying, CharacterManager.Instance.FindVisitorsInStayingCurPeriod()?.Count ?? 0);
        });
        Set("InnSkillsUnlocked", unlocked);
        Set("Guests", guests);
        Set("Staying", staying);
        Set("TutorialEvents", new[] { "w01_stage_t01a", "w01_stage_t01b", "w01_stage_t03a", "w01_stage_t04a", "w01_stage_t05", "w01_stage_t06a", "w01_stage_t07" }.Where(e => !Occured(e)).ToArray());

        // The second week's lobby: it opens in the attic, whose character's dialogue plays; the lobby's entry event.
        Set("SecondWeekView", View);
        Set("SecondWeek", Record.CurStageNum);
        Set("SecondLobbyEntry", Occured("w02_lobby_01") && !Occured("w02_lobby_01T"));
        Attic();
        ToTheLobby();
        SaveInSlot();
        GamePlayer.EnterStage();
        Set("SecondLobbyToStage", Occured("w02_lobby_01T"));
        // At the week's result, the seaside's tokens are spent (as a happening's token cost takes them).
        PlayWeek(() => Live<GameResultPopup>() == null);
        InnManagerOnStage.Instance.AddDirectlyTokenAndShowEffect(-InnManagerOnStage.Instance.CurTokenSea, CampType.SEASIDE);
        PlayWeek();

        // The third week's lobby: rooms and facilities; then its stage.
        ToTheLobby();
        Rooms(refuse: true);
        Rooms(refuse: false);
        GamePlayer.EnterStage();
        // The stage has the tile the lobby built at its space.
        var (camp, pos, uid) = ((CampType, int, int))Values["Built"];
        var tiles = InnTileManager.Instance;
        Set("BuiltOnStage", tiles.FindRoomTileAtStage((sbyte)pos, (int)camp)?.UID ?? tiles.FindFacilTileAtStage((sbyte)pos, (int)camp)?.UID ?? 0);
        GamePlayer.PlayStage(() => PhaseManager.Instance.CurrentType != PhaseType.Move);
        UseTheLocalEventsDrawCard();
        PlayWeek();

        // The fourth week to the monthly result.
        ToTheLobby();
        GoalsMenu("FirstMonthGoalRows");
        GamePlayer.EnterStage();
        PlayWeek();
        Set("ResultView", View);
        Set("ThemeRank", Record.RecordData.themeProgressInfos[0].themeRank);
        Set("Goals", Record.CurThemeInfo.CurMonGoals.Select(g => (g.ConditionType, g.CheckAction?.GetType().Name, g.MgCondState)).ToArray());
        Set("Chapter01", Achieved("chapter_01"));
        Seconds(10);
        MonthlyResultView.Instance.ClickButtonClose();
        Seconds(1);
        Set("AfterResultView", View);
        Seconds(10);
        Set("SecondThemeView", View);
        Set("SecondTheme", (Record.CurThemeNum, Record.CurStageNum));
        ToTheLobby();

        // The second month's lobby: both camps' fame tiers, whose achievement is set through Steam; the lobby's autosave row
        // holds the new week.
        Set("FameTiers", (Inn.CampStatInLobby_Mou.CurFameTier, Inn.CampStatInLobby_Sea.CurFameTier));
        GoalsMenu("SecondMonthGoalRows");
        Set("BronzeAchieved", Achieved(TableDataManager.Instance.AchievementDatas.Find(a => a.uid == (int)AchievementUid.reputation_bronze).GetRegisterID));
        Set("AutosaveWeek", ES3.Load<SaveSlotInfo>(DIConstants.SaveKeyPrefix_slotInfo + "00", DIConstants.SaveFilePath).curWeek);
        Knowhow();
        Reserve();

        // The fifth week's stage: the reserved happening is drawn at its first turn, the knowhow's visitors come.
        GamePlayer.EnterStage();
        string reserved = TableDataManager.Instance.FindHappeningCaseData((int)Values["ReservedUid"]).uName;
        Set("ReservedDrawn", HappeningCaseManager.Instance.AllHpnCasesOnTimeTable.Exists(c => c.UName == reserved));
        Set("ReservedCard", Array.Exists(Object.FindObjectsOfType<UIHappeningCard>(), c => c.RefHpnCase?.UName == reserved));
        Set("KnowhowVisitors", (KnowhowBonusManager.Instance.GetBaseDataForSpawnVisitor(CampType.SEASIDE).visLvType, KnowhowBonusManager.Instance.GetBaseDataForSpawnVisitor(CampType.MOUNTAIN).visLvType));
        Live<HappeningNoticePopup>()?.CloseHpnNotice();
        Seconds(2);

        // The stage menu's system tab goes back to the title, saving the stage; the title's continue loads it.
        int day = StageManager.Instance.DayCount, gold = Record.RecordData.gold;
        ReturnToTitle();
        Set("Continuable", CommonMethods.HasContinuableStage);
        Record.RecordData.gold = gold + 100; // what is in memory is not what the continue loads
        Collection();
        Live<TitleView>().PopupContinue();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(15);
        Live<CameraControl>().OnFinishStartAnimation();
        Seconds(10);
        Set("Continued", (View, Record.CurStageNum, StageManager.Instance.DayCount - day, Record.RecordData.gold - gold));

        // Back to the title; the save view: an empty slot is refused, the second week's slot loads its lobby.
        Live<HappeningNoticePopup>()?.CloseHpnNotice();
        Seconds(2);
        ReturnToTitle();
        Live<TitleView>().PopupSaveLoad();
        Seconds(3);
        var slots = Object.FindObjectsOfType<UISaveSlot>();
        var empty = Array.Find(slots, x => x.gameObject.activeInHierarchy && !x.GetComponentInChildren<UIButton>(true).isEnabled);
        empty?.GetComponentInChildren<UIButton>(true).Click();
        Seconds(1);
        Set("EmptySlotRefused", (empty != null, Live<OkCancelPopup>() == null, View));
        Array.Find(slots, x => (int)typeof(UISaveSlot).GetField("_slotNumForSaveLoad", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(x) == 1).ClickBtn();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(10);
        Set("Loaded", (View, Record.CurStageNum, Record.RecordData.gold));

        // A restart: the achievements' records in the total collection are read back from its save.
        Application.Quit();
        UnityHost.Reset();
        GamePlayer.Boot();
        var achieved = Managers.Instance.CurTotalCollection.AchieveFlags;
        Set("CollectedAchievements", TableDataManager.Instance.AchievementDatas.Where(a => achieved.TryGetValue(a.uid, out var flag) && flag.Item1).Select(a => a.uName).ToArray());
    }

    void ReturnToTitle()
    {
        StageView.Instance.OpenMenuPopup(StageMenuTab.SYSTEM);
        Seconds(1);
        Live<StageMenuSystemTab>().ClickReturnToTitle();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(5);
        Set("TitleAgain", View);
        Managers.Instance.InputActions.FindActionMap("UI").FindAction("AnyKey").Perform();
        Seconds(2);
    }

    // The title's extras -> collection, its dialogues' tab: the first theme's dialogues that play unlocked can be played
    // again, the others stay locked; then back to the title.
    void Collection()
    {
        Live<TitleView>().PopupExtras();
        Seconds(2);
        Live<ExtrasView>().GoCollection();
        Seconds(2);
        Set("CollectionView", View);
        var popup = Live<UICollectionPopup>();
        popup.SetMenuTab(2);
        Seconds(1);
        var events = TableDataManager.Instance.GetAllInnEventDataForCollection(1);
        var items = popup.tabDialogues.GetComponentsInChildren<UICollectionDiagItem>(true).Where(x => x.gameObject.activeSelf).ToArray();
        var field = typeof(UICollectionDiagItem).GetField("_refEventData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        Set("CollectionOpen", items.Where(x => field.GetValue(x) != null).Select(x => ((InnEventData)field.GetValue(x)).uName).ToArray());
        Set("CollectionItems", (items.Length, events.Count, events.Count(e => Occured(e.uName))));
        // An open row plays its dialogue again.
        items.First(x => (field.GetValue(x) as InnEventData)?.uName == "w01_lobby_01").ClickToStartDialogue();
        Seconds(1);
        Set("CollectionReplay", DialogueManager.isActive ? DialogueManager.nodeData?.comments?.FirstOrDefault() : null);
        for (int second = 0; second < 60 && GamePlayer.AnswerDialogue(); second++) Seconds(1);
        Gallery(popup);
        Videos(popup);
        Live<CollectionView>().GoBack();
        Seconds(2);
        Live<ExtrasView>().GoBack();
        Seconds(2);
        Set("BackFromCollection", View);
    }

    static List<UICollectionGalleryItem> Slots(object tab, string field) =>
        (List<UICollectionGalleryItem>)tab.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tab);

    // The collection's gallery tab, page by page: a slot for each row, open for the pictures that the story's callbacks
    // unlocked (recorded in the game's record), locked otherwise; a press on an open one shows its picture.
    void Gallery(UICollectionPopup popup)
    {
        Set("GalleryRecorded", Record.RecordData.colGalleryFlags.Keys.OrderBy(x => x).ToArray());
        popup.SetMenuTab(3);
        Seconds(1);
        var slots = Slots(popup.tabGallery, "_listGalleryItems");
        var label = (UILabel)typeof(UICollectionGallery).GetField("_labelPageNum", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(popup.tabGallery);
        int pages = int.Parse(label.text.Split('/')[1]);
        var open = new List<int>();
        for (int page = 1; page <= pages; page++, popup.tabGallery.ClickToNavigateNext())
            open.AddRange(slots.Select(x => x.RefItemUID).Where(uid => uid != 0));
        Set("GalleryPages", (pages, slots.Count));
        Set("GalleryOpen", open.OrderBy(x => x).ToArray());
        popup.SetMenuTab(3);
        slots[0].gameObject.SendMessage("OnPress", true);
        Seconds(1);
        Set("GalleryPicture", popup.tabGallery.IsImageViewing);
        popup.tabGallery.HideImageDetail();
        Seconds(1);
    }

    // The collection's videos tab: a slot for each row, open for the prologues played (the first and second themes'); a
    // press on the second plays its prologue, which ends back in the collection.
    void Videos(UICollectionPopup popup)
    {
        popup.SetMenuTab(4);
        Seconds(1);
        var slots = Slots(popup.tabVideo, "_listVideoItems");
        Set("VideoSlots", slots.Count);
        Set("VideoOpen", slots.Select(x => x.RefItemUID).Where(uid => uid != 0).ToArray());
        slots.Find(x => x.RefItemUID == 799902)?.gameObject.SendMessage("OnPress", true);
        Seconds(2);
        var playing = View;
        for (int second = 0; second < 20 && View != ViewType.CollectionView; second++) Seconds(1);
        Seconds(2);
        Set("VideoPlayed", (playing, View));
    }

    // The knowhow menu: the seaside board's first step is bought with its token, refunded and bought again.
    void Knowhow()
    {
        var lobby = Live<InnLobbyView>();
        Set("KnowhowHiddenBeforeItsMenu", Live<UIPurchaseKnowhow>() == null);
        lobby.ShowPurchaseKnowhowMenu();
        Seconds(1);
        AnswerLobbyDialogues();
        var knowhow = lobby.purchaseKnowhow;
        KnowhowBonus First() => KnowhowBonusManager.Instance.KnowhowBonus.Find(x => x.Camp == CampType.SEASIDE && x.Category == 1 && x.OrderByCategory == 1);
        int sea = Inn.CurTokenSea;
        knowhow.ClickToSeasideTab();
        knowhow.ClickToBuy();
        Seconds(1);
        Set("KnowhowBought", (First().IsBought, sea - Inn.CurTokenSea, First().CostCampToken, Achieved("knowhow")));
        knowhow.ClickToRefund();
        Seconds(1);
        Set("KnowhowRefunded", (First().IsNotBuy, sea - Inn.CurTokenSea));
        knowhow.ClickToBuy();
        Seconds(1);
        lobby.GoBack();
        Seconds(1);
        AnswerLobbyDialogues();
    }

    // The image menu reserves the mountain's local happening for its tokens; the same camp again is refused.
    void Reserve()
    {
        var lobby = Live<InnLobbyView>();
        lobby.ShowManageImageMenu();
        Seconds(1);
        AnswerLobbyDialogues();
        int mou = Inn.CurTokenMou;
        lobby.manageImage.ClickMountainDirectly();
        int spent = mou - Inn.CurTokenMou;
        lobby.manageImage.ClickMountainDirectly();
        Set("Reserved", (spent, mou - Inn.CurTokenMou));
        Set("ReservedUid", LobbyManager.Instance.ReserveHpnManager.CurReservedHpnUID);
        lobby.GoBack();
        Seconds(1);
        AnswerLobbyDialogues();
    }

    // The first turn's notice that comes with both quests and happening cards drawn: its first page shows the quests; the
    // player's first press turns to the happenings' page, the second closes the notice.
    void NoticePages()
    {
        var notice = Live<HappeningNoticePopup>();
        var cards = HappeningCaseManager.Instance.JustDrawedHpnCases.Where(x => x.UseHpnCard).Select(x => x.UName).OrderBy(x => x).ToArray();
        if (Values.ContainsKey("NoticePages") || notice == null || cards.Length == 0 || QuestManager.Instance.JustDrawedQuests.Count == 0) return;
        static string[] Shown<T>() where T : Component => Object.FindObjectsOfType<T>().Select(x => x.name).OrderBy(x => x).ToArray();
        Seconds(2);
        var first = (Shown<UIQuestNoticeItem>().Length, Shown<UIHappeningNoticeItem>().Length);
        notice.CloseHpnNotice();
        Seconds(2);
        var turned = (notice.IsOpened, Shown<UIQuestNoticeItem>().Length, Shown<UIHappeningNoticeItem>().Select(x => x[6..]).OrderBy(x => x).ToArray());
        notice.CloseHpnNotice();
        Seconds(1);
        Set("NoticePages", (cards, first, turned, notice.IsOpened));
    }

    // A turn's notice that comes with happening cards and no quest drawn: its one page shows the happenings, and the
    // player's first press closes it.
    void NoticeOfHappeningsOnly()
    {
        var notice = Live<HappeningNoticePopup>();
        var cards = HappeningCaseManager.Instance.JustDrawedHpnCases.Where(x => x.UseHpnCard).Select(x => x.UName).OrderBy(x => x).ToArray();
        if (Values.ContainsKey("NoticeOfHappenings") || notice == null || cards.Length == 0 || QuestManager.Instance.JustDrawedQuests.Count != 0) return;
        Seconds(2);
        var shown = Object.FindObjectsOfType<UIHappeningNoticeItem>().Select(x => x.name[6..]).OrderBy(x => x).ToArray();
        notice.CloseHpnNotice();
        Seconds(1);
        Set("NoticeOfHappenings", (cards, shown, notice.IsOpened));
    }

    // A week from the lobby's preparations to the next lobby (or the month's result), seen each second.
    void PlayWeek(Action observe = null) => PlayWeek(() => { observe?.Invoke(); return true; });

    void PlayWeek(Func<bool> playing)
    {
        int visitors = 0;
        GamePlayer.PlayStage(() =>
        {
            if (View != ViewType.StageView || !playing()) return false;
            NoticePages();
            NoticeOfHappeningsOnly();
            var inn = InnManagerOnStage.Instance;
            if (inn?.CampStat_Mou == null) return true;
            visitors = Mathf.Max(visitors, inn.CampStat_Mou.TotalVisit + inn.CampStat_Sea.TotalVisit);
            // A quest is DONE once its rewards are paid; a choice is DONE once its result's effects are applied.
            foreach (var quest in QuestManager.Instance.AllQuestItems)
                if (quest.State == QuestState.DONE) PaidQuests.Add((quest.UName, quest.QDoneType));
            foreach (var hpnCase in HappeningCaseManager.Instance.AllHpnCasesOnTimeTable)
                foreach (var item in hpnCase.HpnWhenCoped ?? new HappeningItem[0])
                    if (item.State == HpnItemState.DONE && item.HpnEffects != null) HappeningResults.Add((item.UName, item.IsResultB));
            return true;
        });
        Visitors.Add(visitors);
    }

    // From the attic (or wherever the lobby opens) to the lobby's own menu, its dialogues answered.
    static void ToTheLobby()
    {
        AnswerLobbyDialogues();
        Live<InnLobbyView>().ClickToPreparations();
        Seconds(2);
        AnswerLobbyDialogues();
    }

    // The lobby's goals menu: the month's goals, and the rows it shows.
    void GoalsMenu(string name)
    {
        var lobby = Live<InnLobbyView>();
        lobby.ShowMGoalPopup();
        Seconds(1);
        Set(name, (Record.CurThemeInfo.CurMonGoals.Count, lobby.monthlyGoal.GetComponentsInChildren<UIMGoalItem>().Length));
        lobby.GoBack();
        Seconds(1);
    }

    static void AnswerLobbyDialogues()
    {
        for (int i = 0; i < 60 && GamePlayer.AnswerDialogue(); i++) Seconds(0.5f);
        Seconds(1);
    }

    // The attic: the week's room holds the collection and the week's character, whose dialogue plays when the player
    // presses its indicator: Sara walks to it, a line a click, to its end.
    void Attic()
    {
        var room = AtticRoomLoader.Instance.CurrentRoomGroup;
        var character = Array.Find(room.AtticObjects, x => x.ObjectType == AtticObjectType.CHARACTER);
        Set("AtticCharacter", character.AtticDiagName);
        Set("AtticCollection", room.AtticObjects.Any(x => x.ObjectType == AtticObjectType.OBJECT && x.AtticDiagName == "collection"));
        int attic = TableDataManager.Instance.InnAtticDatas.Find(x => x.atticUName == "ATTIC_002").uid;
        Set("AtticFlag", Managers.Instance.CurTotalCollection.InnAtticFlags[attic].Item1);
        character.speechBubbleUI.OnPress(true);
        Seconds(2);
        Set("SaraAtCharacter", Math.Abs(character.transform.position.x - InnAtticManager.Instance.Sara.transform.position.x) < 0.01f);
        bool active = AtticDialogueManager.isActive, firstLine = !AtticDialogueManager.nodeData.isPlayer;
        UIAtticDialogue.Instance.Interact();
        bool choice = AtticDialogueManager.nodeData.isPlayer;
        UIAtticDialogue.Instance.Interact();
        Seconds(1);
        Set("AtticDialogue", active && firstLine && choice && !AtticDialogueManager.isActive);
    }

    // The local event's draw card draws its happening once a theme; a second use is refused.
    void UseTheLocalEventsDrawCard()
    {
        var local = InnManagerOnStage.Instance.LocalEventCon;
        var card = Array.Find(Object.FindObjectsOfType<UIDrawSkillCard>(), x => x.name.EndsWith("1"));
        bool could = local.CanOccurLocalEvent;
        card.ClickDrawCard();
        Seconds(1);
        int drawn = HappeningCaseManager.Instance.DrawnHpnCases.FindAll(x => x.UName == "hpn_reg_volunteer").Count;
        card.ClickDrawCard();
        Seconds(1);
        Set("LocalEvent", (could, local.CurUseWeekCount, drawn, HappeningCaseManager.Instance.DrawnHpnCases.FindAll(x => x.UName == "hpn_reg_volunteer").Count));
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

    static (int camp, int all, int uid) Offer(TileSpace space) => space.IsRoomSpace
        ? (space.PurchasableRoomTile.CostCampToken, space.PurchasableRoomTile.CostGoldToken, space.PurchasableRoomTile.UID)
        : (space.PurchasableFacilTile.CostCampToken, space.PurchasableFacilTile.CostGoldToken, space.PurchasableFacilTile.UID);

    // The lobby's rooms and facilities: a seaside space is refused without the seaside's tokens; a mountain one is
    // expanded with its tokens, refunded and expanded again. The board's spaces are made anew after each trade, so each
    // is found again by its place.
    void Rooms(bool refuse)
    {
        var lobby = Live<InnLobbyView>();
        lobby.ShowManageInnMenu();
        Seconds(1);
        AnswerLobbyDialogues();
        var manage = lobby.manageInn;
        TileSpace At(TileSpace space) => InnTileManager.Instance.FindTileSpaceForUIInnBoard(space.PosIndex, space.CampType);
        if (refuse)
        {
            var next = Expandable(CampType.SEASIDE);
            sbyte before = next.BoughtStep;
            int tokens = Inn.CurTokenSea;
            manage.SelectTileAndShowDetail(next);
            manage.BoardTileDetail.ClickExpandButton();
            Seconds(1);
            Set("RefusedSteps", (before, At(next).BoughtStep, tokens, Inn.CurTokenSea, Offer(next).camp));
        }
        else
        {
            var space = Expandable(CampType.MOUNTAIN);
            var (campCost, allCost, uid) = Offer(space);
            int tokens = Inn.CurTokenMou, all = Inn.CurTokenAll;
            sbyte step = space.BoughtStep;
            manage.SelectTileAndShowDetail(space);
            manage.BoardTileDetail.ClickExpandButton();
            Seconds(1);
            Set("Expanded", (At(space).BoughtStep - step, tokens - Inn.CurTokenMou, all - Inn.CurTokenAll, campCost, allCost));
            manage.SelectTileAndShowDetail(At(space));
            manage.BoardTileDetail.ClickRefundButton();
            Seconds(1);
            Set("Refunded", (At(space).BoughtStep - step, tokens - Inn.CurTokenMou, all - Inn.CurTokenAll));
            manage.SelectTileAndShowDetail(At(space));
            manage.BoardTileDetail.ClickExpandButton();
            Seconds(1);
            Set("Built", (CampType.MOUNTAIN, space.PosIndex, uid));
        }
        lobby.GoBack();
        Seconds(1);
        AnswerLobbyDialogues();
    }

    // The lobby's exchange menu: one exchange a week, of five tokens of each camp for one of the inn's.
    void TryExchange(string name)
    {
        var lobby = Live<InnLobbyView>();
        lobby.ShowExchangeTokenMenu();
        Seconds(1);
        var before = (Inn.CurTokenMou, Inn.CurTokenSea, Inn.CurTokenAll);
        lobby.exchangeToken.ClickExchange();
        Set("Exchange" + name, (before, (Inn.CurTokenMou, Inn.CurTokenSea, Inn.CurTokenAll), LobbyManager.Instance.ExchangeTokenManager.CurExchangeCount));
        lobby.GoBack();
        Seconds(1);
    }

    // The lobby's system menu -> save -> the first row, a new slot (01) -> OK; "saved" has only its close button.
    void SaveInSlot()
    {
        Live<InnLobbyView>().ShowSystemMenu();
        Seconds(1);
        Live<UISystemMenu>().ShowSavePopup();
        Seconds(3);
        Set("SaveView", View);
        Live<UISaveSlot>().ClickBtn();
        Seconds(1);
        Live<OkCancelPopup>().Ok();
        Seconds(1);
        Live<OkCancelPopup>().Cancel();
        Seconds(3);
        Set("SavedBackInLobby", View);
        Set("SavedWeekGold", (Record.CurStageNum, Record.RecordData.gold));
    }
}

/// <summary>A new game's first month, from the one play above.</summary>
public class FirstMonthTests : GameTest, IClassFixture<FirstMonthPlay>
{
    readonly FirstMonthPlay _play;

    public FirstMonthTests(FirstMonthPlay play) { _play = play; }

    T Value<T>(string name) => (T)_play.Values[name];

    [Fact]
    public void TheBootReachesTheTitleMenuWithTheTablesLoaded()
    {
        Assert.Empty(_play.Exceptions);
        Assert.Equal(ViewType.TitleView, Value<ViewType>("BootView"));
        Assert.True(Value<bool>("TitleMenu"));
        Assert.True(Value<int>("Characters") > 0);
    }

    [Fact]
    public void ANewGameGoesThroughThePrologueAndTheLobbyIntoItsFirstStage()
    {
        Assert.Equal(ViewType.InnLobbyView, Value<ViewType>("NewGameView"));
        Assert.Equal(1, Value<int>("NewGameWeek"));
        Assert.Equal(ViewType.StageView, Value<ViewType>("FirstStageView"));
        Assert.True(Value<bool>("FirstStagePhase"));
    }

    [Fact]
    public void TheStagesTurnsBringGuestsWhoStayAndPayAndTheWeekEndsInTheNextLobby()
    {
        Assert.True(Value<int>("Guests") > 0 && Value<int>("Staying") > 0);
        Assert.All(_play.Visitors, visitors => Assert.True(visitors > 0));
        Assert.Equal(ViewType.InnLobbyView, Value<ViewType>("SecondWeekView"));
        Assert.Equal(2, Value<int>("SecondWeek"));
    }

    [Fact]
    public void TheFirstWeeksTutorialAndTheSecondWeeksLobbyPlayTheirEvents()
    {
        // The lobby dialogue's choice takes the player's second answer; the tutorial's events unlock the inn's skills.
        Assert.True(Value<bool>("LobbyDialogue"));
        Assert.Equal(3, Value<int>("ChoiceNode"));
        Assert.True(Value<bool>("InnSkillsLockedAtStart"));
        // A locked card is refused: it stays locked, nothing is selected or placed, no wispie is spent.
        Assert.Equal((SkillState.LOCKED, (MoveSkill)null, false, 0), Value<(SkillState, MoveSkill, bool, int)>("LockedRefused"));
        Assert.True(Value<bool>("InnSkillsUnlocked"));
        Assert.Empty(Value<string[]>("TutorialEvents"));
        // The second week's lobby: its entry dialogue, then the one on the way to the stage.
        Assert.True(Value<bool>("SecondLobbyEntry"));
        Assert.True(Value<bool>("SecondLobbyToStage"));
    }

    [Fact]
    public void QuestsSucceedAndFailPayingTheirRewards()
    {
        Assert.Contains(("QUEST_NODOUBT", QuestDoneType.SUCCESS), _play.PaidQuests);
        Assert.Contains(_play.PaidQuests, q => q.done == QuestDoneType.FAILED);
        // The story's own: the second week's guard tutorial swaps its quest for m5, the third week's event adds s2.
        Assert.Contains(_play.PaidQuests, q => q.quest == "goal_t01S02_m5");
        Assert.Contains(_play.PaidQuests, q => q.quest == "goal_t01S03_s2");
    }

    [Fact]
    public void HappeningsChoicesComeToBothResultsWithTheirEffects()
    {
        Assert.Contains(_play.HappeningResults, r => r.resultB && _play.HappeningResults.Contains((r.item, false)));
        // The second week's flea market, drawn on the turn its tutorial points at, is answered and its choice's effects apply.
        Assert.Contains(("hpnS_fleaMarketS_W02_choice1", false), _play.HappeningResults);
    }

    [Fact]
    public void ATurnsNoticeShowsItsQuestsThenItsHappeningsAtTheFirstPressAndClosesAtTheSecond()
    {
        var (cards, first, turned, openAtTheEnd) = Value<(string[], (int, int), (bool, int, string[]), bool)>("NoticePages");
        var (quests, happenings) = first;
        Assert.True(quests > 0);
        Assert.Equal(0, happenings);
        Assert.Equal((true, 0), (turned.Item1, turned.Item2));
        Assert.Equal(cards, turned.Item3);
        Assert.False(openAtTheEnd);
        // A turn that draws happenings and no quest shows them on its one page.
        var (drawn, shown, openAfterAPress) = Value<(string[], string[], bool)>("NoticeOfHappenings");
        Assert.Equal(drawn, shown);
        Assert.False(openAfterAPress);
    }

    [Fact]
    public void TheLobbyBuildsWithTokensRefusesWithoutAndTheStageUsesTheNewTile()
    {
        // Expanded: one step, its camp's cost paid; refunded: the step and the tokens back.
        var (steps, paid, paidAll, cost, costAll) = Value<(int, int, int, int, int)>("Expanded");
        Assert.Equal((1, cost, costAll), (steps, paid, paidAll));
        Assert.Equal((0, 0, 0), Value<(int, int, int)>("Refunded"));
        // Without the seaside's tokens, its next space stays as it was.
        var (before, after, tokens, left, price) = Value<(sbyte, sbyte, int, int, int)>("RefusedSteps");
        Assert.True(tokens < price);
        Assert.Equal((before, tokens), (after, left));
        Assert.Equal(Value<(CampType, int, int)>("Built").Item3, Value<int>("BuiltOnStage"));
    }

    [Fact]
    public void KnowhowIsBoughtAndRefundedWithTokensAndItsBonusAppliesInTheStage()
    {
        // The panel is hidden until its menu opens, so nothing is bought before a knowhow is picked.
        Assert.True(Value<bool>("KnowhowHiddenBeforeItsMenu"));
        var (bought, paid, cost, achieved) = Value<(bool, int, int, bool)>("KnowhowBought");
        Assert.True(bought);
        Assert.Equal(cost, paid);
        Assert.True(achieved);
        Assert.Equal((true, 0), Value<(bool, int)>("KnowhowRefunded"));
        // The seaside's visitors come at the bonus's level; the mountain's, without one, at the week's.
        var bonus = TableDataManager.Instance.AllKnowhowBonusDatas.Find(x => x.uName == "KH_SEA_001");
        Assert.Equal((bonus.paramA, (sbyte)0), Value<(sbyte, sbyte)>("KnowhowVisitors"));
    }

    [Fact]
    public void AHappeningReservedWithTokensIsDrawnByTheNextStage()
    {
        // Paid once; the same camp again is refused without a charge.
        Assert.Equal((1, 1), Value<(int, int)>("Reserved"));
        Assert.NotEqual(0, Value<int>("ReservedUid"));
        Assert.True(Value<bool>("ReservedDrawn"));
        Assert.True(Value<bool>("ReservedCard"));
    }

    [Fact]
    public void TheLobbySavesToASlotAndItsAutosaveRowTheStageSaveContinuesAndAnEmptySlotIsRefused()
    {
        Assert.Equal(ViewType.SaveLoadView, Value<ViewType>("SaveView"));
        Assert.Equal(ViewType.InnLobbyView, Value<ViewType>("SavedBackInLobby"));
        Assert.Equal(5, Value<int>("AutosaveWeek"));
        Assert.True(Value<bool>("Continuable"));
        // The continue loads the stage's save (not the gold in memory); the slot loads its week's lobby.
        Assert.Equal((ViewType.StageView, 5, 0, 0), Value<(ViewType, int, int, int)>("Continued"));
        Assert.Equal((true, true, ViewType.SaveLoadView), Value<(bool, bool, ViewType)>("EmptySlotRefused"));
        var (week, gold) = Value<(int, int)>("SavedWeekGold");
        Assert.Equal((ViewType.InnLobbyView, week, gold), Value<(ViewType, int, int)>("Loaded"));
    }

    [Fact]
    public void TheLocalEventsDrawCardDrawsItsHappeningOnceATheme()
    {
        Assert.Equal((true, 3, 1, 1), Value<(bool, int, int, int)>("LocalEvent"));
    }

    [Fact]
    public void TheSecondWeeksAtticHoldsItsCharacterWhoseDialoguePlaysAndIsRecorded()
    {
        Assert.Equal("ATTIC_002", Value<string>("AtticCharacter"));
        Assert.True(Value<bool>("AtticCollection"));
        Assert.True(Value<bool>("AtticFlag"));
        Assert.True(Value<bool>("SaraAtCharacter"));
        Assert.True(Value<bool>("AtticDialogue"));
    }

    [Fact]
    public void TheMonthsResultJudgesItsGoalsRanksTheThemeAndTheSecondThemeStarts()
    {
        Assert.Equal(ViewType.MonthlyResultView, Value<ViewType>("ResultView"));
        Assert.NotEqual(ThemeRank.NONE, Value<ThemeRank>("ThemeRank"));
        // Each goal is judged with its own condition, the month's gold among them.
        var goals = Value<(MgCondType type, string check, MgCondState state)[]>("Goals");
        Assert.All(goals, g => Assert.NotEqual(MgCondState.NOT_YET, g.state));
        Assert.Contains(goals, g => g.type == MgCondType.EARN_GOLD && g.check == nameof(MgCondition_EarnGold) && g.state == MgCondState.SUCCESS);
        Assert.Equal(ViewType.Theme02PrologueView, Value<ViewType>("AfterResultView"));
        Assert.Equal(ViewType.InnLobbyView, Value<ViewType>("SecondThemeView"));
        Assert.Equal((2, 5), Value<(int, int)>("SecondTheme"));
        Assert.Equal((FameTier.BRONZE, FameTier.BRONZE), Value<(FameTier, FameTier)>("FameTiers"));
    }

    [Fact]
    public void TheLobbysGoalsMenuShowsARowForEachOfTheMonthsGoals()
    {
        Assert.Equal((4, 4), Value<(int, int)>("FirstMonthGoalRows"));
        Assert.Equal((5, 5), Value<(int, int)>("SecondMonthGoalRows"));
    }

    [Fact]
    public void TheTrialsEpilogueStaysBehindItsBuildCheck()
    {
        // The RC build runs the story through its twelve themes: the first month's end goes on to the next theme.
        Assert.Equal(GameBuildType.RC, DIConstants.CurBuildType);
        Assert.NotEqual(ViewType.EpilogueTrialView, Value<ViewType>("AfterResultView"));
    }

    [Fact]
    public void AchievementsEarnedInPlayAreSetThroughSteamAndKeptInTheSavedCollection()
    {
        Assert.True(Value<bool>("Chapter01"));
        Assert.True(Value<bool>("BronzeAchieved"));
        Assert.Contains("chapter_01", Value<string[]>("CollectedAchievements"));
    }

    [Fact]
    public void TheCollectionShowsTheDialoguesPlayUnlockedAndKeepsTheOthersLocked()
    {
        Assert.Equal(ViewType.CollectionView, Value<ViewType>("CollectionView"));
        Assert.Equal(ViewType.TitleView, Value<ViewType>("BackFromCollection"));
        var (items, events, played) = Value<(int, int, int)>("CollectionItems");
        Assert.Equal(events, items);
        Assert.True(played > 0 && played < events);
        Assert.Equal(played, Value<string[]>("CollectionOpen").Length);
        Assert.Contains("w01_lobby_01", Value<string[]>("CollectionOpen"));
        Assert.StartsWith("DIAG_w01_lobby_01", Value<string>("CollectionReplay"));
    }

    [Fact]
    public void TheCollectionsGalleryListsEveryPictureOpenAsTheStoryUnlockedItAndItsVideosTheProloguesPlayed()
    {
        // The first week's tutorial and the second week's guard tutorial unlock a picture each through their callbacks.
        int[] unlocked = { 799001, 799002, 799003, 799004, 799005 };
        Assert.Equal(unlocked, Value<int[]>("GalleryRecorded"));
        var (pages, slots) = Value<(int, int)>("GalleryPages");
        Assert.Equal((24 - 1) / slots + 1, pages); // the story's callbacks unlock 24 pictures
        Assert.Equal(unlocked, Value<int[]>("GalleryOpen"));
        Assert.True(Value<bool>("GalleryPicture"));
        // The first and second themes' prologues; the later ones and the epilogue stay locked.
        Assert.Equal(new[] { 799901, 799902 }, Value<int[]>("VideoOpen"));
        Assert.Equal(TableDataManager.Instance.ColVideoDatas.Count, Value<int>("VideoSlots"));
        Assert.Equal((ViewType.Theme02PrologueView, ViewType.CollectionView), Value<(ViewType, ViewType)>("VideoPlayed"));
    }
}
