using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// A new game played once from the start, as a player plays it: begun at a week by which the four staff members' skills
/// are open (the save view's new game takes the week to start from), where the player, besides what GamePlayer does,
/// picks move skill cards and places them on the skill tiles' slots, uses the staff, brings guests of both camps to the
/// inn together so that they fight, uses the battle skills and brings on the battle's game overs; the week has each
/// weather. What the game computed is recorded for the tests below.
/// </summary>
public class SkillBattleWeatherPlay : GameTest
{
    const int Week = 16;

    public readonly List<string> Exceptions = new();
    public readonly HashSet<string> Seen = new();                     // what happened, by name
    public readonly Dictionary<string, int> Values = new();           // what the game computed, by name
    public readonly Dictionary<WorkerType, int> StaffPoints = new();  // the staff's points when the week starts
    public readonly List<(int mou, int sea, CampType winner, int aliveMou, int aliveSea)> Battles = new();

    MoveSkill _measured;      // the skill whose effect this move measures, and the camp's figures before it
    CampType _measuredCamp;
    int _fame, _doubt, _income;
    int _battleSecond;
    int _entry;
    string _gameOver;
    CharacterInStage _portalGuest;
    bool _leftEarly, _retry;
    readonly HashSet<string> _playedTurns = new();

    public SkillBattleWeatherPlay()
    {
        GamePlayer.NewGame(Week);
        SkillSlotsInTheHost();
        // The week is played again from its lobby (after a battle game over, or by the stage menu when a battle did
        // not bring one) until both battle game overs came; then it is played to its end.
        for (_entry = 0; _entry < 8 && !Seen.Contains("WeekPlayed"); _entry++)
        {
            GamePlayer.EnterStage();
            if (_entry == 0)
                foreach (var worker in WorkerManager.Instance.Workers.Where(x => x.IsStaff)) StaffPoints[worker.WorkerType] = worker.CurAP;
            _leftEarly = false;
            GamePlayer.PlayStage(Observe);
            if (!_leftEarly) Seen.Add("WeekPlayed");
        }
        Exceptions.AddRange(UnityHost.Exceptions.Select(x => x.ToString()));
    }

    // The skill tiles' slots, as the stage scene holds them (where the host's scene contents have none).
    static bool _slotsHooked;
    internal static void SkillSlotsInTheHost()
    {
        if (_slotsHooked) return;
        _slotsHooked = true;
        UnityHost.BlankComponentAdded += component =>
        {
            if (component is SkillTileMap map)
                foreach (var tile in map.GetComponentsInChildren<SkillTile>(true))
                    if (tile.GetComponentInChildren<SkillSlotInputHandler>(true) == null)
                        UnityHost.AddBlankChild(tile.gameObject, "Slot").AddComponent<SkillSlotInputHandler>();
        };
    }

    // The skill mode's transitions end as their animation does, switching their object off (the host's part).
    internal static void EndTransitions()
    {
        UnityHost.RunFrames(2);
        foreach (var target in Object.FindObjectOfType<UITweenController>().targetObjects) target.SetActive(false);
        UnityHost.RunFrames(4);
    }

    internal static MoveSkill Move(string uName) => SkillManager.Instance.MoveSkills.Find(x => x.UName == uName);
    static BattleSkill Battle(string uName) => SkillManager.Instance.BattleSkills.Find(x => x.UName == uName);
    internal static Worker Staff(WorkerType type) => WorkerManager.Instance.FindStaff(type);
    static int FreeWispies => WorkerManager.Instance.WispieWorkers.Count(x => x.WorkerState == WorkerState.NORMAL);
    static List<CharacterInStage> Guests => CharacterManager.Instance.CurCharactersOnField;
    static CampStatOnStage Camp(CampType camp) => camp == CampType.MOUNTAIN ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea;
    internal static List<SkillTile> Tiles(CampType camp) => camp == CampType.MOUNTAIN ? StageManager.Instance.skillTileMap.AdvSkillTiles : StageManager.Instance.skillTileMap.PilSkillTiles;
    internal static SkillTile FreeTile(CampType camp, int row) => Tiles(camp).Find(x => x.CloseTileRow == row && x.RefSkillOnTile == null);
    static int LastRoadRow => Tiles(CampType.MOUNTAIN).Max(x => x.CloseTileRow);

    // The first guest on the road's skill tile rows that the condition takes.
    internal static CharacterInStage GuestOnRoad(Func<CharacterInStage, bool> condition) =>
        Guests.Find(x => Tiles(x.Camp).Exists(y => y.CloseTileRow == x.TilePosition.row) && condition(x));

