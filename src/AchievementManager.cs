using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;

/// <summary>
/// Keeps the achievement table by uid and unlocks rows through Steam's user stats when the game's
/// conditions are met. Every unlock is also stamped in the total collection. Nothing is unlocked
/// without one of the Check_ calls or Unlock.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    // Table uNames of the achievements that the Check_ calls look for.
    private const string UName_ChapterClearFormat = "chapter_{0:00}";
    private const string UName_LastChapterFormat = "lastChapter_{0}";
    private const string UName_Stuck = "stuck";
    private const string UName_FirstFreeMode = "freeMode_first";
    private const string UName_FreeModeLastWeek = "freeMode_lastWeek";
    private const string UName_FreeModeRankFormat = "freeMode_{0}";
    private const string UName_FirstExchangeToken = "exchangeToken";
    private const string UName_LearnKnowhow = "knowhow";
    private const string UName_BothFullSameTime = "bothFull";
    private const string UName_AllCollectAdv = "allAdv";

    // A visitor stuck this many turns in a row earns the stuck achievement.
    private const sbyte StuckLenForAchieve = 3;

    private Dictionary<int, AchievementData> _achieveDict = new Dictionary<int, AchievementData>();
    private HashSet<int> _unlockedUids = new HashSet<int>();

    /// <summary>
    /// Called once by Managers: Steam stats are used only where Steamworks is on and a client
    /// runs.
    /// </summary>
    public void Initialize()
    {
        bool isSteamReady = DIConstants.UseSteamworks && SteamAPI.IsSteamRunning();
        if (!isSteamReady)
            Debug.Log("[Achievement] Steam is not running - achievements are kept for this run only");

        InitAchieveDict();
    }

    /// <summary>
    /// Rebuilds the uid table from the loaded table data and reads which rows Steam already holds.
    /// </summary>
    public void InitAchieveDict()
    {
        _achieveDict.Clear();
        _unlockedUids.Clear();

        List<AchievementData> datas = TableDataManager.Instance.AchievementDatas;
        if (datas == null)
            return;

        foreach (AchievementData data in datas)
        {
            if (_achieveDict.ContainsKey(data.uid))
                continue;
            _achieveDict.Add(data.uid, data);

            if (SteamUserStats.GetAchievement(data.GetRegisterID, out bool achieved) && achieved)
                _unlockedUids.Add(data.uid);
        }
    }

    /// <summary>
    /// Unlocks the row once: sets it in Steam's user stats, stores them, and stamps the total
    /// collection. An unknown uid only logs.
    /// </summary>
    public void Unlock(int uid)
    {
        if (!_achieveDict.TryGetValue(uid, out AchievementData data))
        {
            Debug.Log($"[Achievement] Unknown Achievement UID - {uid}");
            return;
        }

        if (_unlockedUids.Contains(uid))
            return;

        _unlockedUids.Add(uid);
        SteamUserStats.SetAchievement(data.GetRegisterID);
        SteamUserStats.StoreStats();

        Managers.Instance.CurTotalCollection.RecordTotalCollection_Achieve(uid);
        Debug.Log($"[Achievement] Unlock - {data.uName}");
    }

    /// <summary>
    /// Dev only: clears one achievement, named by uid or by its Steam id.
    /// </summary>
    public void ResetAchievementForTest(string achieveID)
    {
        if (string.IsNullOrEmpty(achieveID))
            return;

        AchievementData data = null;
        if (int.TryParse(achieveID, out int uid))
            _achieveDict.TryGetValue(uid, out data);
        if (data == null)
            data = _achieveDict.Values.FirstOrDefault(x => x.GetRegisterID == achieveID || x.uName == achieveID);

        if (data == null)
        {
            Debug.Log($"[Achievement] Reset - Unknown Achievement - {achieveID}");
            return;
        }

        _unlockedUids.Remove(data.uid);
        SteamUserStats.ClearAchievement(data.GetRegisterID);
        SteamUserStats.StoreStats();
    }

    #region Checks
    public void Check_ByClearChapter(ChapProgress chapter)
    {
        UnlockByUName(string.Format(UName_ChapterClearFormat, (int)chapter));
    }

    /// <summary>
    /// The yearly result unlocks the achievement of its rank and of every lower rank.
    /// </summary>
    public void Check_ByClearLastChapter(ThemeRank yearRank)
    {
        if (yearRank == ThemeRank.NONE)
            return;

        for (ThemeRank rank = ThemeRank.RANK_B; rank >= yearRank; rank--)
            UnlockByUName(string.Format(UName_LastChapterFormat, rank));
    }

    /// <summary>
    /// Reputation follows the lower of the two camps' tiers, and a tier unlocks every tier below
    /// it as well.
    /// </summary>
    public void Check_ByUpgradeFameTier()
    {
        FameTier mou, sea;
        if (ViewLoader.Instance.CurrentViewType == ViewType.StageView && InnManagerOnStage.Instance != null
            && InnManagerOnStage.Instance.CampStat_Mou != null && InnManagerOnStage.Instance.CampStat_Sea != null)
        {
            mou = InnManagerOnStage.Instance.CampStat_Mou.CurFameTier;
            sea = InnManagerOnStage.Instance.CampStat_Sea.CurFameTier;
        }
        else if (LobbyManager.Instance.InnStatus != null)
        {
            mou = LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurFameTier;
            sea = LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurFameTier;
        }
        else
        {
            return;
        }

        FameTier minTier = mou < sea ? mou : sea;
        switch (minTier)
        {
            case FameTier.BRONZE:
                Unlock((int)AchievementUid.reputation_bronze);
                break;
            case FameTier.SILVER:
                Unlock((int)AchievementUid.reputation_bronze);
                Unlock((int)AchievementUid.reputation_silver);
                break;
            case FameTier.GOLD:
                Unlock((int)AchievementUid.reputation_bronze);
                Unlock((int)AchievementUid.reputation_silver);
                Unlock((int)AchievementUid.reputation_gold);
                break;
            case FameTier.PLATINUM:
                Unlock((int)AchievementUid.reputation_bronze);
                Unlock((int)AchievementUid.reputation_silver);
                Unlock((int)AchievementUid.reputation_gold);
                Unlock((int)AchievementUid.reputation_platinum);
                break;
        }
    }

    /// <summary>
    /// Every inn tile space bought, leaving out the three spaces that can't be bought.
    /// </summary>
    public void Check_ByExpandTiles()
    {
        var purchaseInfos = RecordDataManager.Instance.RecordData.purchaseInfoOnSpaces;
        if (purchaseInfos == null || purchaseInfos.Count == 0)
            return;

        foreach (var item in purchaseInfos)
        {
            if (item.Key == "tileLocSea13" || item.Key == "tileLocMou13" || item.Key == "tileLocInn01")
                continue;
            if (item.Value.Item2 == 0)
                return;
        }

        Unlock((int)AchievementUid.innLevel);
    }

    /// <summary>
    /// Owning any adventurer's gift memento unlocks the trophy achievement.
    /// </summary>
    public void Check_ByAdvGift(int mementoUid)
    {
        MementoData md = TableDataManager.Instance.FindMementoData(mementoUid);
        if (md != null && md.mementoType == MementoType.ADV)
            Unlock((int)AchievementUid.trophy);
    }

    /// <summary>
    /// Every adventurer in the total collection has reached the last personality step.
    /// </summary>
    public void Check_ByAllCollectAdv()
    {
        var advInfos = Managers.Instance.CurTotalCollection.AdvFavorInfos;
        if (advInfos == null || advInfos.Count == 0)
            return;

        PsUnlockLV maxStep = Enum.GetValues(typeof(PsUnlockLV)).Cast<PsUnlockLV>().Max();
        foreach (var info in advInfos.Values)
        {
            if (info.Item1 < maxStep)
                return;
        }

        UnlockByUName(UName_AllCollectAdv);
    }

    public void Check_ByStuck(sbyte stuckLen)
    {
        if (stuckLen >= StuckLenForAchieve)
            UnlockByUName(UName_Stuck);
    }

    public void Check_ByFirstFreeMode()
    {
        UnlockByUName(UName_FirstFreeMode);
    }

    public void Check_ByClearFreeMode_LastWeek()
    {
        UnlockByUName(UName_FreeModeLastWeek);
    }

    /// <summary>
    /// A free mode rank unlocks its own achievement and those of every lower rank.
    /// </summary>
    public void Check_ByClearFreeMode_LastRank(ThemeRank rank)
    {
        if (rank == ThemeRank.NONE)
            return;

        for (ThemeRank r = ThemeRank.RANK_B; r >= rank; r--)
            UnlockByUName(string.Format(UName_FreeModeRankFormat, r));
    }

    public void Check_ByFirstExchangeToken()
    {
        UnlockByUName(UName_FirstExchangeToken);
    }

    public void Check_ByLearnKnowhow()
    {
        UnlockByUName(UName_LearnKnowhow);
    }

    /// <summary>
    /// Both camps have no vacancy at the same moment.
    /// </summary>
    public void Check_ByBothFullSameTime()
    {
        if (!InnManagerOnStage.Instance.IsNoVacancy_All(CampType.MOUNTAIN)) return;
        if (!InnManagerOnStage.Instance.IsNoVacancy_All(CampType.SEASIDE)) return;

        UnlockByUName(UName_BothFullSameTime);
    }
    #endregion

    private void UnlockByUName(string uName)
    {
        AchievementData data = _achieveDict.Values.FirstOrDefault(x => x.uName == uName);
        if (data == null)
        {
            Debug.Log($"[Achievement] No Achievement Named - {uName}");
            return;
        }
        Unlock(data.uid);
    }
}
