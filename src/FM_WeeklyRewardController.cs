/*
 * Runs the free-mode weekly reward shop. It builds a master pool of unlocked, grouped reward rows
 * from table data and draws a row of slots from it each week. It also lets the player reroll
 * unbought slots or buy one, and replays saved purchases when a run is continued. Init or
 * Init_Continue must run first, because they create the inn stats and the master pool that every
 * draw, purchase and lookup reads. A draw filters the pool by slot kind and camp fame tier,
 * gathers candidates group by group into a scratch pool, then picks from it at random. A separate
 * Wispie shop lists four movement skills and, on purchase, unlocks one and grants a matching staff
 * upgrade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class FM_WeeklyRewardController
{
    /// <summary>
    /// Cap on rerolls per week; HasEnoughReRollCount compares _curReRollCount against it and
    /// GetRemainedReRollCount subtracts from it.
    /// </summary>
    readonly byte REROLL_MAX = DIConstants.FM_REROLL_MAX;

    /// <summary>
    /// Candidate kept for one draw: the reward UID plus its drawGroup, which MakeWrTempMainPool
    /// uses to take candidates group by group.
    /// </summary>
    struct _wrTempInfo
    {
        public int uid;
        public short drawGroup;
        public _wrTempInfo(int uid, short drawGroup)
        { this.uid = uid; this.drawGroup = drawGroup; }
    }

    /// <summary>
    /// State of one shop slot. A UID of 0 always forces the EMPTY kind, whatever kind is passed,
    /// and every new slot starts unbought, so rebuilding a slot also clears its purchase.
    /// </summary>
    struct _wmSlots
    {
        public int uid;
        public bool isBought;
        public _wrDrawType wrDrawType;
        public _wmSlots(int uid, _wrDrawType wrDrawType)
        {
            this.uid = uid;
            isBought = false;

            if (uid == 0)
                this.wrDrawType = _wrDrawType.EMPTY;
            else
                this.wrDrawType = wrDrawType;
        }
    }

    public FM_InnStat InnStatFM { get => _innStatFM; }
    private FM_InnStat _innStatFM;

    /// <summary>
    /// One entry per shop slot, in display order; purchases, rerolls and GetThisWeeklyRewardInfos
    /// all address slots by their position here.
    /// </summary>
    private _wmSlots[] _weeklyRewardsInfos = new _wmSlots[DIConstants.FM_WREWARDS_MAX];
    /// <summary>
    /// Rerolls used this week; DrawWeeklyRewardsOnThisWeek sets it back to 0 and each successful
    /// reroll adds one after paying.
    /// </summary>
    private int _curReRollCount;
    private byte _curFamePoint;

    private Dictionary<int, bool> _dictWRewards; // (UID, Bought)

    /// <summary>
    /// Master list of drawable rewards, sorted by drawGroup when built. Purchases and continue
    /// replays remove rows, so a bought reward is no longer a draw candidate and is no longer found
    /// by the lookups that search this list.
    /// </summary>
    private List<FM_WeeklyRewardData> _poolsOfAllwRewards;

    /// <summary>
    /// Scratch candidate UIDs for the current draw, rebuilt by MakeWrTempMainPool and partly
    /// shuffled in place by DrawWRewardsAtWrTempPool.
    /// </summary>
    List<int> _wrTempPool = new List<int>(DIConstants.FM_WREWARDS_MAX * 4); // UID 리스트
    /// <summary>
    /// Candidates that passed the kind and fame-tier filters, kept in master-pool order so rows
    /// with equal drawGroup stay next to each other.
    /// </summary>
    List<_wrTempInfo> _wrTempInfosForPool = new List<_wrTempInfo>(50);
    /// <summary>
    /// Scratch indices used to sample part of a drawGroup that does not fit in the remaining pool
    /// space.
    /// </summary>
    List<int> _wrTempIndexPool = new List<int>(20);

    /// <summary>
    /// Latest draw result by position; only the first four positions can ever be filled, since a
    /// draw returns a four-item tuple, and the rest stay null.
    /// </summary>
    int?[] _cachedWrUIDs = new int?[DIConstants.FM_WREWARDS_MAX];

    /// <summary>
    /// Slot kind used for filtering: TILE admits ROOM and FACIL rows, KNOWHOW admits KNOWHOW rows,
    /// ETC admits SKILL and STAFF rows, and REST admits all of them; EMPTY marks a slot with no
    /// reward.
    /// </summary>
    enum _wrDrawType : int { TILE = 1, KNOWHOW = 2, ETC = 3, REST = 4, EMPTY = 0 }
    /// <summary>
    /// UIDs already placed during the current weekly draw or reroll; REST draws skip them so rest
    /// slots do not repeat a reward. Both draw entry points clear it first.
    /// </summary>
    readonly HashSet<int> _drawnUIDs = new HashSet<int>(DIConstants.FM_WREWARDS_MAX * 3);

    /// <summary>
    /// Four move-skill UIDs offered by the Wispie shop, one per item index; 0 marks a skill the
    /// player already has unlocked.
    /// </summary>
    int[] _wispieItemInfos_Skill = new int[4];
    public int[] WispieItemInfos_Skill => _wispieItemInfos_Skill;


    /// <summary>
    /// When TutorialRoom
    /// </summary>
    public void Init()
    {
        // A new run starts from default inn stats; the pool is built afterwards so draws and
        // purchases have rows to read.
        _innStatFM = new FM_InnStat();
        MakeWeeklyRewardPools();
    }

    /// <summary>
    /// When Title(Continue)
    /// </summary>
    /// <param name="saveWeeklyData"></param>
    public void Init_Continue(FmWeeklyRecordData saveWeeklyData, StageSaveData saveStageData)
    {
        // Restores inn stats, including recorded upgrades, from the saved week and stage data. The
        // master pool is then rebuilt in full, so the ReflectForContinue methods must run
        // afterwards to reapply bought rewards and remove them from it.
        _innStatFM = new FM_InnStat(saveWeeklyData, saveStageData);

        MakeWeeklyRewardPools();
    }

    public void ShowDebugLogTest_DrawWeeklyReward()
    {
    }

    /// <summary>
    /// Nulls every position before copying the four tuple items into positions 0 to 3, so no UID
    /// from an earlier draw can linger in a later position.
    /// </summary>
    private void ResetAndSaveDrawnWrUIDsToCache((int? refA, int? refB, int? refC, int? refD) refDrawed)
    {
        for (int i = 0; i < _cachedWrUIDs.Length; i++)
        {
            _cachedWrUIDs[i] = null;
        }

        _cachedWrUIDs[0] = refDrawed.refA;
        _cachedWrUIDs[1] = refDrawed.refB;
        _cachedWrUIDs[2] = refDrawed.refC;
        _cachedWrUIDs[3] = refDrawed.refD;
    }

    /// <summary>
    /// Draws up to drawNum rewards of one kind and writes them into consecutive slots from wmIndex,
    /// advancing wmIndex once per filled slot. It stops at the first null result, so a kind with no
    /// candidate leaves its slot for the next draw; for example, if no tile row qualifies, the
    /// knowhow draw lands in slot 0 instead of slot 1.
    /// </summary>
    private void DrawAndFillWRewardSlot(ref int wmIndex, int drawNum, _wrDrawType drawType)
    {
        var tuple_refData = DrawWeeklyRewards(drawNum, drawType);
        ResetAndSaveDrawnWrUIDsToCache(tuple_refData);

        for (int i = 0; i < drawNum; i++)
        {
            if (wmIndex >= DIConstants.FM_WREWARDS_MAX) break;

            var targetUID = _cachedWrUIDs[i];
            // A null here means the draw found fewer candidates than requested; every later
            // position is null as well.
            if (targetUID == null)
            {
                UnityEngine.Debug.Log("Stop Drawing wReward: UID Value is Nullable");
                return;
            }
            int intTargetUID = (int)targetUID;
            _weeklyRewardsInfos[wmIndex] = new _wmSlots(intTargetUID, drawType);
            _drawnUIDs.Add(intTargetUID);

            wmIndex++;
        }
    }

    /// <summary>
    /// Replaces the reward in one given slot with a fresh draw of the same kind. When the draw
    /// finds nothing it returns false and leaves the slot as it was, keeping its old UID and
    /// unbought state.
    /// </summary>
    private bool DrawAndFillWRewardSlotForReRoll(int targetIndex, _wrDrawType drawType)
    {
        var tuple_refData = DrawWeeklyRewards(1, drawType);

        if (tuple_refData.refA != null)
        {
            int targetUID = (int)tuple_refData.refA;
            _weeklyRewardsInfos[targetIndex] = new _wmSlots(targetUID, drawType);
            _drawnUIDs.Add(targetUID);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Must be called ONLY right after MakeWeeklyRewardPools() - at the start of each stage
    /// </summary>
    public void DrawWeeklyRewardsOnThisWeek()
    {
        // Starts a new week: the reroll count, the drawn-UID set and every slot are rebuilt, and
        // all slots become unbought.
        _curReRollCount = 0;

        int wmIndex = 0;

        if (_weeklyRewardsInfos == null) _weeklyRewardsInfos = new _wmSlots[DIConstants.FM_WREWARDS_MAX];

        _drawnUIDs.Clear();

        // 최초 3가지 드로우 - Tile / Knowhow / Etc - 각 최대 1개
        DrawAndFillWRewardSlot(ref wmIndex, 1, _wrDrawType.TILE);
        // Each kind-specific draw takes at most one slot, in the order tile, knowhow, then other;
        // wmIndex only advances for kinds that found a candidate.
        DrawAndFillWRewardSlot(ref wmIndex, 1, _wrDrawType.KNOWHOW);
        DrawAndFillWRewardSlot(ref wmIndex, 1, _wrDrawType.ETC);

        // Rest Slots
        int restSlotCount = _weeklyRewardsInfos.Length - wmIndex;
        // Every slot the kind-specific draws left unfilled is drawn as REST in one batch. For
        // example, with 7 slots and all three earlier draws filled, 4 are requested; a request of
        // 0 only logs and returns nulls.
        var tuple_refData = DrawWeeklyRewards(restSlotCount, _wrDrawType.REST);
        ResetAndSaveDrawnWrUIDsToCache(tuple_refData);

        for (int i = 0; i < restSlotCount; i++)
        {
            if (wmIndex >= _weeklyRewardsInfos.Length) break;
            // A rest slot with no drawn UID, including every rest position past the fourth,
            // becomes EMPTY.
            if (_cachedWrUIDs[i] != null)
            {
                int intTargetUID = (int)_cachedWrUIDs[i];
                _weeklyRewardsInfos[wmIndex] = new _wmSlots(intTargetUID, _wrDrawType.REST);
                _drawnUIDs.Add(intTargetUID);
            }
            else
            {
                _weeklyRewardsInfos[wmIndex] = new _wmSlots(0, _wrDrawType.EMPTY);
            }
            wmIndex++;
        }
    }

    /// <summary>
    /// 구매하지 않은 슬롯을 다시 드로우한다. 종류별 지정 슬롯은 같은 종류로, 나머지 슬롯은 REST로 다시 채운다.
    /// Empty를 사용하기 위해서는 최대 드로우 횟수보다 FM_WREWARDS_MAX가 더 큰 상황에서만 사용 가능하다.
    /// ex) WREWARD_MAX(3) * DRAW_TRIAL(4) > FM_WREWARDS_MAX(7)
    /// </summary>
    /// <returns></returns>
    public bool ReDrawWeeklyRewards()
    {
        // IsReRollable checks count, unsold slots and tokens in that order and logs the first one
        // that fails.
        if (!IsReRollable) return false;

        if (_weeklyRewardsInfos == null)
        {
            UnityEngine.Debug.LogWarning("_weeklyRewardsInfos is null when ReRoll");
            return false;
        }

        // Cleared so kind-specific rerolls may redraw any row, while the REST batch below avoids
        // whatever those rerolls just placed.
        _drawnUIDs.Clear();

        int fixedIndex = 0;
        int restUnsoldCount = 0;
        // First pass: each unbought non-REST slot is redrawn alone with its own kind, and unbought
        // REST slots are only counted. A slot that earlier became EMPTY keeps EMPTY as its kind
        // and goes through this pass, where only rows outside the tile, knowhow, skill and staff
        // types pass the filter.
        for (int i = 0; i < _weeklyRewardsInfos.Length; i++)
        {
            if (!_weeklyRewardsInfos[i].isBought)
            {
                var wrDrawType = _weeklyRewardsInfos[i].wrDrawType;
                if (wrDrawType == _wrDrawType.REST)
                {
                    restUnsoldCount++;
                    continue;
                }
                DrawAndFillWRewardSlotForReRoll(i, wrDrawType);
            }
        }

        // One REST batch refills every unbought REST slot. fixedIndex walks the cached results in
        // slot order, so the n-th unbought REST slot gets the n-th drawn UID, or EMPTY when there
        // is none.
        var tuple_refData = DrawWeeklyRewards(restUnsoldCount, _wrDrawType.REST);
        ResetAndSaveDrawnWrUIDsToCache(tuple_refData);

        for (int i = 0; i < _weeklyRewardsInfos.Length; i++)
        {
            var wrDrawType = _weeklyRewardsInfos[i].wrDrawType;
            if (_weeklyRewardsInfos[i].isBought == false && wrDrawType == _wrDrawType.REST)
            {
                if (_cachedWrUIDs[fixedIndex] != null)
                {
                    int intTargetUID = (int)_cachedWrUIDs[fixedIndex];
                    _weeklyRewardsInfos[i] = new _wmSlots(intTargetUID, _wrDrawType.REST);
                    _drawnUIDs.Add(intTargetUID);
                }
                else
                {
                    _weeklyRewardsInfos[i] = new _wmSlots(0, _wrDrawType.EMPTY);
                }
                fixedIndex++;
            }
        }

        // Paid after the redraw and before the count goes up, so the price uses the cost column of
        // the reroll just made; the first reroll reads column 0.
        InnManagerOnStage.Instance.AddDirectlyTokenFmAndUpdateUI(-1 * GetCurRerollCost);
        _curReRollCount++;

        // Logs each slot's position with its UID and reward type, or EMPTY for UID 0.
        string debugText = string.Format("### WeeklyRewards(ReRoll:{0:D2}) - ", _curReRollCount);
        for (int i = 0; i < _weeklyRewardsInfos.Length; i++)
        {
            int targetID = _weeklyRewardsInfos[i].uid;

            if (targetID == 0)
                debugText += string.Format("({0}) EMPTY /", i + 1);
            else
                debugText += string.Format("({0}){1}:{2} /", i + 1, targetID, TableDataManager.Instance.GetWrCompoType(targetID));
        }
        UnityEngine.Debug.Log(debugText);

        return true;
    }

    /// <summary>
    /// The getter logs the first failing reason, so reading it, for example from UI code, also
    /// writes to the log.
    /// </summary>
    public bool IsReRollable
    {
        get
        {
            if (!HasEnoughReRollCount)
            {
                UnityEngine.Debug.Log("Cannot ReRoll - Not Enough Count");
                return false;
            }

            if (!HasUnsoldSlot)
            {
                UnityEngine.Debug.Log("Cannot Reroll - Bought All Slots");
                return false;
            }

            if (!HasEnoughTokenToReRoll)
            {
                UnityEngine.Debug.Log("Cannot Reroll - Not Enough Tokens");
                return false;
            }

            return true;
        }
    }

    public bool HasEnoughReRollCount { get => _curReRollCount < REROLL_MAX; }

    public bool HasUnsoldSlot
    {
        get
        {
            foreach (var wmSlot in _weeklyRewardsInfos)
            {
                if (wmSlot.isBought == false) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Compares current tokens with the price of the next reroll as given by GetCurRerollCost.
    /// </summary>
    public bool HasEnoughTokenToReRoll { get => InnManagerOnStage.Instance.FM_curToken >= GetCurRerollCost; }

    public int GetCurRerollCost
    {
        get
        {
            int refStageDiff = (int)FM_StageManager.Instance.Difficulty;
            // The reroll count is clamped to the last column of the cost table, so rerolls beyond
            // the table width keep paying the last price; with 3 columns and a count of 5, column
            // 2 is used. The row is the stage difficulty as an int.
            int refReRollCount = _curReRollCount > DIConstants.FM_ReRollCost.GetLength(1) - 1 ? DIConstants.FM_ReRollCost.GetLength(1) - 1 : _curReRollCount;

            return DIConstants.FM_ReRollCost[refStageDiff, refReRollCount];
        }
    }

    /// <summary>
    /// Cannot go below 0, since a reroll only counts when HasEnoughReRollCount held beforehand.
    /// </summary>
    public int GetRemainedReRollCount => REROLL_MAX - _curReRollCount;


    /// <summary>
    /// Builds display info for each slot from table data rather than the master pool, so bought
    /// slots still resolve.
    /// </summary>
    public FmWeeeklyRewardInfos[] GetThisWeeklyRewardInfos
    {
        get
        {
            if (_weeklyRewardsInfos == null)
            {
                UnityEngine.Debug.LogError("Not Init Weekly Reward Infos");
                _weeklyRewardsInfos = new _wmSlots[DIConstants.FM_WREWARDS_MAX];
            }

            var diff = FM_StageManager.Instance.Difficulty;
            FmWeeeklyRewardInfos[] refDatas = new FmWeeeklyRewardInfos[_weeklyRewardsInfos.Length];
            for (int i = 0; i < _weeklyRewardsInfos.Length; i++)
            {
                var wEquipData = TableDataManager.Instance.FindFmWrData(_weeklyRewardsInfos[i].uid);

                var refBought = _weeklyRewardsInfos[i].isBought;
                // The price is the table cost at the current difficulty plus one per slot already
                // bought this week; a base of 5 with 2 slots bought shows 7. A slot whose UID the
                // table lookup returns null for shows cost 0.
                int cost = wEquipData == null ? 0 : wEquipData.Cost((int)diff) + BoughtSlotCount;
                refDatas[i] = new FmWeeeklyRewardInfos(wEquipData, refBought, cost);
            }

            return refDatas;
        }
    }  

    public FmCurFameInfos GetCurFameInfos
    {
        get
        {
            // Splits the inn stats' fame point pair into mountain and seaside values for display.
            var (famePoint_Mou, famePoint_Sea) = _innStatFM.FamePoints;
            return new FmCurFameInfos(famePoint_Mou, famePoint_Sea);
        }
    }

    #region Method

    /// <summary>
    /// Buys the slot at index. All guards run before anything changes, so a failed check leaves
    /// tokens and slot untouched. The reward's effect is applied next, and tokens are only charged
    /// if that effect succeeded.
    /// </summary>
    public bool TryToUpgradeByWeeklyReward(int index)
    {
        if (_weeklyRewardsInfos == null)
        {
            UnityEngine.Debug.LogError("Not Init Weekly Reward Infos"); 
            return false; 
        }

        if (index < 0 || index >= _weeklyRewardsInfos.Length) 
        { 
            UnityEngine.Debug.LogError("Invalid Index"); 
            return false; 
        }

        if (_weeklyRewardsInfos[index].isBought) 
        { 
            UnityEngine.Debug.LogError("Is Bought"); 
            return false;
        }

        int targetUID = _weeklyRewardsInfos[index].uid;
        // Looked up in the master pool rather than the table, so a reward already bought and
        // removed from the pool cannot be bought again.
        FM_WeeklyRewardData wResultData = _poolsOfAllwRewards.Find(x => x.uid == targetUID);

        if (wResultData == null) 
        { 
            UnityEngine.Debug.LogError("Not Found wResultData in Pools"); 
            return false; 
        }

        if (!HasEnoughTokenOnWeeklyRewards(wResultData))
        {
            UnityEngine.Debug.LogError("Not Enough Token");
            return false;
        }

        bool refResult;
        // ROOM and FACIL expand a tile, STAFF raises a worker type's action points, and KNOWHOW
        // buys a camp bonus; any other type fails without charging.
        switch (wResultData.wrType)
        {
            case WrCompoType.SKILL:
                refResult = Reflect_UpgradeSkill(wResultData.uid, wResultData.wrParam1);
                if (!refResult) UnityEngine.Debug.LogError("Failed - Reflect_UpgradeSkill");
                break;

            case WrCompoType.ROOM:
            case WrCompoType.FACIL:
                refResult = Reflect_ExpandTile(wResultData.uid, wResultData.wrParam1);
                if (!refResult) UnityEngine.Debug.LogError("Failed - Reflect_ExpandTile");
                break;

            case WrCompoType.STAFF:
                refResult = Reflect_IncreaseStaff(wResultData.wrParam1, wResultData.wrParam2);
                if (!refResult) UnityEngine.Debug.LogError("Failed - Reflect_IncreaseStaff");
                break;

            case WrCompoType.KNOWHOW:
                refResult = Reflect_UpgradeKnowhow(wResultData.camp, wResultData.wrParam1, wResultData.wrParam2);
                if (!refResult) UnityEngine.Debug.LogError("Failed - Reflect_UpgradeKnowhow");
                break;

            default:
                UnityEngine.Debug.LogError(string.Format("Failed - wrType Error {0}", wResultData.wrType));
                return false;
        }

        if (!refResult) return false;

        // Charged with the same formula the price check used; BoughtSlotCount still excludes this
        // slot because isBought is set last.
        InnManagerOnStage.Instance.AddDirectlyTokenFmAndUpdateUI(-1 * (wResultData.Cost((int)FM_StageManager.Instance.Difficulty) + BoughtSlotCount));
        _innStatFM.RecordUpgrade(wResultData.uid);
        _innStatFM.IncreaseFamePoints(wResultData);

        UnityEngine.Debug.Log(string.Format("##### FREE MODE - FamePoints: MOU {0:D2} / SEA {1:D2}", _innStatFM.FamePoints.fp_mou, _innStatFM.FamePoints.fp_sea));

        // Removal keeps later draws from offering this row again, while the slot keeps its UID so
        // it shows as bought.
        RemoveWrComponentsAtAllPool(wResultData);
        _weeklyRewardsInfos[index].isBought = true;

        return true;
    }

    private void CheckFamePointToUpgradeFameTier()
    {
    }

    /// <summary>
    /// Counts slots bought this week; each one adds 1 to the price of every later purchase.
    /// </summary>
    private int BoughtSlotCount 
    {
        get
        {
            if (_weeklyRewardsInfos == null) return 0;
            int refCount = 0;
            for (int i = 0; i < _weeklyRewardsInfos.Length; i++)
            {
                if (_weeklyRewardsInfos[i].isBought) refCount++;
            }
            return refCount;
        }
    }

    #endregion

    #region Reflection

    /// <summary>
    /// Finds the tile space named by the reward row and asks it to take the tile with the given
    /// value; a false from it aborts the purchase.
    /// </summary>
    private bool Reflect_ExpandTile(int wrUid, int wrValue)
    {
        var fmTileSpaceInfo = GetFmTileSpaceInfo(wrUid);
        if (!fmTileSpaceInfo.TryToGetInnTile(wrValue)) return false;
        return true;
    }

    private bool Reflect_IncreaseStaff(int wrParam1, int wrParam2)
    {
        // Only worker types 1 to 4 are accepted in wrParam1; wrParam2 is passed through to the
        // worker manager.
        if (wrParam1 < 1 || wrParam1 > 4)
        {
            UnityEngine.Debug.LogError("Not Valid Data - wrParam1 for Increase Staff");
            return false;
        }

        WorkerManager.Instance.UpgradeStaffsActionPointOnFM(wrParam1, wrParam2);
        return true;
    }

    private bool Reflect_UpgradeSkill(int wrParam1, int wrParam2)
    {
        return true;
    }

    private bool Reflect_UpgradeKnowhow(CampType camp, int wrParam1, int wrParam2)
    {
        // Succeeds only when the knowhow manager accepts the camp, category and level.
        if (!KnowhowBonusManager.Instance.BuyKnowhowBonusFM(camp, wrParam1, wrParam2)) return false;
        return true;
    }

    /// <summary>
    /// When Continue - WM Init
    /// </summary>
    public void ReflectForContinue_ExpandTile()
    {
        // Replays every bought ROOM or FACIL upgrade recorded in the inn stats when a saved run is
        // continued, looking rows up in the master pool built by Init_Continue. Unlike a live
        // purchase, it uses wrParam2 as the tile value, registers the tile with the tile manager
        // and charges no tokens.
        foreach (var (uid, bought) in _innStatFM.UpgradeDict)
        {
            if (bought == false) continue; // 구매하지 않았다면 배제

            FM_WeeklyRewardData targetData = _poolsOfAllwRewards.Find(x => x.uid == uid);

            if (targetData == null) 
            { 
                UnityEngine.Debug.Log("Cannot Find Weekly RewardData"); 
                continue;
            }

            if (targetData.wrType != WrCompoType.ROOM && targetData.wrType != WrCompoType.FACIL)
            {
                UnityEngine.Debug.Log("Not Valid Data - Only InnTiles");
                continue;
            }

            UnityEngine.Debug.Log(string.Format("### ReflectForContinue - TILE / UID {0} VALUE {1}", targetData.uid, targetData.wrParam2));

            // Only a successful replay removes the row, so a row whose replay failed stays
            // drawable.
            if (Reflect_Continue_ExpandTile(targetData.uid, targetData.wrParam2))
            {
                // Reflect 처리가 잘 된 경우, wReward에서 해당 항목 삭제
                RemoveWrComponentsAtAllPool(targetData);
            }
        }
    }

    /// <summary>
    /// When Continue - WM Init
    /// </summary>
    private bool Reflect_Continue_ExpandTile(int wrUid, int wrValue)
    {
        // Returns false without registering when the tile space refuses the continue upgrade.
        FM_TileSpace fmTemp = GetFmTileSpaceInfo(wrUid);
        bool result = fmTemp.TryToUpgardeInnTile_Continue(wrValue);
        if (result)
        {
            InnTileManager.Instance.AddOwnedInnTileLists_ConitnueFM(fmTemp);
        }
        return result;
    }

    /// <summary>
    /// When Continue - WM Init
    /// </summary>
    public void ReflectForContinue_AddKnowhowBonus()
    {
        // Same replay as the tile version but for KNOWHOW rows, buying the recorded bonus again
        // for its camp.
        foreach (var (uid, bought) in _innStatFM.UpgradeDict)
        {
            if (bought == false) continue; // 구매하지 않았다면 배제

            FM_WeeklyRewardData targetData = _poolsOfAllwRewards.Find(x => x.uid == uid);

            if (targetData == null)
            {
                UnityEngine.Debug.Log("Cannot Find Weekly RewardData");
                continue;
            }

            if (targetData.wrType != WrCompoType.KNOWHOW)
            {
                UnityEngine.Debug.Log("Not Valid Data - Only Knowhows");
                continue;
            }

            UnityEngine.Debug.Log(string.Format("### ReflectForContinue - KNOWHOW / CATEGORY {0} LEVEL {1}", targetData.wrParam1, targetData.wrParam2));

            if (Reflect_Continue_AddKnowhowBonus(targetData.camp, targetData.wrParam1, targetData.wrParam2))
            {
                // Reflect 처리가 잘 된 경우, wReward에서 해당 항목 삭제
                RemoveWrComponentsAtAllPool(targetData);
            }
        }
    }

    /// <summary>
    /// When Continue - WM Init
    /// </summary>
    private bool Reflect_Continue_AddKnowhowBonus(CampType camp, int category, int level)
    {
        if (!KnowhowBonusManager.Instance.BuyKnowhowBonusFM(camp, category, level)) return false;
        return true;
    }

    /// <summary>
    /// Removes the row from the master pool only; the slot array and the recorded upgrades are left
    /// as they are.
    /// </summary>
    private void RemoveWrComponentsAtAllPool(FM_WeeklyRewardData rewardData)
    {
        _poolsOfAllwRewards.Remove(rewardData);
    }

    private bool Reflect_ReduceDoubt(CampType camp, int value)
    {
        // Lowers the chosen camp's doubt by value; camps other than mountain and seaside return
        // false.
        switch (camp)
        {
            case CampType.MOUNTAIN:
                InnManagerOnStage.Instance.CampStat_Mou.AddDirectlyDoubt(-1 * value);
                return true;

            case CampType.SEASIDE:
                InnManagerOnStage.Instance.CampStat_Sea.AddDirectlyDoubt(-1 * value);
                return true;

            default:
                return false;
        }
    }

    public bool HasEnoughTokenOnWeeklyRewards(FM_WeeklyRewardData refData)
    {
        // Price rule shared with purchases: table cost at the current difficulty plus the number
        // of slots already bought. A null row returns false.
        if (refData == null) return false;

        return InnManagerOnStage.Instance.FM_curToken >= refData.Cost((int)FM_StageManager.Instance.Difficulty) + BoughtSlotCount;
    }

    public bool HasEnoughTokenOnWeeklyRewards_Index(int index)
    {
        if (_weeklyRewardsInfos == null)
        {
            UnityEngine.Debug.LogError("Not Init Weekly Reward Infos");
            return false;
        }

        // A slot whose reward was already bought has been removed from the master pool, so it
        // reports false here.
        FM_WeeklyRewardData wResultData = _poolsOfAllwRewards.Find(x => x.uid == _weeklyRewardsInfos[index].uid);

        if (wResultData == null)
        {
            UnityEngine.Debug.LogError("Not Found wResultData in Pools");
            return false;
        }

        return HasEnoughTokenOnWeeklyRewards(wResultData);
    }
    #endregion

    #region Weekly rewards Drawing and Making Pools

    /// <summary>
    /// 인벤 최초 1회만 호출 - 주차별 보상 내역을 준비. 위클리 리워드 ReRoll은 리롤 덱의 OrderBy로 진행됨.
    /// </summary>
    private void MakeWeeklyRewardPools()
    {
        // Sorting by drawGroup puts rows of one group next to each other, which MakeWrTempMainPool
        // relies on when it scans groups; removing rows later keeps this order.
        var refWeeklyRDatas = TableDataManager.Instance.FmWeeklyRewardDatas.OrderBy(x => x.drawGroup).ToList(); // 이건 그룹 타입별 정렬만 우선 되어 있는 상태

        // Both collections are rebuilt from scratch on each call, which undoes earlier removals
        // from the pool.
        _poolsOfAllwRewards = new List<FM_WeeklyRewardData>();
        _dictWRewards = new Dictionary<int, bool>();

        foreach (var fmWReward in refWeeklyRDatas)
        {
            // Locked rows and rows with drawGroup 0 or less are never drawable. Each kept UID goes
            // into the dictionary with Add, so a UID repeated among kept rows throws.
            if (!fmWReward.isLocked && fmWReward.drawGroup > 0)
            {
                _poolsOfAllwRewards.Add(fmWReward);
                _dictWRewards.Add(fmWReward.uid, false);
            }
        }
    }
    
    public int GetNextSkillUidByRecentlyUpgrade()
    {
        // Looks only at slot 2, which holds the ETC draw when the tile and knowhow draws both
        // found a reward. Returns -1 unless that slot is bought and its row is a SKILL; otherwise
        // returns that row's wrParam1.
        if (_weeklyRewardsInfos[2].isBought == false)
            return -1;
        FM_WeeklyRewardData wrData = TableDataManager.Instance.FindFmWrData(_weeklyRewardsInfos[2].uid);
        if (wrData.wrType != WrCompoType.SKILL)
            return -1;
        return wrData.wrParam1;
    }

    #endregion

    #region FM
    /// <summary>
    /// Tile팩토리를 한 줄로 표기하기 위함
    /// TileOwnerInfo.Cs에서 치는게 더 올바르지만, 넘나 복잡하니 WM에서 치기로 결정
    /// WeeklyReward 기능 전용 메소드
    /// </summary>
    /// <param name="wrUID"></param>
    /// <returns></returns>
    private FM_TileSpace GetFmTileSpaceInfo(int wrUID)
    {
        // Returns null when the UID is not in the table or the row is not a ROOM or FACIL;
        // otherwise the tile space is found by wrParam1 and camp.
        FM_WeeklyRewardData wrData = TableDataManager.Instance.FindFmWrData(wrUID);

        if (wrData == null)
        {
            UnityEngine.Debug.Log("Not Valid Data - Inn Tiles");
            return null;
        }

        if (wrData.wrType != WrCompoType.ROOM && wrData.wrType != WrCompoType.FACIL)
        {
            UnityEngine.Debug.Log("Not Valid Data - Inn Tiles");
            return null;
        }

        return InnTileManager.Instance.FindFmTileSpace(wrData.wrParam1, wrData.camp);
    }

    /// <summary>
    /// 계산용 메소드 - 호출하면 그냥 돌아감. 외부에서 활용할 필요 없음
    /// </summary>
    /// <param name="drawNum"></param>
    /// <param name="wrDrawType"></param>
    /// <returns></returns>
    private (int? refA, int? refB, int? refC, int? refD) DrawWeeklyRewards(int drawNum, _wrDrawType wrDrawType)
    {
        // drawNum must lie from 1 to the slot count; outside that range all four results are null.
        if (drawNum <= 0 || drawNum > _cachedWrUIDs.Length)
        {
            UnityEngine.Debug.Log(string.Format("Not Valid DrawNum for DrawWeeklyRewards : {0}", drawNum));
            return (null, null, null, null); // ValueType이기 때문에 null 설정 가능
        }

        _wrTempInfosForPool.Clear();

        FameTier fameTier_Mou = InnManagerOnStage.Instance.CampStat_Mou.CurFameTier;
        FameTier fameTier_Sea = InnManagerOnStage.Instance.CampStat_Sea.CurFameTier;

        // A camp with no fame tier yet is treated as BRONZE, so bronze-tier rows can still be
        // drawn.
        fameTier_Mou = fameTier_Mou == FameTier.NONE ? FameTier.BRONZE : fameTier_Mou;
        fameTier_Sea = fameTier_Sea == FameTier.NONE ? FameTier.BRONZE : fameTier_Sea;


        // Filters the master pool in its sorted order: REST skips UIDs already placed, each row
        // must match the slot kind, and the row's drawTier may not exceed its camp's fame tier.
        // Rows of any camp other than mountain or seaside are never added.
        foreach (var fmWReward in _poolsOfAllwRewards)
        {
            if (wrDrawType == _wrDrawType.REST && _drawnUIDs.Contains(fmWReward.uid))
                continue; // 기존 드로우된 라인은 다시 추가하지 않는다.

            switch (fmWReward.wrType)
            {
                case WrCompoType.ROOM:
                case WrCompoType.FACIL:
                    if (wrDrawType != _wrDrawType.TILE && wrDrawType != _wrDrawType.REST) continue;
                    break;

                case WrCompoType.KNOWHOW:
                    if (wrDrawType != _wrDrawType.KNOWHOW && wrDrawType != _wrDrawType.REST) continue;
                    break;

                case WrCompoType.SKILL:
                case WrCompoType.STAFF:
                    if (wrDrawType != _wrDrawType.ETC && wrDrawType != _wrDrawType.REST) continue;
                    break;

                // Types outside the listed ones pass for every slot kind.
                default:
                    break;
            }

            // switch - continue에서 걸리지 않은 항목만 Pool에 Add
            if (fmWReward.camp == CampType.MOUNTAIN)
            {
                if ((int)fmWReward.drawTier <= (int)fameTier_Mou) // 명성티어 계산
                    _wrTempInfosForPool.Add(new _wrTempInfo(fmWReward.uid, fmWReward.drawGroup));
            }
            else if (fmWReward.camp == CampType.SEASIDE)
            {
                if ((int)fmWReward.drawTier <= (int)fameTier_Sea)
                    _wrTempInfosForPool.Add(new _wrTempInfo(fmWReward.uid, fmWReward.drawGroup));
            }
        }

        // Lower drawGroups fill the candidate pool first; a single tile draw, for example, gathers
        // up to 3 UIDs and then picks 1 of them.
        int poolSize = drawNum * 3; // WMpools에 넉넉하게 UID를 확보해두는 용도 - drawNum * 3만큼 확보
        MakeWrTempMainPool(poolSize);

        int? refA;
        int? refB;
        int? refC;
        int? refD;
        (refA, refB, refC, refD) = DrawWRewardsAtWrTempPool(drawNum);
        return (refA, refB, refC, refD);
    }

    /// <summary>
    /// 종합된 WrUID의 Pool에서 최대 4개(slots)를 무작위 추출
    /// </summary>
    /// <param name="drawNum"></param>
    /// <returns></returns>
    private (int? refA, int? refB, int? refC, int? refD) DrawWRewardsAtWrTempPool(int drawNum = DIConstants.FM_WREWARDS_MAX)
    {
        // Returns all nulls when no candidate qualified.
        if (_wrTempPool == null || _wrTempPool.Count == 0 || drawNum <= 0)
            return (null, null, null, null);
        // Draws min(drawNum, pool size); asking for 4 from 2 candidates gives two UIDs and two
        // nulls. Results always fill from the first position onward, so callers can stop at the
        // first null.
        int actualDrawNum = Math.Min(drawNum, _wrTempPool.Count);

        int? item0 = null;
        int? item1 = null;
        int? item2 = null;
        int? item3 = null;

        for (int i = 0; i < actualDrawNum; ++i)
        {
            // Partial Fisher-Yates: Random.Range with ints excludes the upper bound, so step i
            // picks uniformly from the not-yet-picked tail and swaps it into position i, giving
            // distinct pool positions.
            int randomIndex = UnityEngine.Random.Range(i, _wrTempPool.Count);

            int pickedUid = _wrTempPool[randomIndex];
            _wrTempPool[randomIndex] = _wrTempPool[i];
            _wrTempPool[i] = pickedUid;

            // Only the first four picks are returned; any further picks only reorder the scratch
            // pool.
            switch (i)
            {
                case 0:
                    item0 = pickedUid;
                    break;
                case 1:
                    item1 = pickedUid;
                    break;
                case 2:
                    item2 = pickedUid;
                    break;
                case 3:
                    item3 = pickedUid;
                    break;
            }
        }

        return (item0, item1, item2, item3);
    }
    
    /// <summary>
    /// 드로우 과정
    /// DrawGroup 순서대로 그룹 전체를 임시풀에 넣는다.
    /// 남은 공간보다 그룹이 큰 경우 - 그룹 안에서 Fisher-Yates Shuffle로 남은 공간만큼만 무작위로 취한다.
    /// </summary>
    private void MakeWrTempMainPool(int poolSize)
    {
        // Whole groups are added in ascending drawGroup order while they fit. The first group that
        // does not fit is sampled at random for the remaining space, which fills the pool and ends
        // the loop. For example, with poolSize 3 followed by a group of 2 and a group of 4, both
        // rows of the first group and 1 random row of the second are taken.
        _wrTempPool.Clear();

        int currentIndex = 0;
        int totalAvailable = _wrTempInfosForPool.Count;

        while (_wrTempPool.Count < poolSize && currentIndex < totalAvailable)
        {
            int currentGroup = _wrTempInfosForPool[currentIndex].drawGroup;
            int groupStartIndex = currentIndex;

            // 현재 DrawGroup 범위 찾기
            while (currentIndex < totalAvailable && _wrTempInfosForPool[currentIndex].drawGroup == currentGroup)
            {
                currentIndex++;
            }

            int groupEndIndex = currentIndex;
            int groupSize = groupEndIndex - groupStartIndex;
            int remainingSpace = poolSize - _wrTempPool.Count;

            if(groupSize <= remainingSpace)
            {
                // 그룹 전체의 UID를 pool에 추가
                for(int i = groupStartIndex; i < groupEndIndex; i++)
                {
                    _wrTempPool.Add(_wrTempInfosForPool[i].uid);
                }
            }
            else
            {
                // 부분 추가 - Fisher-Yates Shuffle 적용
                _wrTempIndexPool.Clear();
                for(int i = 0; i < groupSize; i++)
                {
                    _wrTempIndexPool.Add(groupStartIndex + i);
                }

                // 무작위로 N개 선택(Fisher-Yates Shuffle)
                for(int i = 0; i < remainingSpace; i++)
                {
                    // Swaps a random not-yet-chosen index from the group's tail into position i;
                    // only remainingSpace positions are shuffled.
                    int randomIndex = UnityEngine.Random.Range(i, groupSize);

                    int temp = _wrTempIndexPool[i];
                    _wrTempIndexPool[i] = _wrTempIndexPool[randomIndex];
                    _wrTempIndexPool[randomIndex] = temp;

                    _wrTempPool.Add(_wrTempInfosForPool[_wrTempIndexPool[i]].uid);
                }
            }
        }
    }

    // ---------------------
    // ------ WISPIE ------
    // ---------------------

    #region WispieShopItem

    public void SetWispieShopItem()
    {
        int curDiff = (int)FM_StageManager.Instance.Difficulty; // 0~3 Bronze~Diamond

        DrawWispieItemInCharacterSkill(curDiff);
    }

    private void DrawWispieItemInCharacterSkill(int curDiff)
    {
        // Fixed list of four movement skill names; drawOrder from CommonMethods supplies which
        // name goes to each item index.
        string[] referPools = { "mSkill_Sara_Promote", "mSkill_Bami_WaitMoment", "mSkill_May_SimplePortal", "mSkill_Butter_Ambush" };
        int[] drawOrder = CommonMethods.MakeRandomNumberList(referPools.Length, 0);

        // A new array is made on each call, so a caller holding the old one from
        // WispieItemInfos_Skill keeps the previous list.
        _wispieItemInfos_Skill = new int[4];
        for (int i = 0; i < _wispieItemInfos_Skill.Length; i++)
        {
            // A skill that exists and is not LOCKED is already available, so its item gets 0
            // instead of a UID.
            bool refBool = SkillManager.Instance.MoveSkills.Exists(x => x.UName == referPools[drawOrder[i]] && x.State != SkillState.LOCKED);
            if(refBool)
            {
                _wispieItemInfos_Skill[i] = 0; // Return 0 --> Comparison inside of GetItemData returns -null-
                continue;
            }

            // Otherwise the item carries the skill's table UID, found by name.
            _wispieItemInfos_Skill[i] = TableDataManager.Instance.FindMoveSkillData(referPools[drawOrder[i]]).uid;
        }
    }

    public bool TryToBuyWispieHelpItem(int itemIndex)
    {
        MoveSkill targetSkill = SkillManager.Instance.MoveSkills.Find(x => x.UID == _wispieItemInfos_Skill[itemIndex]);

        // An item that no move skill matches by UID logs and returns false before any change.
        if (targetSkill == null) 
        {
            UnityEngine.Debug.Log(string.Format("Cannot Find TargetSkill - UID {0}", _wispieItemInfos_Skill[itemIndex]));
            return false;
        }

        // Unlocks the skill, then grants the staff upgrade tied to its cost type; no token is
        // charged in this method.
        targetSkill.SetUnlockedAndReady();
        IncreaseStaffWithNewSkillByWispieHelp(targetSkill.CostType);
        return true;
    }

    /// <summary>
    /// Wispie 상점에서 구입할때. 상점에서 스킬을 구입한 즉시 워커(CostType)를 찾고 업그레이드 처리한다.
    /// 스킬과, 워커 Match가 맞는지 판독하기가 힘들어서 그냥 풀 처리
    /// </summary>
    /// <param name="refSkillCostType"></param>
    private void IncreaseStaffWithNewSkillByWispieHelp(CostType refSkillCostType)
    {
        // Maps the skill's cost type to a worker type, then takes the first STAFF row in the
        // master pool for that worker type that the inn stats still allow. The upgrade is recorded
        // and the row is removed as in a purchase, but no fame points or tokens change and no slot
        // is marked bought.
        var convertedWokerType = CommonMethods.ConvertCostTypeToWorkerType(refSkillCostType);

        FM_WeeklyRewardData foundRegisteredData = _poolsOfAllwRewards.Find(x => 
        x.wrType == WrCompoType.STAFF 
        && _innStatFM.CanDrawable(x.uid) 
        && x.wrParam1 == (int)convertedWokerType);

        if (foundRegisteredData == null) 
        { 
            UnityEngine.Debug.Log("Failed To Find WokrerType");
            return; 
        }

        if (!Reflect_IncreaseStaff(foundRegisteredData.wrParam1, foundRegisteredData.wrParam2))
        {
            UnityEngine.Debug.Log("Failed To Increase Staff");
            return;
        }
        
        _innStatFM.RecordUpgrade(foundRegisteredData.uid);
        RemoveWrComponentsAtAllPool(foundRegisteredData);

    }

    private bool Reflect_ExchangeTokenToGold(int value)
    {
        // Adds value gold to the inn camp and updates the UI; it always reports success.
        InnManagerOnStage.Instance.AddDirectlyGoldAndUpdateUI(value, CampType.INN);
        return true;
    }

    private bool Reflect_RecoverStaffAP(int intWorkerType, int value)
    {
        // Success is whatever the worker manager returns for restoring that worker type's action
        // points.
        return WorkerManager.Instance.RecoverStaffsActionPoint(intWorkerType, value);
    }

    /// <param name="itemIndex"></param>
    /// <returns></returns>
    public bool HasEnoughTokenOnWispieHelpItem(int itemIndex)
    {
        return true;
    }

    #endregion

    #endregion
}