    // The player clicks the skill's card and then the tile's slot; the state the skill is left in.
    internal static SkillState PlaceOn(MoveSkill skill, SkillTile tile)
    {
        skill.SkillCard.ClickSkillCard();
        if (StageView.Instance.IsOnSkillMode) EndTransitions();
        if (skill.State == SkillState.SELECTED && tile != null)
        {
            tile.GetComponentInChildren<SkillInfoType>().ClickSkillTileBtn();
            EndTransitions();
        }
        // A skill the tile would not take is put back (its card clicked again).
        if (skill.State == SkillState.SELECTED)
        {
            skill.SkillCard.ClickSkillCard();
            EndTransitions();
        }
        return skill.State;
    }

    bool Observe()
    {
        // The game over's popup, which the player (GamePlayer) leaves for the week's lobby, to play the week again.
        if (_gameOver != null && ViewLoader.Instance.CurrentViewType != ViewType.StageView)
        {
            if (ViewLoader.Instance.CurrentViewType == ViewType.InnLobbyView && RecordDataManager.Instance.CurStageNum == Week) Seen.Add(_gameOver);
            (_gameOver, _leftEarly) = (null, true);
        }
        if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return false;
        if (StageView.Instance.IsOnSkillMode) EndTransitions();
        ObserveWeather();
        ObserveCountEvents();
        // The portal's guest steps onto the skill tile's lane and is taken into the inn.
        if (_portalGuest != null && _portalGuest.TilePosition.lane == DIConstants.LaneNumOfSkillTile) Seen.Add("PortalLane");
        if (_portalGuest != null && Seen.Contains("PortalLane") && _portalGuest.State == CharStateInStage.Staying) Seen.Add("PortalWarped");
        var phase = PhaseManager.Instance;
        if (phase.CurrentType != PhaseType.Battle) _battleSecond = 0;
        if (phase.CurrentType == PhaseType.Battle && BattleWindow.Instance.gameObject.activeInHierarchy)
            PlayBattle();
        else if (phase.CurrentType == PhaseType.Move && phase.IsRequireUserReady && !HappeningCaseManager.Instance.HasNotReservingHpnsDueToExpire
                 && Object.FindObjectOfType<HappeningDecisionPopup>() == null && _playedTurns.Add($"{_entry}_{StageManager.Instance.TurnCount}"))
            PlayMove();
        if (Object.FindObjectOfType<GameOverPopup>()?.IsOpened == true)
            _gameOver ??= BattleManager.Instance.IsGameOver_BreakAway ? "Breakaway" : BattleManager.Instance.IsGameOver_MaxDoubt ? "MaxDoubt" : "OtherGameOver";
        return !_leftEarly;
    }

    void ObserveWeather()
    {
        foreach (var tile in Tiles(CampType.MOUNTAIN).Concat(Tiles(CampType.SEASIDE)))
        {
            string skill = tile.RefSkillOnTile?.UName;
            if (skill == "mSkill_Wea_MuddyRoad") Values["MuddyRoadCost"] = tile.MoveCost(false);
            if (skill == "mSkill_Wea_Snowdrift") Values["SnowdriftCost"] = tile.MoveCost(false);
            if (skill == "mSkill_Wea_IcyRoad") Values["IcyRoadCost"] = tile.MoveCost(false);
            if (skill == "mSkill_Wea_LightningRow" && tile.SupFXsOnTile.Exists(x => x.SupType == SupportType.R_BEDEATH)) Seen.Add("LightningRow");
        }
        if (SkillManager.Instance.MoveSkills.Exists(x => x.UName == "mSkill_Wea_LightningRow" && x.State == SkillState.EXHAUSTED)) Seen.Add("LightningStruck");
        var inn = InnManagerOnStage.Instance.SupFXsOnInn;
        if (inn.Exists(x => x.SupType == SupportType.I_COOLDOWN_UP_INNSKILL) && inn.Exists(x => x.SupType == SupportType.I_CANCELSPAWN)) Seen.Add("HeatwaveOnInn");
        if (inn.Exists(x => x.UName == "sup_Inn_BitterCold")) Seen.Add("BitterColdOnInn");
        if (inn.Find(x => x.UName == "sup_Inn_BitterCold") is { } cold) Values["BitterColdTurns"] = cold.Duration;
        if (Guests.Exists(x => x.ActionController.SupFXsOnUnit.Exists(y => y.SupType == SupportType.U_COLDNESS))) Seen.Add("ColdGuest");
        var spawns = SpawnManager.Instance.SpawnTimeTable_Forest.Concat(SpawnManager.Instance.SpawnTimeTable_Seaside).Where(x => x != null).SelectMany(x => x);
        foreach (var spawn in spawns)
            foreach (var mse in spawn.BeAddMSEbaseDataList) Seen.Add("Spawn:" + mse.uName);
        if (inn.Exists(x => x.UName == "sup_Inn_Promote")) Seen.Add("PromoteOnInn");
        if (inn.Exists(x => x.UName == "sup_Inn_Busker")) Seen.Add("BuskerOnInn");
    }

    // The count events that play reaches: the simple event's visitors, the rumor's battles, the black market's deaths.
    void ObserveCountEvents()
    {
        var inn = InnManagerOnStage.Instance;
        var hpns = HappeningCaseManager.Instance;
        foreach (var item in inn.SimpleEventCon.DrawedSimpleEvents) Seen.Add("SimpleEvent:" + item.UName);
        var rumor = inn.RumorEventCon;
        foreach (var hpn in hpns.DrawnHpnCases.Where(x => x.UName.StartsWith("hpn_rumor")))
            Seen.Add("Rumor:" + hpn.UName);
        if (rumor.PrevBtCount_MOU + rumor.PrevBtCount_SEA > 0) (Values["RumorMou"], Values["RumorSea"]) = (rumor.PrevBtCount_MOU, rumor.PrevBtCount_SEA);
        // The black market bought: its gold, computed from the deaths counted.
        var bought = hpns.AllHpnCasesOnTimeTable.Find(x => x.UName == "hpn_reg_blackMarket")?.HpnWhenCoped[0];
        if (bought != null && bought.State >= HpnItemState.IN_PROGRESS && bought.State <= HpnItemState.DONE)
            Values["BlackMarketGold"] = int.Parse(bought.HpnEffects.First(x => x.Type == HpnEffectType.GOLD_DC).HpnEffectResultParam(true));
    }

    // The black market's draw card: refused while its count is short of the least, then it draws the happening at
    // once, and the player clicks its card and buys.
    void UseBlackMarket()
    {
        var market = InnManagerOnStage.Instance.BlackMarketEventCon;
        var card = Array.Find(Object.FindObjectsOfType<UIDrawSkillCard>(), x => x.name.EndsWith("0"));
        if (Seen.Contains("BlackMarketDrawn") || card == null || Seen.Contains("BlackMarketRefused") && market.CurTickCount < market.MIN_NUMBER) return;
        int count = market.CurTickCount;
        card.ClickDrawCard();
        var drawn = HappeningCaseManager.Instance.DrawnHpnCases.Find(x => x.UName == "hpn_reg_blackMarket");
        if (count < market.MIN_NUMBER && drawn == null && market.CurTickCount == count) Seen.Add("BlackMarketRefused");
        if (count >= market.MIN_NUMBER && drawn != null && market.CurTickCount == 0)
        {
            Seen.Add("BlackMarketDrawn");
            Values["BlackMarketDeaths"] = market.PrevDeadAdvsCount_MOU + market.PrevDeadAdvsCount_SEA;
            UnityHost.RunFrames(30);
            Array.Find(Object.FindObjectsOfType<UIHappeningCard>(), x => x.RefHpnCase == drawn)?.ClickHappeningCard();
            UnityHost.RunFrames(30);
            // The purchase takes a wispie, from the choice on.
            int free = FreeWispies;
            var decision = Object.FindObjectOfType<HappeningDecisionPopup>();
            decision.ClickHpnItem(0);
            Values["BlackMarketWispies"] = free - FreeWispies;
            decision.Close();
        }
    }

    void PlayMove()
    {
        if (_retry) { ReturnToLobby(); return; }
        UseBlackMarket();
        var promote = Move("mSkill_Sara_Promote");
        var handout = Move("mSkill_Inn_Handout");
        var foodStall = Move("mSkill_Inn_FoodStall");
        var wheel = Move("mSkill_Inn_Wheel");
        var caffeine = Move("mSkill_Inn_Caffeine");
        _measured = null;

        // A placed skill holds its wispie until it is deleted from its slot.
        if (!Seen.Contains("Deleted") && FreeTile(CampType.MOUNTAIN, 2) is SkillTile spare)
        {
            int free = FreeWispies;
            if (PlaceOn(wheel, spare) == SkillState.RESERVED)
            {
                Values["FreeWispies"] = free;
                Values["FreeWispiesWhilePlaced"] = FreeWispies;
                spare.GetComponentInChildren<SkillInfoType>().ClickDeleteBtn();
                if (wheel.State == SkillState.NORMAL && spare.RefSkillOnTile == null && FreeWispies == free) Seen.Add("Deleted");
            }
        }

        // Guests brought for the next turn, who walk the road together and reach the inn on the same turn: a mountain
        // guest (the food stall's, and the promoted one while Sara can), a seaside guest (the wheel's).
        if (foodStall.State == SkillState.NORMAL && wheel.State == SkillState.NORMAL && FreeTile(CampType.MOUNTAIN, 4) != null && FreeTile(CampType.SEASIDE, 3) != null)
        {
            if (promote.State == SkillState.NORMAL && Staff(WorkerType.SARA)?.CurAP >= promote.CostValue && FreeTile(CampType.MOUNTAIN, 3) != null)
                PlaceOn(promote, FreeTile(CampType.MOUNTAIN, 3));
            PlaceOn(foodStall, FreeTile(CampType.MOUNTAIN, 4));
            PlaceOn(wheel, FreeTile(CampType.SEASIDE, 3));
        }

        // The handout draws a guest who did not mean to stay.
        var drawn = GuestOnRoad(x => !x.WantToEnter && FreeTile(x.Camp, x.TilePosition.row) != null);
        if (!Seen.Contains("HandoutDrew") && drawn != null && handout.State == SkillState.NORMAL
            && PlaceOn(handout, FreeTile(drawn.Camp, drawn.TilePosition.row)) == SkillState.RESERVED && drawn.WantToEnter)
            Seen.Add("HandoutDrew");

        // Caffeine speeds up the guests on its row.
        var fast = GuestOnRoad(x => FreeTile(x.Camp, x.TilePosition.row) != null && !x.ActionController.SupFXsOnUnit.Exists(y => y.SupType == SupportType.U_SPEED_UP));
        if (!Values.ContainsKey("CaffeineMove") && fast != null && caffeine.State == SkillState.NORMAL)
        {
            int before = fast.CurMovPower;
            if (PlaceOn(caffeine, FreeTile(fast.Camp, fast.TilePosition.row)) == SkillState.RESERVED)
            {
                Values["MoveBeforeCaffeine"] = before;
                Values["CaffeineMove"] = fast.CurMovPower;
            }
        }

        // May's portal (set on the road's last row) marks the guests who pass it and can still get a room.
        var portal = Move("mSkill_May_SimplePortal");
        var warped = GuestOnRoad(x => x.TilePosition.row >= LastRoadRow - 3 && FreeTile(x.Camp, LastRoadRow) != null && InnManagerOnStage.Instance.CountVacancy_Common(x.Camp) > 0);
        if (!Seen.Contains("PortalMarked") && StaffFreeForAmbushAndPortal && warped != null && portal.State == SkillState.NORMAL
            && PlaceOn(portal, FreeTile(warped.Camp, LastRoadRow)) == SkillState.RESERVED
            && warped.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_USEPORTAL))
        {
            Seen.Add("PortalMarked");
            _portalGuest = warped;
        }

        // One skill a turn whose effect shows in the camp's figures at the move's end (the ambush on a road with no
        // wheel, whose guests lower the doubt).
        var bami = Staff(WorkerType.BAMI);
        var busker = Move("mSkill_Bami_Busker");
        var ambush = Move("mSkill_Butter_Ambush");
        CharacterInStage guest;
        if (!Values.ContainsKey("BuskerIncome") && busker.State == SkillState.NORMAL && bami?.CurAP >= busker.CostValue && FreeTile(CampType.SEASIDE, 6) != null)
            Measure(busker, FreeTile(CampType.SEASIDE, 6));
        else if (!Values.ContainsKey("FoodStallFame") && foodStall.State == SkillState.NORMAL && (guest = GuestOnRoad(x => FreeTile(x.Camp, x.TilePosition.row + 1) != null)) != null)
            Measure(foodStall, FreeTile(guest.Camp, guest.TilePosition.row + 1));
        else if (!Values.ContainsKey("WheelDoubt") && wheel.State == SkillState.NORMAL && (guest = GuestOnRoad(x => FreeTile(x.Camp, x.TilePosition.row + 1) != null)) != null)
            Measure(wheel, FreeTile(guest.Camp, guest.TilePosition.row + 1));
        else if (!Values.ContainsKey("AmbushDoubt") && StaffFreeForAmbushAndPortal && ambush.State == SkillState.NORMAL
                 && (guest = GuestOnRoad(x => FreeTile(x.Camp, x.TilePosition.row) != null && !Tiles(x.Camp).Exists(y => y.RefSkillOnTile == wheel))) != null)
        {
            Measure(ambush, FreeTile(guest.Camp, guest.TilePosition.row));
            if (guest.ActionController.SupFXsOnUnit.Exists(x => x.SupType == SupportType.U_ROBBERIED)) Seen.Add("AmbushMarked");
        }

        // Bami's points are spent on the busker: the waiting skill is refused until they come back.
        var wait = Move("mSkill_Bami_WaitMoment");
        if (Values.ContainsKey("BuskerIncome") && bami != null && bami.CurAP < wait.CostValue && wait.State == SkillState.NORMAL)
        {
            Values["BamiPoints"] = bami.CurAP;
            if (PlaceOn(wait, FreeTile(CampType.MOUNTAIN, LastRoadRow)) == SkillState.NORMAL) Seen.Add("WaitRefused");
        }
        if (bami != null && bami.WorkerState == WorkerState.USING) Seen.Add("BamiOut");
        if (bami != null && bami.WorkerState == WorkerState.NORMAL && Seen.Contains("BamiOut")) Seen.Add("BamiBack");

        if (_measured == null) return;
        // The player ends the move; the figures are read when it is over.
        StageView.Instance.ExecutePhaseAction();
        for (int frame = 0; frame < 60 * 15 && PhaseManager.Instance.CurrentType == PhaseType.Move; frame++)
        {
            UnityHost.RunFrames(1);
            if (Guests.Exists(x => x.TilePosition.lane == DIConstants.LaneNumOfSkillTile && Tiles(x.Camp).Find(y => y.CloseTileRow == x.TilePosition.row)?.RefSkillOnTile == _measured))
                Seen.Add("OnLane:" + _measured.UName);
        }
        var stat = Camp(_measuredCamp);
        switch (_measured.UName)
        {
            case "mSkill_Bami_Busker": Values["BuskerIncome"] = stat.SumDirectIncome - _income; break;
            case "mSkill_Inn_FoodStall": (Values["FoodStallFame"], Values["FoodStallGold"]) = (stat.CurFameValue - _fame, stat.SumDirectIncome - _income); break;
            case "mSkill_Inn_Wheel": Values["WheelDoubt"] = stat.CurDoubt - _doubt; break;
            default: (Values["AmbushDoubt"], Values["AmbushIncome"]) = (stat.CurDoubt - _doubt, stat.SumDirectIncome - _income); break;
        }
    }

    void Measure(MoveSkill skill, SkillTile tile)
    {
        var stat = Camp(tile.Camp);
        (_fame, _doubt, _income) = (stat.CurFameValue, stat.CurDoubt, stat.SumDirectIncome);
        if (PlaceOn(skill, tile) != SkillState.RESERVED) return;
        _measured = skill;
        _measuredCamp = tile.Camp;
    }

    // Butter's and May's one point each is kept for their battle skills until those have been set in a battle.
    bool StaffFreeForAmbushAndPortal => Seen.Contains("Polymorph") && Seen.Contains("CleanupTookPart") || StageManager.Instance.TurnCount >= 15;

    // Run once the battle window is ready (GamePlayer readies it in the battle's first second), before the player
    // starts the fight.
    void PlayBattle()
    {
        var window = BattleWindow.Instance;
        if (++_battleSecond != 2 || window.endBattleButton.gameObject.activeInHierarchy || BattleManager.Instance.isBattleStart) return;
        var ready = CharacterManager.Instance.GetBattleReadyCharacters;
        int mou = ready.Count(x => x.Camp == CampType.MOUNTAIN), sea = ready.Count(x => x.Camp == CampType.SEASIDE);
        var larger = mou >= sea ? CampType.MOUNTAIN : CampType.SEASIDE;
        var engage = Battle("bSkill_Butter_Engagement");
        var cleanup = Battle("bSkill_May_Cleanup");
        var guard = Battle("bSkill_Inn_Guard");

        // Each battle skill applies to the battle's units when it is set on a camp; setting the next one takes back the
        // one before.
        if (!Seen.Contains("Polymorph") && Reserve(engage, larger))
        {
            var npc = Npc(engage);
            if (npc.IsEnabled && npc.Camp == larger && BattleManager.Instance.AllBTCharacters.Exists(x => !x.IsNPC && x.Camp == larger && !x.IsEnabled)) Seen.Add("Polymorph");
        }
        if (!Seen.Contains("CleanupTookPart") && Reserve(cleanup, CampType.INN) && Npc(cleanup).IsEnabled && !Npc(engage).IsEnabled) Seen.Add("CleanupTookPart");
        if (!Seen.Contains("GuardTookPart") && Reserve(guard, larger))
        {
            var npc = Npc(guard);
            if (npc.IsEnabled && npc.Camp == larger && !Npc(cleanup).IsEnabled && npc.SupFxOnMe.Exists(x => x.SupType == SupportType.BT_U_PROVOKE)) Seen.Add("GuardTookPart");
        }

        // The breakaway: the player sides against the camp with more guests (the butter takes its strongest one's
        // place), and it wins all the same. Then the camps' doubt at its limit, as weeks of play bring it: the camp that
        // wins the next battle, with no one on its side, passes it.
        if (!Seen.Contains("Breakaway") && mou != sea)
            Reserve(engage, larger);
        else if (Seen.Contains("Breakaway") && !Seen.Contains("MaxDoubt"))
        {
            if (SkillManager.Instance.CurReservedPlayerBattleSkill is BattleSkill reserved) { reserved.SkillCard.ClickSkillCard(); EndTransitions(); }
            foreach (var camp in new[] { CampType.MOUNTAIN, CampType.SEASIDE })
                InnManagerOnStage.Instance.AddDirectlyDoubtAndUpdateUI(Camp(camp).MaxDoubt - 1 - Camp(camp).CurDoubt, camp);
        }

        // The player starts the fight and it is played out.
        var blackMarket = InnManagerOnStage.Instance.BlackMarketEventCon;
        int deaths = blackMarket.DeadAdvsCount_Mou + blackMarket.DeadAdvsCount_Sea;
        StageView.Instance.ExecutePhaseAction();
        for (int frame = 0; frame < 60 * 20 && !window.endBattleButton.gameObject.activeInHierarchy && !(Object.FindObjectOfType<GameOverPopup>()?.IsOpened ?? false); frame++) UnityHost.RunFrames(1);
        var result = BattleManager.Instance;
        Battles.Add((mou, sea, result.WinnerCamp, result.AlivedTokens_forest.Count, result.AlivedTokens_seaside.Count));
        if (result.DeadUNames.Count > 0 && blackMarket.DeadAdvsCount_Mou + blackMarket.DeadAdvsCount_Sea > deaths) Seen.Add("BlackMarketCountedDeaths");
        if (result.IsGameOver_BreakAway) Seen.Add("BreakawayComputed");
        if (result.IsGameOver_MaxDoubt) Seen.Add("MaxDoubtComputed");
        _retry = !result.IsGameOver_BreakAway && !result.IsGameOver_MaxDoubt && !(Seen.Contains("Breakaway") && Seen.Contains("MaxDoubt"));
    }

    static CharacterForBattle Npc(BattleSkill skill) => BattleManager.Instance.AllBTCharacters.Find(x => x.IsNPC && x.RefSkillUNameForNPC == skill.UName);

    // The player clicks the battle skill's card, then the camp's button (the whole field for a skill on all).
    static bool Reserve(BattleSkill skill, CampType camp)
    {
        if (skill.State == SkillState.RESERVED) return true;
        skill.SkillCard.ClickSkillCard();
        if (StageView.Instance.IsOnSkillMode) EndTransitions();
        if (skill.State != SkillState.SELECTED) return false;
        var window = BattleWindow.Instance;
        if (camp == CampType.INN) window.ClickToSelectCampAllForReservingSkill();
        else if (camp == CampType.MOUNTAIN) window.ClickToSelectCampMouForReservingSkill();
        else window.ClickToSelectCampSeaForReservingSkill();
        EndTransitions();
        return skill.State == SkillState.RESERVED;
    }

    // The stage menu's return to the lobby: the week is played again from its start.
    void ReturnToLobby()
    {
        _retry = false;
        StageView.Instance.OpenMenuPopup(StageMenuTab.SYSTEM);
        UnityHost.RunFrames(60);
        Object.FindObjectOfType<StageMenuSystemTab>().ClickReturnToLobby();
        // The player confirms the return.
        UnityHost.RunFrames(30);
        PopupBase.Popups.Find(x => x != null && x.gameObject.activeInHierarchy)?.Ok();
        UnityHost.RunFrames(60 * 5);
        _leftEarly = true;
    }
}

/// <summary>The play above, played once for the tests that read it (here and in CountEventTests.cs).</summary>
[CollectionDefinition(nameof(SkillBattleWeatherPlay))]
public class SkillBattleWeatherPlayCollection : ICollectionFixture<SkillBattleWeatherPlay> { }

/// <summary>Move skills, staff, battles and weather, from the one play above.</summary>
[Collection(nameof(SkillBattleWeatherPlay))]
public class SkillBattleWeatherTests : GameTest
{
    readonly SkillBattleWeatherPlay _play;

    public SkillBattleWeatherTests(SkillBattleWeatherPlay play) { _play = play; }

    [Fact]
    public void MoveSkillsPlacedOnTheirSlotsChangeTheGuestsAndFiguresTheyTarget()
    {
        Assert.Empty(_play.Exceptions);
        // A placed skill holds its wispie until it is deleted from its slot.
        Assert.Equal(_play.Values["FreeWispies"] - 1, _play.Values["FreeWispiesWhilePlaced"]);
        Assert.Contains("Deleted", _play.Seen);
        // Support on guests: drawn to the inn, sped up, marked for the portal (which takes them from the skill tile's
        // lane into the inn) and for the ambush.
        Assert.Contains("HandoutDrew", _play.Seen);
        Assert.Equal(_play.Values["MoveBeforeCaffeine"] + 1, _play.Values["CaffeineMove"]);
        Assert.Contains("PortalMarked", _play.Seen);
        Assert.Contains("PortalWarped", _play.Seen);
        Assert.Contains("AmbushMarked", _play.Seen);
        // Guests brought for the next turn, wanting to stay, by the promotion and the leaflets; the inn's marks of the
        // promotion and the busker.
        Assert.Contains("Spawn:mse_promote_wantsToEnter_00", _play.Seen);
        Assert.Contains("Spawn:mse_leaflet_wantEnter", _play.Seen);
        Assert.Contains("PromoteOnInn", _play.Seen);
        Assert.Contains("BuskerOnInn", _play.Seen);
        // The camps' figures: the busker's gold, the food stall's fame and gold, the wheel's lower doubt, the ambush's
        // doubt and gold.
        Assert.InRange(_play.Values["BuskerIncome"], 20, 25);
        Assert.True(_play.Values["FoodStallFame"] >= 2);
        // The food stall's guests step onto its lane and pay there.
        Assert.Contains("OnLane:mSkill_Inn_FoodStall", _play.Seen);
        Assert.True(_play.Values["FoodStallGold"] >= 5 && _play.Values["FoodStallGold"] % 5 == 0);
        Assert.True(_play.Values["WheelDoubt"] <= -1);
        Assert.True(_play.Values["AmbushDoubt"] >= 2);
        Assert.True(_play.Values["AmbushIncome"] >= 7);
    }

    [Fact]
    public void StaffComeOnTheStageWithTheirPointsPayForTheirSkillsAndComeBack()
    {
        Assert.Empty(_play.Exceptions);
        // Each staff member's points are the cost of their dearest open skill.
        Assert.Equal(2, _play.StaffPoints[WorkerType.SARA]);
        Assert.Equal(2, _play.StaffPoints[WorkerType.BAMI]);
        Assert.Equal(1, _play.StaffPoints[WorkerType.BUTTER]);
        Assert.Equal(1, _play.StaffPoints[WorkerType.MAY]);
        // The busker took Bami's two points: the waiting skill is refused, and Bami comes back after the busker's turns.
        Assert.Equal(0, _play.Values["BamiPoints"]);
        Assert.Contains("WaitRefused", _play.Seen);
        Assert.Contains("BamiOut", _play.Seen);
        Assert.Contains("BamiBack", _play.Seen);
        // A happening's choice is paid with a wispie (the black market's purchase).
        Assert.Equal(1, _play.Values["BlackMarketWispies"]);
    }

    [Fact]
    public void BattlesHappenInPlayTheirSkillsApplyAndTheOutcomeFollowsTheUnits()
    {
        Assert.Empty(_play.Exceptions);
        Assert.NotEmpty(_play.Battles);
        // The winner is the camp whose units are left standing; with none left on either side, no one wins.
        foreach (var (mou, sea, winner, aliveMou, aliveSea) in _play.Battles)
        {
            Assert.True(mou > 0 && sea > 0);
            Assert.Equal(aliveMou > 0 ? CampType.MOUNTAIN : aliveSea > 0 ? CampType.SEASIDE : CampType.NONE, winner);
        }
        Assert.Contains("Polymorph", _play.Seen);
        Assert.Contains("CleanupTookPart", _play.Seen);
        Assert.Contains("GuardTookPart", _play.Seen);
        Assert.Contains("BlackMarketCountedDeaths", _play.Seen);
    }

    [Fact]
    public void TheBreakawayAndMaxDoubtGameOversComeFromBattlesAndLeadBackToTheWeeksLobby()
    {
        Assert.Empty(_play.Exceptions);
        Assert.Contains("BreakawayComputed", _play.Seen);
        Assert.Contains("Breakaway", _play.Seen);
        Assert.Contains("MaxDoubtComputed", _play.Seen);
        Assert.Contains("MaxDoubt", _play.Seen);
    }

    [Fact]
    public void EachWeatherOfTheDaysRunsItsRule()
    {
        Assert.Empty(_play.Exceptions);
        // Rain lays a muddy road, dearer to cross; lightning lays its row and strikes it.
        Assert.Equal(2, _play.Values["MuddyRoadCost"]);
        Assert.Contains("LightningRow", _play.Seen);
        Assert.Contains("LightningStruck", _play.Seen);
        // The heatwave slows the wispies and cancels visits; snow drifts a road (dearer) or ices it (cheaper).
        Assert.Contains("HeatwaveOnInn", _play.Seen);
        Assert.True(_play.Values.ContainsKey("SnowdriftCost") || _play.Values.ContainsKey("IcyRoadCost"));
        if (_play.Values.TryGetValue("SnowdriftCost", out int drift)) Assert.Equal(3, drift);
        if (_play.Values.TryGetValue("IcyRoadCost", out int ice)) Assert.Equal(0, ice);
        // The blizzard chills the inn and the guests on the road or coming to it; its one day on the third lasts 4 turns.
        Assert.Contains("BitterColdOnInn", _play.Seen);
        Assert.Equal(4, _play.Values["BitterColdTurns"]);
        Assert.True(_play.Seen.Contains("ColdGuest") || _play.Seen.Contains("Spawn:mse_blizzard_coldness"));
    }
}

/// <summary>The second week's guard tutorial, played from the start of that week.</summary>
public class SkillBattleWeatherTutorialTests : GameTest
{
    [Fact]
    public void TheSecondWeeksBattleWaitsForTheGuardAndThenIsFought()
    {
        // The week starts with a guest of each camp near the inn, both wanting in: they meet at its door on the first turn.
        bool refused = false;
        GamePlayer.NewGame(2);
        GamePlayer.EnterStage();
        // Once the battle window is ready, the player first starts the fight with no skill set: the tutorial holds it with
        // its dialogue; then the player sets the guard (GamePlayer does as the tutorial shows) and the fight goes on.
        int battleSeconds = 0;
        GamePlayer.PlayStage(() =>
        {
            var window = BattleWindow.Instance;
            battleSeconds = PhaseManager.Instance.CurrentType == PhaseType.Battle && window != null && window.gameObject.activeInHierarchy ? battleSeconds + 1 : 0;
            if (!refused && battleSeconds >= 2 && PhaseManager.Instance.IsRequireUserReady && SkillManager.Instance.CurReservedPlayerBattleSkill == null
                && Object.FindObjectOfType<DialoguePortraitPopup>() is not { isEnd: false })
            {
                StageView.Instance.ExecutePhaseAction();
                for (int second = 0; second < 3 && !refused; second++)
                {
                    Seconds(1);
                    refused = !BattleManager.Instance.isBattleStart && Object.FindObjectOfType<DialoguePortraitPopup>() is { isEnd: false };
                }
            }
            return ViewLoader.Instance.CurrentViewType == ViewType.StageView && !StageManager.Instance.IsOccuredEvent("w02_stage_t1g");
        });
        Assert.Equal(1, StageManager.Instance.TurnCount);
        Assert.True(refused);
        Assert.True(StageManager.Instance.IsOccuredEvent("w02_stage_t1g"));
        Assert.Equal("bSkill_Inn_Guard", BattleManager.Instance.ReservedSkill?.UName);
        Assert.True(BattleManager.Instance.isBattleStart);
        Assert.Empty(UnityHost.Exceptions);
    }
}

/// <summary>Sara's copy-cat, which the seventeenth week's tutorial opens, played from the start of that week.</summary>
public class CopyCatTests : GameTest
{
    [Fact]
    public void TheCopyCatPlacesACopyOfTheInnsCaffeineThatSpeedsUpItsGuestAndIsUsedWithIt()
    {
        GamePlayer.NewGame(17);
        SkillBattleWeatherPlay.SkillSlotsInTheHost();
        GamePlayer.EnterStage();
        var copyCat = SkillBattleWeatherPlay.Move("mSkill_Sara_CopyCat");
        var copy = SkillBattleWeatherPlay.Move("mSkill_Sara_CC_Caffeine");
        var lockedBefore = copyCat.State;
        bool opened = false;
        int points = 0, pointsAfter = 0, move = 0, moveAfter = 0;
        var sara = WorkerState.NORMAL;
        SkillState placed = SkillState.NOT_USE, copyCatWhenUsed = SkillState.NOT_USE;
        // Once the tutorial's dialogue has opened the copy-cat, the player clicks its card, which opens Sara's copies, and
        // places the caffeine's copy on the row of a guest on the road; the move is then played on (GamePlayer).
        GamePlayer.PlayStage(() =>
        {
            if (ViewLoader.Instance.CurrentViewType != ViewType.StageView) return false;
            if (copy.State == SkillState.ON_USING && copyCatWhenUsed == SkillState.NOT_USE) copyCatWhenUsed = copyCat.State;
            // Sara goes out at the turn's end, with the copy's point spent.
            if (copyCatWhenUsed != SkillState.NOT_USE && SkillBattleWeatherPlay.Staff(WorkerType.SARA).WorkerState == WorkerState.USING)
            {
                pointsAfter = SkillBattleWeatherPlay.Staff(WorkerType.SARA).CurAP;
                return false;
            }
            var guest = SkillBattleWeatherPlay.GuestOnRoad(x => SkillBattleWeatherPlay.FreeTile(x.Camp, x.TilePosition.row) != null
                && !x.ActionController.SupFXsOnUnit.Exists(y => y.SupType == SupportType.U_SPEED_UP));
            if (placed == SkillState.NOT_USE && copyCat.State == SkillState.NORMAL && guest != null && !DialogueManager.isActive
                && PhaseManager.Instance.CurrentType == PhaseType.Move && PhaseManager.Instance.IsRequireUserReady)
            {
                (points, move) = (SkillBattleWeatherPlay.Staff(WorkerType.SARA).CurAP, guest.CurMovPower);
                copyCat.SkillCard.ClickSkillCard();
                opened = StageView.Instance.skillCardListForMoveAndBattle.IsOpenSaraSkillOption;
                placed = SkillBattleWeatherPlay.PlaceOn(copy, SkillBattleWeatherPlay.FreeTile(guest.Camp, guest.TilePosition.row));
                (sara, moveAfter) = (SkillBattleWeatherPlay.Staff(WorkerType.SARA).WorkerState, guest.CurMovPower);
            }
            return true;
        });
        // The tutorial unlocked it; the copy, placed with Sara, sped its guest up as the inn's caffeine does; when the
        // move used the copy, the copy-cat's own card was used with it, and Sara went out with the copy's point spent.
        Assert.Equal(SkillState.LOCKED, lockedBefore);
        Assert.True(StageManager.Instance.IsOccuredEvent("w17_stage_t1"));
        Assert.True(opened);
        Assert.Equal(SkillState.RESERVED, placed);
        Assert.Equal(WorkerState.RESERVED, sara);
        Assert.Equal(move + 1, moveAfter);
        Assert.Equal(points - copy.CostValue, pointsAfter);
        Assert.Equal(SkillState.ON_USING, copyCatWhenUsed);
        Assert.Empty(UnityHost.Exceptions);
    }
}
