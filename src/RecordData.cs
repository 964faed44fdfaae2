/*
 * Keeps one play-through's progress (gold, tokens, fame and tiers for the two camps, ability sums,
 * inn tile and knowhow purchase steps, skill lists, collection flags and one ThemeProgressInfo per
 * month) together with the rules that create, upgrade and advance it. A new game goes through
 * InitRecordDataForNewGame, which builds the month entries, then the live ThemeInfo, then the
 * skill lists that read CurStageNum from that ThemeInfo. A loaded save goes through
 * MigrationRecordDataForLoadGame, which first recalculates month goals and then runs the version
 * steps oldest first; most of them skip once curVerInfo has reached their tag and stamp that tag
 * when done. During play, stage clears advance the current month entry, the month close awards
 * rank rewards and folds gold into goldSum, and MoveNextTheme starts the next month. Every month
 * lookup uses curThemeNum - 1, so curThemeNum is 1-based throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Json 파일로 저장 및 로드할 게임 플레이 데이터 클래스
/// </summary>
public class RecordData
{
    /// <summary>
    /// Runs the OCT26 group only for saves whose marker is below OCT26. The order matters: the fame
    /// tier step runs first, so the achievement step later reads the recomputed intFameTier values,
    /// and the collection totals are rebuilt from this record only after the gallery flags have
    /// been turned on.
    /// </summary>
    private void Migration_202610_Oct26()
    {
        // The enum is cast to int so that release tags compare by declaration order; once the
        // stamp below is written, later loads skip the whole group.
        if ((int)curVerInfo >= (int)VerInfoMigration.OCT26) return;
        Migration_NewFameTier_2026AUG();
        Migration_UnlockGallery_2026AUG();
        Migration_AddEarnGoldForTribute_2026AUG();
        Migration_AbilSum_2026AUG();
        Migration_Achievement_2026AUG();

        // Passes this whole record, so it must come after every sub-step that changes flags or
        // tiers, or the totals would miss those changes.
        Managers.Instance.CurTotalCollection.MigrationTotalCollectionByRecordData(this);
        curVerInfo = VerInfoMigration.OCT26;
    }

    /// <summary> 2026.08 update </summary>
    private void Migration_202608_Aug26()
    {
    }

    /// <summary>
    /// Unlocks achievements the current record already satisfies: chapter clears below the current
    /// theme, reputation tiers up to the lower of the two camps' tiers, the trophy achievement when
    /// any owned ADV memento exists, and innLevel when every tile except three excluded names has a
    /// nonzero second step.
    /// </summary>
    private void Migration_Achievement_2026AUG()
    {
        // 챕터 클리어 업적 체크
        if (curThemeNum > 1)
        {
            // With curThemeNum 4, chapters 1, 2 and 3 are checked and the current chapter is left
            // out; with curThemeNum 1 the loop body never runs.
            for (int i = 1; i < curThemeNum; i++)
                Managers.Instance.Achievments.Check_ByClearChapter((ChapProgress)i);
        }

        // 평판 티어 업적
        FameTier minTier = (FameTier)Math.Min(intFameTier_MOU, intFameTier_SEA);
        // The lower camp decides, and each case unlocks its own tier and every tier under it. A
        // save with MOU at GOLD and SEA at SILVER unlocks only bronze and silver. WOOD, and any
        // value not listed, unlocks nothing.
        switch (minTier)
        {
            case FameTier.BRONZE:
                Managers.Instance.Achievments.Unlock((int)AchievementUid.reputation_bronze); break;
            case FameTier.SILVER:
                Managers.Instance.Achievments.Unlock((int)AchievementUid.reputation_bronze);
                Managers.Instance.Achievments.Unlock((int)AchievementUid.reputation_silver);
                break;
            case FameTier.GOLD:
                Managers.Instance.Achievments.Unlock((int)AchievementUid.reputation_bronze);
                Managers.Instance.Achievments.Unlock((int)AchievementUid.reputation_silver);
                Managers.Instance.Achievments.Unlock((int)AchievementUid.reputation_gold);
                break;
            case FameTier.PLATINUM:
                Managers.Instance.Achievments.Unlock((int)AchievementUid.reputation_bronze);
                Managers.Instance.Achievments.Unlock((int)AchievementUid.reputation_silver);
                Managers.Instance.Achievments.Unlock((int)AchievementUid.reputation_gold);
                Managers.Instance.Achievments.Unlock((int)AchievementUid.reputation_platinum);
                break;
        }

        // 화젯거리 보유 시 업적 해금
        if (colMementoFlags != null)
        {
            // Stops at the first flag that is true and whose table row has type ADV. False flags
            // and keys with no table row are passed over, so the achievement is unlocked at most
            // once per run.
            foreach (var item in colMementoFlags)
            {
                if (item.Value == true)
                {
                    MementoData md = TableDataManager.Instance.FindMementoData(item.Key);
                    if (md != null && md.mementoType == MementoType.ADV)
                    {
                        Managers.Instance.Achievments.Unlock((int)AchievementUid.trophy);
                        break;
                    }
                }
            }
        }

        // 제외 타일을 뺀 모든 여관 타일을 구매했으면 업적 해금
        bool isEnoughInnTiles = true;
        // Any tile outside the three excluded names whose Item2 is 0 clears the flag and ends the
        // loop. An empty map leaves the flag true, so innLevel is unlocked.
        foreach (var item in purchaseInfoOnSpaces)
        {
            if (item.Key == "tileLocSea13"
                || item.Key == "tileLocMou13"
                || item.Key == "tileLocInn01")
                continue;

            if (item.Value.Item2 == 0)
            {
                isEnoughInnTiles = false;
                break;
            }
        }
        if (isEnoughInnTiles) Managers.Instance.Achievments.Unlock((int)AchievementUid.innLevel);
    }

    private void Migration_AbilSum_2026AUG()
    {
        // Each sum drops to three quarters through integer division and is then raised to at least
        // 10000. For example, 20000 becomes 15000, while 12000 becomes 9000 and is lifted to
        // 10000. Multiplying before dividing keeps the remainder from being lost early.
        abilityOperSum = (abilityOperSum * 3) / 4;
        abilityOperSum = Math.Max(abilityOperSum, 10000);
        abilityServSum = (abilityServSum * 3) / 4;
        abilityServSum = Math.Max(abilityServSum, 10000);
        abilityFoodSum = (abilityFoodSum * 3) / 4;
        abilityFoodSum = Math.Max(abilityFoodSum, 10000);
    }

    /// <summary>
    /// 250929 추가 및 수정
    /// </summary>
    private void Migration_NewFameTier_2026AUG()
    {
        // The knowhow map may be absent in older saves; it is built from the table with every
        // entry set to 1 before the tier work starts.
        if (purchaseInfoForKnowhowBonus == null)
            InitKnowhowBonusInfosForNewGame();

        // Query: 기존 평판 수치 값으로 토큰, 평판치, 평판 티어 재조정
        int tmpToken, tmpRemain;
        // Each camp's fame becomes one token per full 70 points, added to that camp's token count,
        // and the remainder becomes its fameSum. For example, fame_MOU 215 gives 3 tokens and
        // fameSum_MOU 5. The fame fields themselves are left unchanged.
        tmpToken = Math.DivRem(fame_MOU, 70, out tmpRemain);

        int tmpTokenSEA, tmpRemainSEA;
        tmpTokenSEA = Math.DivRem(fame_SEA, 70, out tmpRemainSEA);

        token_MOU += tmpToken;
        token_SEA += tmpTokenSEA;
        fameSum_MOU = tmpRemain;
        fameSum_SEA = tmpRemainSEA;

        // 숙소타일 (산) 업그레이드 완료방 갯수에 따른 명성 티어
        if (curThemeNum == 1) return;
        // Walks from PLATINUM downward and keeps the first tier the mountain tiles meet, skipping
        // tiers above the current theme's limit. WOOD always passes the check, so the camp falls
        // back to WOOD when no higher tier qualifies. In theme 1 the early return above leaves
        // both tiers as they were.
        for (FameTier tempTier = FameTier.PLATINUM; tempTier >= FameTier.WOOD; tempTier--)
        {
            if (tempTier > CommonMethods.GetTierLimitAtThisTheme) continue;
            if (CheckOwnedInnTiles_ForMigration(tempTier, CampType.MOUNTAIN))
            {
                this.intFameTier_MOU = (sbyte)tempTier;
                break;
            }
        }
        // Same walk for the seaside camp; the two camps are judged independently, so they can end
        // on different tiers.
        for (FameTier tempTier = FameTier.PLATINUM; tempTier >= FameTier.WOOD; tempTier--)
        {
            if (tempTier > CommonMethods.GetTierLimitAtThisTheme) continue;
            if (CheckOwnedInnTiles_ForMigration(tempTier, CampType.SEASIDE))
            {
                this.intFameTier_SEA = (sbyte)tempTier;
                break;
            }
        }
    }

    /// <summary>
    /// Turns on two gallery entries, and counts them in the collection totals, only when their
    /// linked inn events are already recorded as occurred; saves without those events are left
    /// unchanged.
    /// </summary>
    private void Migration_UnlockGallery_2026AUG()
    {
        // [도시 신분의 장점]이 기억 앨범에 추가됨
        if (RecordDataManager.Instance.IsOccuredEvent(EventInn.w09_stage_05.ToString()))
        {
            RecordDataManager.Instance.TurnOnColGalleryFlag((int)GallerySet.Selline_1to10_10);
            Managers.Instance.CurTotalCollection.RecordTotalCollection_Gallery((int)GallerySet.Selline_1to10_10);
        }

        // [주방의 비상 대원칙]이 기억 앨범에 추가됨
        if (RecordDataManager.Instance.IsOccuredEvent(EventInn.w36_stage_03.ToString()))
        {
            RecordDataManager.Instance.TurnOnColGalleryFlag((int)GallerySet.Yuda_1to30_30);
            Managers.Instance.CurTotalCollection.RecordTotalCollection_Gallery((int)GallerySet.Yuda_1to30_30);
        }
    }

    // 과거 지급 골드를 계산하여 기록
    private void Migration_AddEarnGoldForTribute_2026AUG()
    {
        // Fame:Oper:Serv:Food = 70:300:300:300
        int[,] stmFor32w = new int[,]
        {
            { 1600, 2900, 2900, 3200, 3200, 3800, 5000, 4500, 5000, 6000, 5000, 4000 },
            { 1400, 2600, 3400, 4000, 4000, 5000, 6500, 6000, 7000, 8000, 6000, 5000 },
            { 2500, 3300, 4500, 5500, 5000, 6000, 6000, 7000, 6000, 9000, 6000, 4000 },
        };

        // Rows are difficulty enum values 0 to 2 and columns are themes 1 to 12, so curThemeNum -
        // 1 picks the column. For example, row 0, theme 3 gives 2900.
        int thisWeekSum = stmFor32w[(int)curDifficulty, curThemeNum - 1];
        // Scales the amount by the fraction of the month already played, multiplying first so
        // integer division does not drop it to zero. For example, 2900 at WeeklyNum 2 with 4 weeks
        // per month gives 2900 * 2 / 4 = 1450.
        thisWeekSum = thisWeekSum * curThemeInfo.WeeklyNum / DIConstants.WeekCountPerMonth;
        // The same amount goes into spendable gold, the running goldSum and the current month's
        // earnGolds, so the three totals stay in step.
        gold       += thisWeekSum;
        goldSum    += thisWeekSum;
        themeProgressInfos[curThemeNum - 1].earnGolds += thisWeekSum;
    }

    /// <summary>
    /// Decides whether one camp's tiles meet a fame tier by reading only the first (on) step of
    /// named tiles. TryGetValue leaves tileInfo at (0, 0) for a missing key, so an absent tile
    /// counts as step 0 and fails any requirement. Every test is strict, so "&lt;= 3 fails" means
    /// the step must be at least 4.
    /// </summary>
    private bool CheckOwnedInnTiles_ForMigration(FameTier targetFTier, CampType camp)
    {
        // Counts optional tiles for the SILVER and BRONZE rules, where either of two tiles is
        // enough. It starts at 0 on each call, and only one tier case runs per call.
        int onTilesInModerateLevel = 0;
        (sbyte on, sbyte fix) tileInfo;
        switch (targetFTier)
        {
            // Mountain needs Mou12 and Mou11 above 0, Mou10 and Mou08 above 3, and Mou01, Mou05
            // and Mou06 above 6. The seaside branch has the same shape, except that tileLocSea05
            // only needs more than 3.
            case FameTier.PLATINUM: // 기업
                if (camp == CampType.MOUNTAIN)
                {
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou12", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou11", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou10", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou08", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou01", out tileInfo);
                    if (tileInfo.on <= 6) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou05", out tileInfo);
                    if (tileInfo.on <= 6) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou06", out tileInfo);
                    if (tileInfo.on <= 6) { return false; }
                }
                else
                {
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea12", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea11", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea10", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea08", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea01", out tileInfo);
                    if (tileInfo.on <= 6) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea05", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea06", out tileInfo);
                    if (tileInfo.on <= 6) { return false; }
                }
                return true;
            // Needs tile 11 above 0 and four more tiles above 3: mountain checks 10, 01, 02 and
            // 03, while seaside checks 10, 02, 03 and 04.
            case FameTier.GOLD: // 성공한
                if (camp == CampType.MOUNTAIN)
                {
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou11", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou10", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou01", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou02", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou03", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                }
                else
                {
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea11", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea10", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea02", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea03", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea04", out tileInfo);
                    if (tileInfo.on <= 3) { return false; }
                }
                return true;
            // Needs tile 11 above 0 and at least one of tiles 10 and 08 above 0. Mountain then
            // needs 04, 05 and 06 above 0; seaside checks only 04 and 05.
            case FameTier.SILVER: // 전설의
                if (camp == CampType.MOUNTAIN)
                {
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou11", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou10", out tileInfo);
                    if (tileInfo.on > 0) onTilesInModerateLevel++;
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou08", out tileInfo);
                    if (tileInfo.on > 0) onTilesInModerateLevel++;
                    if (onTilesInModerateLevel < 1) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou04", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou05", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou06", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                }
                else
                {
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea11", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea10", out tileInfo);
                    if (tileInfo.on > 0) onTilesInModerateLevel++;
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea08", out tileInfo);
                    if (tileInfo.on > 0) onTilesInModerateLevel++;
                    if (onTilesInModerateLevel < 1) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea04", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea05", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                }
                return true;
            // Needs at least one of tiles 07 and 09 above 0, plus tiles 02 and 03 above 0, in
            // either camp.
            case FameTier.BRONZE: // 근성의
                if (camp == CampType.MOUNTAIN)
                {
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou07", out tileInfo);
                    if (tileInfo.on > 0) onTilesInModerateLevel++;
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou09", out tileInfo);
                    if (tileInfo.on > 0) onTilesInModerateLevel++;
                    if (onTilesInModerateLevel < 1) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou02", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocMou03", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                }
                else
                {
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea07", out tileInfo);
                    if (tileInfo.on > 0) onTilesInModerateLevel++;
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea09", out tileInfo);
                    if (tileInfo.on > 0) onTilesInModerateLevel++;
                    if (onTilesInModerateLevel < 1) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea02", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                    purchaseInfoOnSpaces.TryGetValue("tileLocSea03", out tileInfo);
                    if (tileInfo.on <= 0) { return false; }
                }
                return true;
            // WOOD has no requirement, which guarantees the tier walk in
            // Migration_NewFameTier_2026AUG a floor; any value outside the five tiers returns
            // false.
            case FameTier.WOOD: // 기본의
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// 2024/09 update
    /// </summary>
    private void Migration_202410_Oct24()
    {
        // Unlike the later steps, this one stamps NOTYET itself, so it is reached on every load of
        // a save still at that value. MigrationInnTileStateInfo_Oct24 returns early once the old
        // array has been emptied.
        if ((int)curVerInfo > (int)VerInfoMigration.NOTYET) return;
        MigrationInnTileStateInfo_Oct24();

        curVerInfo = VerInfoMigration.NOTYET;
    }
    private void MigrationInnTileStateInfo_Oct24()
    {
        Debug.Log("Tile정보 마이그레이션: 241030 - TileSpaceLvState 제거");
        // An old-format array of two or fewer entries counts as already converted; new games
        // create it with length 0, and a conversion ends by emptying it.
        if (tileLvStatesOfSpace.Length <= 2) return;
        {
            // The map is rebuilt from scratch, discarding any earlier entries. Array index i maps
            // to the tile table row TileSpacesUID_First + i, whose uName becomes the key.
            this.purchaseInfoOnSpaces = new();
            for (int i = 0; i < this.tileLvStatesOfSpace.Length; i++)
            {
                string tileUName = TableDataManager.Instance.FindTileSpaceData(DIConstants.TileSpacesUID_First + i).uName;
                sbyte ownedStep;
                sbyte boughtStep;
                // Maps the old states to (owned, bought): LV1_OPEN gives (0, 0), LV1_GET gives (0,
                // 1), meaning bought but not yet owned, and LV1_FIX gives (1, 1). A GET tile later
                // becomes (1, 1) when UpdatePurchaseInnTileInfosWhenClearStage raises owned to
                // bought.
                switch (this.tileLvStatesOfSpace[i])
                {
                    case TileSpaceLvState.LV1_OPEN:
                        ownedStep = 0;
                        boughtStep = 0;
                        break;
                    case TileSpaceLvState.LV1_GET:
                        ownedStep = 0;
                        boughtStep = 1;
                        break;
                    case TileSpaceLvState.LV1_FIX:
                        ownedStep = 1;
                        boughtStep = 1;
                        break;
                    case TileSpaceLvState.NOT_OPEN: // unused
                    case TileSpaceLvState.HIDE_CLOSE: // unused
                    default:
                        ownedStep = 0;
                        boughtStep = 0;
                        break;
                }

                // Dictionary.Add throws if two indices resolve to the same uName, so the table's
                // names must be unique across the array range.
                this.purchaseInfoOnSpaces.Add(tileUName, (ownedStep, boughtStep));
            }
            // Emptying the array is what makes later calls return at the length check above.
            this.tileLvStatesOfSpace = new TileSpaceLvState[0];
        }
    }

    /// <summary>
    /// 2024.12 update
    /// </summary>
    private void Migration_202412_Dec24()
    {
        // Runs the theme-info step once, then stamps DEC24 so its token credit is never added
        // twice.
        if ((int)curVerInfo >= (int)VerInfoMigration.DEC24) return;
        MigrationThemeInfos_Dec24();    curVerInfo = VerInfoMigration.DEC24;
    }
    /// <summary>
    /// 미개방 주제에 대해 티어 S 보상 토큰 값과 토큰 총계 적용
    /// </summary>
    private void MigrationThemeInfos_Dec24()
    {
        // The sum is a short built from past months only and added to token_ALL once, after the
        // loop.
        short rewardTokenSum = 0;
        for (int i = 0; i < this.themeProgressInfos.Length; i++)
        {
            // Months before the current one (index < curThemeNum - 1) are set to RANK_S and
            // credited their table reward token. With curThemeNum 3, indices 0 and 1 count as
            // played. The current and later months only get any missing arrays and quest maps
            // created.
            if (i < this.curThemeNum - 1) // 플레이 한 주제에 대해 (현재 플레이 중인 테마의 전전부터)
            {
                this.themeProgressInfos[i].themeRank = ThemeRank.RANK_S;

                if (this.themeProgressInfos[i].earnTokensAtStage == null)
                    this.themeProgressInfos[i].earnTokensAtStage = new short[3];

                // Query: 보상 골드 값으로 보상 토큰 값 추출 후 기록
                ThemeInfoData themeData = CommonMethods.GetThemeInfoData(i + 1);
                // The table reward is narrowed to short to fit the field; the same value is added
                // to rewardTokenSum below.
                this.themeProgressInfos[i].rewardTokenByEarnGold = (short)themeData.rewardToken;

                // Query: 기력 총량 값 갱신
                rewardTokenSum += this.themeProgressInfos[i].rewardTokenByEarnGold;

                if (this.themeProgressInfos[i].remainTokens == null) this.themeProgressInfos[i].remainTokens = new short[3];

                if (this.themeProgressInfos[i].quests == null)  this.themeProgressInfos[i].quests = new();
            }
            else // 미플레이 주제에 대해 (현재 테마의 전부터)
            {
                if (this.themeProgressInfos[i].earnTokensAtStage == null)
                    this.themeProgressInfos[i].earnTokensAtStage = new short[3];

                if (this.themeProgressInfos[i].remainTokens == null) this.themeProgressInfos[i].remainTokens = new short[3];

                if (this.themeProgressInfos[i].quests == null)  this.themeProgressInfos[i].quests = new();
            }
        }
        // This is the only place the migration changes the token balance, which is why the DEC24
        // guard must hold.
        this.token_ALL += rewardTokenSum;
    }

    /// <summary>
    /// 2025.01 update
    /// </summary>
    private void Migration_202501_Jan25()
    {
        // Turns on the gallery flags of every in-use gallery entry whose linked event names
        // include one present in innEventFlags.
        if ((int)curVerInfo >= (int)VerInfoMigration.JAN25) return;

        List<CollectionGalleryData> goodDatas = TableDataManager.Instance.ColGalleryDatas.FindAll(x => !x.isNotUse);

        // ColGalleryDatas가 비어있을 때는 암것도 안함
        if (goodDatas.Count == 0) return;

        foreach (CollectionGalleryData item in goodDatas)
        {
            if (string.IsNullOrEmpty(item.refEventUName)) continue;

            // isOr 분리조건
            string[] eventUNames = item.refEventUName.Split(DIConstants.SeperatorForOr);
            // refEventUName is split on the OR separator, and any one matching name is enough; an
            // entry matched by several names is simply turned on again.
            for (int eIndex = 0; eIndex < eventUNames.Length; eIndex++)
            {
                // Only key presence is checked, so an event stored with a false value still counts
                // as having occurred.
                if (this.innEventFlags.ContainsKey(eventUNames[eIndex]))
                {
                    RecordDataManager.Instance.TurnOnColGalleryFlag(item.uid);
                }
            }
        }

        curVerInfo = VerInfoMigration.JAN25;
    }

    /// <summary>
    /// 2025.04 update
    ///   targetTheme의 몬스리 골드 도전 챌린지 데이터 추가
    /// </summary>
    private void Migration_202504_Apr25()
    {
        // Builds the monthly gold challenge data of the current ThemeInfo, then stamps APR25 so it
        // is built only once.
        if ((int)curVerInfo >= (int)VerInfoMigration.APR25) return;

        curThemeInfo.InitMonthlyGoalsForMigrationApr25();
        curVerInfo = VerInfoMigration.APR25;
    }

    private void Migration_202506_Jun25A()
    {
        if ((int)curVerInfo >= (int)VerInfoMigration.JUN25_A) return;

        curVerInfo = VerInfoMigration.JUN25_A;
    }
    private void Migration_202506_Jun25B()
    {
        if ((int)curVerInfo >= (int)VerInfoMigration.JUN25_B) return;

        curVerInfo = VerInfoMigration.JUN25_B;
    }
    /// <summary>
    /// Corrects favor scores first and grants missing trophies second, both before the JUN25_C
    /// stamp.
    /// </summary>
    private void Migration_202506_Jun25C()
    {
        if ((int)curVerInfo >= (int)VerInfoMigration.JUN25_C) return;

        MigrationFavorScores_Jun25();

        MigrationAddTrophies_Jun25();

        curVerInfo = VerInfoMigration.JUN25_C;
    }
    private void Migration_202506_Jun25D()
    {
        if ((int)curVerInfo >= (int)VerInfoMigration.JUN25_D) return;

        // Extends the favor-calculation records with new characters; JAN26_A and MAR26_A repeat
        // the same call under their own tags.
        RecordDataManager.Instance.InitNewCharRecordData();

        curVerInfo = VerInfoMigration.JUN25_D;
    }
    /// <summary>
    /// Recomputes each camp's fame value and tier from fameSum. It walks the five limits,
    /// subtracting each passed limit while the index is below moduleIndex, and stops either at the
    /// first limit the remaining value is under or at moduleIndex, where the value is capped at 110
    /// percent of that limit.
    /// </summary>
    private void Migration_202510_Oct25()
    {
        if ((int)curVerInfo >= (int)VerInfoMigration.OCT25_A) return;
        RecordDataManager.Instance.InitNewCharRecordData();

        int[] values = new int[2] { this.fameSum_MOU, this.fameSum_SEA };
        int[] remains = new int[2];
        int[] tiers = new int[2];
        // Rounded caps at the stopping tier are 220, 880, 1650, 2200 and 2750.
        int[] limits = new int[5] { 200, 800, 1500, 2000, 2500 };

        // Query: 기존 평판 수치 값으로 평판 티어 재조정
        int moduleIndex = 0;
        bool tierComplete = false;
        // Current Theme -> Moudule Index
        if (curThemeNum <= 1) moduleIndex = 0;
        else if (curThemeNum <= 3) moduleIndex = 1;
        else if (curThemeNum <= 6) moduleIndex = 2;
        else if (curThemeNum <= 10) moduleIndex = 3;
        else moduleIndex = 4;

        // With moduleIndex 0 and fameSum 300, tier 0 is reached at once, and 300 is not under 200,
        // so the result is tier 0 with min(300, 220) = 220; a fameSum of 150 gives tier 0 and 150.
        for (int i = 0; i < 2; i++)
        {
            int fameValue = values[i];

            // With moduleIndex 1 and fameValue 1200, 200 is subtracted at tier 0, then 1000 is not
            // below 800 at tier 1, so the result is tier 1 and min(1000, 880) = 880.
            for (int j = 0; j < limits.Length; j++)
            {
                // Tier 1, 2, 3의 경계에서 초과분만큼 잘라내고 남은 모듈러 재계산 (beg, mid)
                if (fameValue < limits[j])
                {
                    remains[i] = fameValue;
                    tiers[i] = j;
                    tierComplete = true;
                    break;
                }
                // Tier 4, 5의 경계를 넘어갔다면 거기서 끊음 (end)
                else if (j >= moduleIndex)
                {
                    // Mathf.RoundToInt turns the float product into a whole cap, so 1500 * 1.1f
                    // becomes 1650.
                    remains[i] = Math.Min(fameValue, Mathf.RoundToInt(limits[j] * 1.1f));
                    tiers[i] = j;
                    tierComplete = true;
                    break;
                }
                else // fameValue >= limits[j] - Tier 4, 5에 도달하지 않았다면 초과분을 누적
                {
                    fameValue -= limits[j];
                }
            }

            if (!tierComplete)
            {
                int lastIndex = limits.Length - 1;
                remains[i] = Math.Min(fameValue, limits[lastIndex]);
                tiers[i] = lastIndex;
            }
        }
        // The results go to fame_* and the tier fields, while fameSum_* is left as it was.
        fame_MOU = remains[0];        fame_SEA = remains[1];
        intFameTier_MOU = (sbyte)tiers[0];      intFameTier_SEA = (sbyte)tiers[1];

        curVerInfo = VerInfoMigration.OCT25_A;
    }

    /// <summary>
    /// Overrides tier and fame for themes 1 to 6 with values scaled by the current week; later
    /// themes keep what the OCT25_A step produced.
    /// </summary>
    private void Migration_202510_Oct25B()
    {
        if ((int)curVerInfo >= (int)VerInfoMigration.OCT25_B) return;
        var limits = new int[] { 200, 800, 1500, 2000, 2500 };
        var curWeek = curThemeInfo.WeeklyNum;

        switch (curThemeNum)
        {
            case 1: // EASY -  4 / NORMAL: 4 / HARD 4
                intFameTier_MOU = 0; intFameTier_SEA = 0;
                // For example, in theme 2 at week 3 the fame value is 800 * 3 / 9 = 266 after
                // integer division.
                fame_MOU = limits[0] * curWeek / (4 + 1); fame_SEA = limits[0] * curWeek / (4 + 1);
                break;
            case 2: // EASY -  8 / NORMAL: 8 / HARD: 9
                intFameTier_MOU = 1; intFameTier_SEA =  1;
                fame_MOU = limits[1] * curWeek / (8 + 1); fame_SEA = limits[1] * curWeek / (8 + 1);
                break;
            case 3: // EASY - 12 / NORMAL: 11 / HARD 13
                intFameTier_MOU = 1; intFameTier_SEA =  1;
                // Themes 3, 5 and 6 shift the week by 4 or 8 and divide by 13. For example, theme
                // 3 at week 2 gives 800 * 6 / 13 = 369.
                fame_MOU = limits[1] * (curWeek + 4) / 13;    fame_SEA = limits[1] * (curWeek + 4) / 13;
                break;
            case 4: // EASY - 12 / NORMAL: 12 / HARD: 12
                intFameTier_MOU = 2; intFameTier_SEA =  2;
                fame_MOU = limits[2] * curWeek / (12 + 1); fame_SEA = limits[2] * curWeek / (12 + 1);
                break;
            case 5: // EASY - 16 / NORMAL: 16 / HARD: 15
                intFameTier_MOU = 2; intFameTier_SEA =  2;
                fame_MOU = limits[2] * (curWeek + 4) / 13;    fame_SEA = limits[2] * (curWeek + 4) / 13;
                break;
            case 6: // EASY - 20 / NORMAL: 20 / HARD: 18
                intFameTier_MOU = 2; intFameTier_SEA =  2;
                fame_MOU = limits[2] * (curWeek + 8) / 13;    fame_SEA = limits[2] * (curWeek + 8) / 13;
                break;
            default:
                break;
        }
        curVerInfo = VerInfoMigration.OCT25_B;
    }

    /// <summary>
    /// Raises any ability sum that is below a floor derived from CurStageNum in themes 2 to 6. With
    /// CurStageNum 10 under case 3, round(15) gives (15 - 1) * 100 = 1400, so a food sum of 900
    /// becomes 1401.
    /// </summary>
    private void Migration_202510_Oct25C()
    {
        if ((int)curVerInfo >= (int)VerInfoMigration.OCT25_C) return;
        // Stays -1 for theme 1 and for themes above 6, which skips the adjustment entirely.
        int estLvBySysNum = -1;
        switch (curThemeNum)
        {
            case 2:
                estLvBySysNum = CurStageNum + 1;
                break;
            case 3:
            case 4:
                estLvBySysNum = Mathf.RoundToInt(CurStageNum * 1.5f);
                break;
            case 5:
            case 6:
                estLvBySysNum = CurStageNum * 2;
                break;
        }

        if (estLvBySysNum != -1)
        {
            UnityEngine.Debug.Log($"*** [Abil] Before - OPER[{abilityOperSum:D5}] SERV[{abilityServSum:D5}] FOOD[{abilityFoodSum:D5}]");
            // The estimate minus one, times 100, is the floor, and a sum below it is set to floor
            // + 1 so that it ends strictly above the floor.
            estLvBySysNum = (estLvBySysNum - 1) * 100;
            if (abilityFoodSum < estLvBySysNum) abilityFoodSum = estLvBySysNum + 1;
            if (abilityOperSum < estLvBySysNum) abilityOperSum = estLvBySysNum + 1;
            if (abilityServSum < estLvBySysNum) abilityServSum = estLvBySysNum + 1;
            UnityEngine.Debug.Log($"*** [Abil] After - OPER[{abilityOperSum:D5}] SERV[{abilityServSum:D5}] FOOD[{abilityFoodSum:D5}]");
        }

        curVerInfo = VerInfoMigration.OCT25_C;
    }

    /// <summary>
    /// Acts only when either rumor count is above 3. Each such count is reduced modulo 3, so 4
    /// becomes 1 and 6 becomes 0, while a count of exactly 3 is left alone. If the two then sum to
    /// 3, the larger one loses one; otherwise the seaside count does. For example, M 5 and S 1
    /// become 2 and 1, and then 1 and 1.
    /// </summary>
    private void Migration_202510_Nov25()
    {
        if ((int)curVerInfo >= (int)VerInfoMigration.NOV25_A) return;

        // 62일차 카운트 3이상이면 1로 맞추기
        // (61일차와 62일차 동시 진척할 시 1 이상 증가하여 조건 달성)
        if (countEventValues.regCount_Rumor_M > 3
            || countEventValues.regCount_Rumor_S > 3)
        {
            // 두개 중 하나만 3이상이면 해당 값으로 처리
            if (countEventValues.regCount_Rumor_M > 3)
                countEventValues.regCount_Rumor_M %= 3;
            if (countEventValues.regCount_Rumor_S > 3)
                countEventValues.regCount_Rumor_S %= 3;

            // 두개 다 3이상이면 서로 반반 나눠 씀, 홀수라면 산>바닷가 순서
            if (countEventValues.regCount_Rumor_M + countEventValues.regCount_Rumor_S == 3)
            {
                if (countEventValues.regCount_Rumor_M > countEventValues.regCount_Rumor_S)
                    countEventValues.regCount_Rumor_M -= 1;
                else
                    countEventValues.regCount_Rumor_S -= 1;
            }
        }

        curVerInfo = VerInfoMigration.NOV25_A;
    }

    private void Migration_202601_Jan26()
    {
        if ((int)curVerInfo >= (int)VerInfoMigration.JAN26_A) return;

        RecordDataManager.Instance.InitNewCharRecordData();

        curVerInfo = VerInfoMigration.JAN26_A;
    }

    private void Migration_202603_Mar26()
    {
        if ((int)curVerInfo >= (int)VerInfoMigration.MAR26_A) return;

        RecordDataManager.Instance.InitNewCharRecordData();

        curVerInfo = VerInfoMigration.MAR26_A;
    }

    /// <summary>
    /// 2025.06 업데이트 - 호감도 이벤트 평점을 리워크하며 잘못 오른만큼 보정
    /// </summary>
    private void MigrationFavorScores_Jun25()
    {
        // Considers only UNIQUE-grade characters whose cleared step is 1, 2 or 3. A score above
        // the row-0 story threshold for that step (column 1 for step 1, column 2 for steps 2 and
        // 3) is handed to the character's own correction together with 42.
        foreach (var ch in characters)
        {
            CharacterData data = TableDataManager.Instance.FindCharacterData(ch.UID);
            if (data.grade != CharacterGrade.UNIQUE) continue;

            switch (ch.ClearedUnitHpnStep)
            {
                case 0 : continue;
                case 1 :
                    // 플레이어가 실제로 맺은 호감도보다 더 많이 오른경우
                    if (ch.FavorScore > DIConstants.UnlockInfos_FavorScore_Story[0,1])
                    {
                        ch.MigrationFavorScores_Jun25(DIConstants.UnlockInfos_FavorScore_Story[0,1], 42);
                    }
                    break;
                case 2:
                case 3:
                    // 플레이어가 실제로 맺은 호감도보다 더 많이 오른경우
                    if (ch.FavorScore > DIConstants.UnlockInfos_FavorScore_Story[0,2])
                    {
                        ch.MigrationFavorScores_Jun25(DIConstants.UnlockInfos_FavorScore_Story[0,2], 42);
                    }
                    break;
                default : continue;
            }
        }
    }

    /// <summary>
    /// 2025.06 업데이트 : ~24주차 트로피가 없는 케이스만큼 강제 고급 장부 지급
    /// </summary>
    private void MigrationAddTrophies_Jun25()
    {
        // For every month with a rank, picks the S or A trophy, or the B trophy for any other
        // non-NONE rank, and turns that memento flag on; a false return is only logged.
        for (int i = 0; i < this.themeProgressInfos.Length; i++)
        {
            var rank = this.themeProgressInfos[i].themeRank;
            if (rank == ThemeRank.NONE) continue;

            ThemeInfoData themeData = CommonMethods.GetThemeInfoData(i+1);
            int trophyUID = (rank == ThemeRank.RANK_S) ? themeData.trophyS :
                            ((rank == ThemeRank.RANK_A) ? themeData.trophyA : themeData.trophyB);

            // 이미 가진 트로피가 있어도 무시되므로 일단 다 추가 처리
            if (!RecordDataManager.Instance.TurnOnColMementoFlag(trophyUID))
            {
                Debug.Log($"Failed to add trophy - Trophy {trophyUID} / Rank {rank} / Index {i}");
            }
            else
            {
                Debug.Log($"Add Trophy - uid {trophyUID} / rank {rank} / chap {(i+1):D2}");
            }
        }
    }

    /// <summary>
    /// Compared as an int by the migration steps, so the enum's values must stay in release order
    /// for the guards to skip the right steps.
    /// </summary>
    public VerInfoMigration curVerInfo;
    /// <summary>
    /// A 1-based month number; every themeProgressInfos lookup uses curThemeNum - 1, and
    /// curThemeNum - 2 is used when the previous month is needed.
    /// </summary>
    public int curThemeNum;
    /// <summary>
    /// Live state of the current month. CurStageNum and several migrations read its WeeklyNum, so
    /// it must be built before them.
    /// </summary>
    public ThemeInfo curThemeInfo;
    public ThemeProgressInfo[] themeProgressInfos;
    public DifficultyType curDifficulty;
    public CountEventValues countEventValues;
    public bool isNewGame;
    public bool isSaveClearData;
    public bool isStoryClearData;

    /// <summary>
    /// Json 파일로 저장 및 로드할 캐릭터 프로필 기록 데이터
    /// </summary>
    public List<CharacterRecordData> characters = new List<CharacterRecordData>();

    /// <summary> 테스트로 몇 주차 재시작할건지 </summary>
    public int testWeekNum;

    /// <summary> 도깨비 불 수 (돈, 재료, 재료 획득 방식) </summary>
    public int wispNum;

    /// <summary> 골드 정보 ( 금고에 저장됨/ 금고에 저장된 돈 - 사라네 저금) </summary>
    public int goldSum;
    /// <summary>
    /// The current month's spendable gold; it is added to goldSum at month close and reset to 0 by
    /// MoveNextTheme.
    /// </summary>
    public int gold;
    /// <summary>
    /// Accumulates each closed month's saraGold, which is the part of earnGolds above the month's
    /// upper goal.
    /// </summary>
    public int goldForSara;
    /// <summary>
    /// Ability sums are clamped by several migrations: three quarters with a floor of 10000, or a
    /// stage-based minimum.
    /// </summary>
    public int abilityOperSum;
    public int abilityServSum;
    public int abilityFoodSum;

    // 평판 & 의혹 & 긴급 구매 재료
    public int token_MOU;
    public int token_SEA;
    /// <summary>
    /// The shared token pool; rank rewards and the DEC24 migration add to it, separately from the
    /// per-camp counts.
    /// </summary>
    public int token_ALL;
    public int fame_MOU;
    /// <summary>
    /// Stores FameTier values as sbyte; the tier code casts between the two, and the values range
    /// from WOOD upward.
    /// </summary>
    public sbyte intFameTier_MOU;
    public int fame_SEA;
    public sbyte intFameTier_SEA;
    public int doubt_MOU;
    public int doubt_SEA;
    public int curAeFacilType;
    public int curAeStock;
    public int reservedHpnUID;

    /// <summary>
    /// Rebuilt by InitSkillListsOnStoryMode; a level-1 skill can appear in both the equipped and
    /// locked lists when the stage equals its unlock week.
    /// </summary>
    public System.Collections.Generic.List<string> lockedMoveSkillUNames = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> lockedBattleSkillUNames = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> equippedMoveSkillUNames = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<string> equippedBattleSkillUNames = new System.Collections.Generic.List<string>();

    /// <summary> 250206: todayLeftCount 오타 수정 </summary>
    public byte exchangeTokenCountOnWeek;

    #region ADDED 250929
    // 평판, 의혹, 평판 티어
    public int fameSum_MOU;
    /// <summary>
    /// The remainder of fame after token conversion, and the input to the OCT25_A tier
    /// recalculation.
    /// </summary>
    public int fameSum_SEA;
    /// <summary>
    /// Set only by SetCurMaxDoubtValue_OnlyClearStage, so it is 0 until the first stage clear and
    /// is read by GetCurDoubtState.
    /// </summary>
    private int _doubtMAX_MOU;
    private int _doubtMAX_SEA;
    /// <summary>
    /// The older per-index tile format; after conversion and in new games it is an empty array.
    /// </summary>
    public TileSpaceLvState[] tileLvStatesOfSpace;
    /// <summary>
    /// Maps a tile's uName to (owned step, bought step). UpdatePurchaseInnTileInfosWhenClearStage
    /// raises owned to bought, so bought runs ahead until the next clear.
    /// </summary>
    public Dictionary<string, (sbyte on, sbyte fix)> purchaseInfoOnSpaces;
    /// <summary>
    /// Maps a knowhow uid to a purchase status that starts at 1; a stage clear moves status 2 to 3.
    /// </summary>
    public Dictionary<int, byte> purchaseInfoForKnowhowBonus;
    
    /// <summary>
    /// Key presence means the event occurred; the JAN25 gallery step checks keys only.
    /// </summary>
    public Dictionary<string, bool> innEventFlags;
    public Dictionary<int, bool> colGalleryFlags;
    public Dictionary<int, bool> colMementoFlags;
    public bool isNewWeekInitForLobby;
    #endregion
    #region 메서드

    /// <summary>
    /// 새 게임 초기 저장 데이터 만들기
    /// Version 24.06 이후에는 new로 만들고를 직접 호출하지 않는다.
    /// </summary>
    public RecordData()
    {
        // Only defaults are set here; months, the current ThemeInfo, tiles and skills stay null
        // until InitRecordDataForNewGame runs.
        this.isNewGame = true;  // 새로운 게임 판별용
        this.curDifficulty = DifficultyType.EASY;

        this.wispNum = DIConstants.InitialWispNum;

        this.gold = DIConstants.InitialGold;
        this.goldSum = 0;
        this.goldForSara = 0;

        this.token_MOU = 0;
        this.token_SEA = 0;
        this.token_ALL = 0;

        this.abilityOperSum = DIConstants.InitialAbilityExps[(int)AbilityType.OPERATION];
        this.abilityServSum = DIConstants.InitialAbilityExps[(int)AbilityType.SERVICE];
        this.abilityFoodSum = DIConstants.InitialAbilityExps[(int)AbilityType.FOOD];

        this.fameSum_MOU = DIConstants.InitialFame_M;
        this.fame_MOU = DIConstants.InitialFame_M;
        this.intFameTier_MOU = 0;
        this.doubt_MOU = DIConstants.InitialDoubt_M;

        this.fameSum_SEA = DIConstants.InitialFame_S;
        this.fame_SEA = DIConstants.InitialFame_S;
        this.intFameTier_SEA = 0;
        this.doubt_SEA = DIConstants.InitialDoubt_S;

        this.countEventValues = new CountEventValues();
    }
    /// <summary>
    /// Rebuilds the monthly goals of the loaded ThemeInfo, so curThemeInfo must already be set.
    /// </summary>
    public void ReInitOnLoad()
    {
        this.curThemeInfo.InitMonthlyGoalsForLoad();
    }
    /// <summary>
    /// 게임 데이터를 전부 리셋해준다.
    /// 이벤트를 싹 다 리셋해준다.
    /// </summary>
    public void ClearRecordData()
    {
        // Clears characters, then tiles, then inn events, then collection flags; the collection
        // maps are created if they were null.
        ClearCharacterRecordData();
        ClearFacilityTilesRecordData();
        ClearInnEventFlags();
        ClearCollectionFlags();
    }

    /// <summary>
    /// 게임 데이터를 초기 상태로 만듦.
    /// </summary>
    public void InitRecordDataForNewGame(int testStageNum, DifficultyType difficulty)
    {
        // A new game takes the current version tag, so every guarded migration step is skipped on
        // later loads.
        this.curVerInfo = DIConstants.CurVerInfoM;

        this.testWeekNum = testStageNum;

        this.curDifficulty = difficulty;

        // Month entries must exist before MakeCurThemeInfo reads the current one; a testStageNum
        // other than 1 also applies the test-week values.
        InitThemeProgessInfosOnlyNewGame(difficulty, testStageNum);
        MakeCurThemeInfo(testStageNum != 1);

        // Runs after the ThemeInfo is built because the skill rules read CurStageNum from it.
        InitSkillListsOnStoryMode();

        this.tileLvStatesOfSpace = new TileSpaceLvState[0];
        InitInnTileStateInfosForNewGame(testStageNum);
        InitKnowhowBonusInfosForNewGame();

    }
    void InitInnTileStateInfosForNewGame(int testStageNum)
    {
        this.purchaseInfoOnSpaces = new();
        foreach (var tileSpaceData in TableDataManager.Instance.AllTileSpaceDatas)
        {
            // A row without four open-stage columns is only logged, and the tile is still added.
            if (tileSpaceData.GetOpenStageNums.Length != 4) Debug.Log("Error - tileLocTable Col count is not 4");

            // Mountain and seaside tiles at positions 0 and 12 start as owned and bought (1, 1);
            // every other tile starts at (0, 0). Add throws on a duplicate uName.
            if ((tileSpaceData.campType == CampType.MOUNTAIN || tileSpaceData.campType == CampType.SEASIDE))
            {
                if ((tileSpaceData.tilePos == 0 || tileSpaceData.tilePos == 12))
                    this.purchaseInfoOnSpaces.Add(tileSpaceData.uName, (1, 1)); // 287: 260217 V1V2 솔라네 타일 리워드 획득 처리 변경
                else
                    this.purchaseInfoOnSpaces.Add(tileSpaceData.uName, (0, 0));
            }
            else
            {
                this.purchaseInfoOnSpaces.Add(tileSpaceData.uName, (0, 0));
            }
        }
    }
    /// <summary>
    /// Gives every knowhow uid in the table status 1, replacing any existing map.
    /// </summary>
    void InitKnowhowBonusInfosForNewGame()
    {
        this.purchaseInfoForKnowhowBonus = new();
        foreach (var knowhowData in TableDataManager.Instance.AllKnowhowBonusDatas)
        {
            this.purchaseInfoForKnowhowBonus.Add(knowhowData.uid, 1);
        }
    }
    /// <summary>
    /// UpdateThemeInfosForLoadGame runs first because it reads the old curVerInfo before any step
    /// raises it. The steps then run oldest to newest, so a save of any age goes only through the
    /// steps it has not passed.
    /// </summary>
    public void MigrationRecordDataForLoadGame()
    {
        // New Init - character, event, skill, facilities (InitRecordDataForNewGame)
        Debug.LogWarning("Must Init New Data (character, event, skill, facilities (InitRecordDataForNewGame) etc)");

        // New Value - 난이도별 몬스리 골드 반영
        UpdateThemeInfosForLoadGame();

        Migration_202410_Oct24();      // FacilityTile 정보 마이그레이션

        // New Value - ThemeInfos 정보 추가
        Migration_202412_Dec24();

        // New Value - CollectionGalleryData.refEventUName을 isOr로 표시 (OR조건 구현)
        Migration_202501_Jan25();

        // 몬스리 골드 도전 챌린지 데이터 추가
        Migration_202504_Apr25();

        Migration_202506_Jun25A();
        Migration_202506_Jun25B();
        Migration_202506_Jun25C();  // 호감도 보정 & 누락된 트로피 보정
        Migration_202506_Jun25D();  // 호감도 계산 데이터에 새 캐릭터 추가

        // These three must stay in this order: A sets tiers from fameSum, B overwrites fame for
        // themes 1 to 6, and C raises ability sums.
        Migration_202510_Oct25();  // 평판 티어 재조정
        Migration_202510_Oct25B();  // 평판 값 보정
        Migration_202510_Oct25C();  // 기력 보정

        Migration_202510_Nov25();   // 소문 이벤트 등록 카운트 보정

        Migration_202601_Jan26();
        Migration_202603_Mar26();
        Migration_202608_Aug26();
        Migration_202610_Oct26();
    }
    /// <summary>
    /// testStageNum is a 1-based week count across all months. With 4 weeks per month, stage 6
    /// splits into 1 with remainder 2, which gives theme 2 week 2; stage 8 splits into 2 with
    /// remainder 0, which gives theme 2 week 4.
    /// </summary>
    private void InitThemeProgessInfosOnlyNewGame(DifficultyType initDifficulty, int testStageNum)
    {
        themeProgressInfos = new ThemeProgressInfo[DIConstants.MaxMonthCount];

        // 테스트 모드를 사용하면 전전 주제까지 완료로 처리하고 현재 주제명을 넣어줌
        curThemeNum = Math.DivRem(testStageNum, DIConstants.WeekCountPerMonth, out int remainedStageNum);
        // A remainder of 0 means the last week of the previous quotient, so the theme number stays
        // as it is and the week becomes a full month.
        curThemeNum = (remainedStageNum == 0) ? curThemeNum : curThemeNum + 1;
        remainedStageNum = (remainedStageNum == 0) ? DIConstants.WeekCountPerMonth : remainedStageNum;

        for (int i = 0; i < DIConstants.MaxMonthCount; i++)
        {
            int curMonthNum = i + 1;
            ThemeInfoData tInfoData = CommonMethods.GetThemeInfoData(curMonthNum);

            themeProgressInfos[i] = new ThemeProgressInfo()
            {
                monthNum = curMonthNum,
                themeUName = tInfoData.uName,
                weekProgress = WeekProgress.NOT_BEGIN,
                diffcultiesEachWeek = new DifficultyType[] { initDifficulty, initDifficulty, initDifficulty, initDifficulty }, // 기본 난이도로 초기화
                monthlyIncomeGoals = tInfoData.MontlyIncomeGoals(initDifficulty),
                themeRank = ThemeRank.NONE,
                earnGolds = 0,
                saraGold = 0,
                earnTokensAtStage = new short[3] { 0, 0, 0 },       // 스테이지 획득 기력
                remainTokens = new short[3] { 0, 0, 0 },            // 남은 기력(기력 소비 선택에 따른 소모, 사라네 보너스 등 미반영)
                quests = new(),     // 주제에서 발생한 퀘스트 checkUName / 보상 수령 여부
                monthlyGoals = new()    // 달에서 발생한 체크 사항 checkUid / 보상 수령 여부
            };

            if (curMonthNum < curThemeNum)  // 플레이 한 스테이지는 (현재 플레이 중인 달의 전전부터)
            {
                themeProgressInfos[i].weekProgress = WeekProgress.DONE;
                // Months before the current one are marked DONE and credited the lower income goal
                // as their earned gold.
                themeProgressInfos[i].earnGolds = themeProgressInfos[i].monthlyIncomeGoals.Item1;
            }
            else if (curMonthNum == curThemeNum)
            {
                // Later months keep NOT_BEGIN from the initializer.
                themeProgressInfos[i].weekProgress = CommonMethods.ConvertWeekNumToProgress(remainedStageNum);
            }
        }
    }
    /// <summary>
    /// json 저장 데이터에 있던 기록들을 당일 데이터에 적용시킴
    /// </summary>
    private void UpdateThemeInfosForLoadGame()
    {
        // Query: 난이도마다 목표량이 다르기 때문에 옛날 버전이면서, 스토리 플레이 저장 데이터는 재화 정산 기록을 한번 더 조정해야 함
        int gapMoveBeforeVerUp = 0;
        // For pre-DEC24 saves, each finished month adds half of (lower goal + upper goal) to a gap
        // that is later subtracted from goldSum. For example, goals 4000 and 6000 add 5000.
        for (int i = 0; i < this.themeProgressInfos.Length; i++)
        {
            ThemeInfoData tInfoData = CommonMethods.GetThemeInfoData(this.themeProgressInfos[i].monthNum);

            // Beta버전에서 기록된 flow로 SEA / YOT의 몬스리 골드 차이 때문에 지난 달까지 SEA, MOU 타입 버전별로 계산법을 적용
            if (curVerInfo < VerInfoMigration.DEC24 && i < curThemeNum - 1)    // 230824 이후 데이터에도 적용되서 잘못 올라간 골드량에 대한 보정 로직 추가
                gapMoveBeforeVerUp += (int)((this.themeProgressInfos[i].monthlyIncomeGoals.Item1 + this.themeProgressInfos[i].monthlyIncomeGoals.Item2) * 0.5f);

            // 진행 주차의 난이도 기준으로 몬스리 골드 목표 재계산
            int tWeekNum = CommonMethods.ConvertWeekProgressToNum(this.themeProgressInfos[i].weekProgress);
            // NOT_BEGIN converts to week 0, which is treated as week 1 so that the difficulty
            // index stays at 0.
            tWeekNum = (tWeekNum == 0) ? 1 : tWeekNum;
            // Goals are recalculated from the difficulty chosen for the month's current week, so
            // difficulty changes made mid-month are respected.
            DifficultyType tDiffType = this.themeProgressInfos[i].diffcultiesEachWeek[tWeekNum - 1];
            var (tMinRw, tMaxRw) = tInfoData.MontlyIncomeGoals(tDiffType);

            this.themeProgressInfos[i].monthlyIncomeGoals = (tMinRw, tMaxRw);
            

            // Query: Version 0까지만 주가 되는 값으로 연동 필요 규칙 유지
            if (curVerInfo <= VerInfoMigration.DEC24)
            {
                // Query: 테마 개수 > 당일이 해금된 테마 : 다음 이미 선예약된 테마(64000원)가 들어갈 수 있도록 선예약 해인 61~64은 되돌림
                if (this.themeProgressInfos[i].monthNum < this.curThemeNum) // 테마 Progress진행에 따른 테마 10까지 값 연동
                {
                    // For saves at or below DEC24, past months are forced to DONE and the current
                    // month takes the live ThemeInfo's week progress.
                    if (this.themeProgressInfos[i].weekProgress != WeekProgress.DONE) 
                        this.themeProgressInfos[i].weekProgress = WeekProgress.DONE;
                }
                else if (this.themeProgressInfos[i].monthNum == this.curThemeNum)
                {
                    this.themeProgressInfos[i].weekProgress = this.curThemeInfo.CurWeekProgress;
                }
            }
        }

        // Query: 사라네 저금 최신 버전 보정 수식 반영
        if (curVerInfo < VerInfoMigration.DEC24 && curThemeNum > 1 && this.goldSum > gapMoveBeforeVerUp)
        {
            // 퀘스트로 증가된 사라 금화만큼만 보정해서 Sara-GoldForSara에 적용
            this.goldForSara = this.goldSum - gapMoveBeforeVerUp;
            // Sara's gold is what goldSum holds above the gap, stored on the previous month (index
            // curThemeNum - 2, which is valid because curThemeNum > 1 was checked). For example,
            // goldSum 5000 and gap 4200 give 800.
            this.themeProgressInfos[curThemeNum - 2].saraGold = this.goldForSara;
            // Query: 사라의 저금을 작년 값으로 되돌렸으니 작년 돈 골드도 정보가 적용되는 부분도 원복해주기
            this.themeProgressInfos[curThemeNum - 2].earnGolds = this.goldSum;
        }

        // Finally syncs the live ThemeInfo with the current month entry.
        this.curThemeInfo.UpdateCurThemeInfoForLoadGame(this.themeProgressInfos[curThemeNum - 1]);
    }
    void MakeCurThemeInfo(bool useTestNum)
    {
        int themeListIndex = curThemeNum - 1;

        if (useTestNum == false)
        {
            // Outside test mode, a month that has not started is moved to WEEK1 before the
            // ThemeInfo is built from it.
            if (themeProgressInfos[themeListIndex].weekProgress == WeekProgress.NOT_BEGIN)
                themeProgressInfos[themeListIndex].weekProgress = WeekProgress.WEEK1;
        }

        this.curThemeInfo = new ThemeInfo().Init(this.themeProgressInfos[themeListIndex]);

        // The test values are filled in after the ThemeInfo exists, because each of them reads its
        // ThemeNum or WeeklyNum.
        if (useTestNum == true)
        {
            TempInitCurGoldForTestWeek();
            TempInitTokensForTestWeek();
            TempInitAbilExpForTestWeek();
            TempInitRelatedFameInfosForTestWeek();  // 230801 temp
            EtcTempInits();
        }
    }

    void TempInitCurGoldForTestWeek()
    {
        var (minImcome, maxIncome) = CommonMethods.GetThemeInfoData(this.curThemeInfo.ThemeNum).MontlyIncomeGoals(this.curDifficulty);
        // Adds a quarter of the average goal for each completed week. For example, goals 4000 and
        // 6000 at week 3 give 10000 * 2 * 0.5 * 0.25 = 2500.
        this.gold += (int)((minImcome + maxIncome) * (curThemeInfo.WeeklyNum - 1) * 0.5f * 0.25f);
    }
    void TempInitTokensForTestWeek()
    {
        // 1) EASY  4 / NORMAL  4 / HARD  4 (MONTH 1)
        // 2) EASY  8 / NORMAL  8 / HARD  9 (MONTH 2)
        // 3) EASY 12 / NORMAL 11 / HARD 13 (MONTH 3)
        // 4) EASY 12 / NORMAL 12 / HARD 12 (MONTH 4)
        // 5) EASY 16 / NORMAL 16 / HARD 15 (MONTH 5)
        // 6) EASY 20 / NORMAL 20 / HARD 18 (MONTH 6)
        int weekSum = (curThemeInfo.ThemeNum - 1) * DIConstants.WeekCountPerMonth + curThemeInfo.WeeklyNum - 1;
        int[,] tokenStmForTestWeek = new int[,]
        {
            // Mou Sea All
            { 0, 0, 0 }, { 2, 2, 0 }, { 5, 5, 0 }, { 8, 8, 0 },                     // MONTH 1
            {10,10, 2 }, {13,13, 2 }, {15,15, 2 }, {17,16, 2 },                     // MONTH 2
            {30,30, 8 }, {34,34,10 }, {38,38,12 }, {42,42,14 },                     // MONTH 3
            {42,42,14 }, {45,45,15 }, {48,48,16 }, {51,51,17 },                     // MONTH 4
            {54,54,20 }, {57,57,21 }, {60,60,22 }, {63,63,23 },                     // MONTH 5
            {66,66,26 }, {69,69,27 }, {72,72,28 }, {75,75,29 },                     // MONTH 6
            {66,66,26 }, {69,69,27 }, {72,72,28 }, {75,75,29 },                     // MONTH 7
            {66,66,26 }, {69,69,27 }, {72,72,28 }, {75,75,29 },                     // MONTH 8
            {66,66,26 }, {69,69,27 }, {72,72,28 }, {75,75,29 },                     // MONTH 9
            {66,66,26 }, {69,69,27 }, {72,72,28 }, {75,75,29 },                     // MONTH 10
            {66,66,26 }, {69,69,27 }, {72,72,28 }, {75,75,29 },                     // MONTH 11
            {150,150,100 }, {150,150,100 }, {150,150,100 }, {150,150,100 },         // MONTH 12
        };
        weekSum = (weekSum > tokenStmForTestWeek.GetLength(0)) ? tokenStmForTestWeek.GetLength(0) : weekSum;
        // The row is a 0-based week index across months. For example, theme 2 week 3 with 4 weeks
        // per month gives row 6, which sets MOU 15, SEA 15 and ALL 2.
        this.token_MOU = tokenStmForTestWeek[weekSum, 0];
        this.token_SEA = tokenStmForTestWeek[weekSum, 1];
        this.token_ALL = tokenStmForTestWeek[weekSum, 2];
    }
    void TempInitAbilExpForTestWeek()
    {
        // Uses the same 0-based week row as the token table; the columns are operation, service
        // and food.
        int weekSum = (curThemeInfo.ThemeNum - 1) * DIConstants.WeekCountPerMonth + curThemeInfo.WeeklyNum - 1;
        int[,] abilExpsForTestWeek = new int[,]
        {            // oper serv food
            { 0,  0,  0 }, { 100,100,100 }, { 200,300, 200 }, { 400, 500, 400 }, // 1) 1 20 A 1, 2 20 A 2, 3 20 A 3, 4 20 A 4
            { 500,700,600 }, { 700, 900, 800}, { 900,1300,1000}, {1200,1600,1200},  // 2) 5 40 A 1, 6 40 A 2, 7 40 A 3, 8 40 A 4
            {1700,2400,1800}, {1900, 2800,2000}, {2300, 3300,2300}, {2600, 3600,2600 }, // 3) 9 60 A 1, 10 60 A 2, 11 60 A 3, 12 60 A 4
            {2800, 4000,2800 },  {3200, 4400,3100}, {3500, 4800,3300}, { 3800, 5200, 3700 }, // 4) 13 80 A 1, 14 80 A 2, 15 80 A 3, 16 80 A 4
            { 4000,4000,4000 },  {4200,4200,4200}, {4400,4400,4400}, {4600,4600,4600},     // 5)
            { 4800,4800,4800 },  {5000,5000,5000}, {5200,5200,5200}, {5400,5400,5400},     // 6)
            { 4800,4800,4800 },  {5000,5000,5000}, {5200,5200,5200}, {5400,5400,5400},     // 7)
            { 4800,4800,4800 },  {5000,5000,5000}, {5200,5200,5200}, {5400,5400,5400},     // 8)
            { 4800,4800,4800 },  {5000,5000,5000}, {5200,5200,5200}, {5400,5400,5400},     // 9)
            { 4800,4800,4800 },  {5000,5000,5000}, {5200,5200,5200}, {5400,5400,5400},     // 10)
            { 4800,4800,4800 },  {5000,5000,5000}, {5200,5200,5200}, {5400,5400,5400},     // 11)
            { 4800,4800,4800 },  {5000,5000,5000}, {5200,5200,5200}, {5400,5400,5400},     // 12)
        };
        weekSum = (weekSum > abilExpsForTestWeek.GetLength(0)) ? abilExpsForTestWeek.GetLength(0) : weekSum;
        this.abilityOperSum = abilExpsForTestWeek[weekSum, 0];
        this.abilityServSum = abilExpsForTestWeek[weekSum, 1];
        this.abilityFoodSum = abilExpsForTestWeek[weekSum, 2];
    }
    void TempInitRelatedFameInfosForTestWeek()
    {
        // Fame grows by 20 per completed week only in theme 1, so week 3 gives 40; later themes
        // start at 0.
        this.fame_MOU = (curThemeNum == 1) ? ((curThemeInfo.WeeklyNum - 1) * 20) : 0;
        this.fame_SEA = (curThemeNum == 1) ? ((curThemeInfo.WeeklyNum - 1) * 20) : 0;

        // Uses the same theme bands as moduleIndex in the OCT25_A step: theme 1 gives tier 0, 2 to
        // 3 give 1, 4 to 6 give 2, 7 to 10 give 3, and later themes give 4.
        if      (curThemeNum <= 1)      {this.intFameTier_MOU = 0; this.intFameTier_SEA = 0;}
        else if (curThemeNum <= 3)      {this.intFameTier_MOU = 1; this.intFameTier_SEA = 1;}
        else if (curThemeNum <= 6)      {this.intFameTier_MOU = 2; this.intFameTier_SEA = 2;}
        else if (curThemeNum <= 10)     {this.intFameTier_MOU = 3; this.intFameTier_SEA = 3;}
        else                            {this.intFameTier_MOU = 4; this.intFameTier_SEA = 4;}
    }

    /// <summary>
    /// temp not merge - 행사 시작 전
    /// </summary>
    void EtcTempInits()
    {
        Debug.Log("%%%%% 테스트 후 숨기기");
        // The event counters and stock are set only from theme 12 on.
        if (curThemeNum < 12) return;
        this.countEventValues.regCount_BlackMarket_M = 2;
        this.countEventValues.regCount_BlackMarket_S = 2;
        this.countEventValues.regCount_Rumor_M = 1;
        this.countEventValues.regCount_Rumor_S = 1;
        this.countEventValues.regCount_Local_Use = 0;
        this.curAeStock = 10;
    }
    public void RegisterCharacterSkillForNewWeek()
    {
    }
    /// <summary> new week에서는 10_16 행사 진행 안함 - 사라의 지지품 소비</summary>
    public void SetAniseContraband(FacilityType curCbFacilType, bool isForNewWeek)
    {
        // On a new week the stock is halved before the facility type is recorded.
        if (isForNewWeek) DevideStockIntoHalves();
        this.curAeFacilType = (int)curCbFacilType;
    } void DevideStockIntoHalves()
    {
        // Truncation rounds down, so a stock of 7 becomes 3.
        curAeStock = (int)MathF.Truncate(curAeStock * 0.5f);
    }

    void ClearCharacterRecordData()
    {
        // Walks from the end so that RemoveAt never shifts an entry that has not been visited yet.
        int i = this.characters.Count;
        while (i > 0)
        {
            // index 0을 참조하지만 1씩 반복문을 돌며 차감되므로 0부터 돌 수 있게 세팅함
            CharacterRecordData character = this.characters[--i];

            // Null entries are skipped and left in the list.
            if (character is not null)
            {
                this.characters[i] = null;
                this.characters.RemoveAt(i);
            }
        }
    }
    void ClearFacilityTilesRecordData() { } // 250206 unused (방어코드용)
    void ClearInnEventFlags() { this.innEventFlags.Clear(); }
    void ClearCollectionFlags()
    {
        if (this.colGalleryFlags == null)   this.colGalleryFlags = new();
        this.colGalleryFlags.Clear();
        if (this.colMementoFlags == null)   this.colMementoFlags = new();
        this.colMementoFlags.Clear();
    }
    /// <summary>
    /// 캐릭터에 할당된 등급 스킬에서 (20 on 20 무기만 고려, 우편물 보상 or 퀘스트 보상으로 부여할 수 있도록 도록 생각)
    /// </summary>
    public void InitSkillListsBeforeStartStage()
    {
        this.InitSkillListsOnStoryMode();
    }
    private void InitSkillListsOnStoryMode()
    {
        InitMoveSkillListsOnStoryMode();
        InitBattleSkillListsOnStoryMode();

        // The equipped and locked move lists are printed only when CopyModeAvaliable is set.
        if (DIConstants.CopyModeAvaliable)
        {
            string str = "### equippedSkillUNames - ";
            foreach (var itemStr in equippedMoveSkillUNames) str += $"[{itemStr}]";
            Debug.Log(str);
            str = "### lockedSkillUNames - ";
            foreach (var itemStr in lockedMoveSkillUNames) str += $"[{itemStr}]";
            Debug.Log(str);
        }
    }

    private void InitMoveSkillListsOnStoryMode()
    {
        // (Init) Key 부재 시 key를 생성하여 Value에 적용함
        equippedMoveSkillUNames = new System.Collections.Generic.List<string>();
        // Both lists are replaced rather than cleared, and level-1 skills fill them before any
        // upgrade looks for a lower skill.
        lockedMoveSkillUNames = new System.Collections.Generic.List<string>();

        List<MoveSkillData> playableMvSkillDatas = TableDataManager.Instance.AllPlayableMoveSkillDatas;
        for (int i = 0; i < playableMvSkillDatas.Count; i++)
        {
            // Group-0 skills count only when their generator is Leader; contract skills are
            // handled separately after the loop, for theme 12.
            if (playableMvSkillDatas[i].groupID == 0 && playableMvSkillDatas[i].generatorType != SkillGeneratorType.Leader) continue;
            if (playableMvSkillDatas[i].groupID == (int)MvSkillGroup.R_GRP_CONTRACT) continue;

            // Upgrades apply only when an owned tile carries the skill's bonus, and only to a
            // lower level already equipped. This relies on lower levels appearing earlier in the
            // table than higher ones.
            if (playableMvSkillDatas[i].level > 1)  // only 하위 스킬때문에 2레벨 이상 스킬이면
            {
                // 해당 타일을 가졌는지 (소유 타일에 포함되고 구매 스텝이 0 초과)
                if (InnTileManager.Instance.HasTileSpaceIncludedBonusSkill(playableMvSkillDatas[i].uid))
                {
                    // leader 스킬 해금 레벨만큼 칭호 스킬 획득하기
                    if (playableMvSkillDatas[i].groupID == (int)MvSkillGroup.E_GRP_WORK_PARTNER)
                    {
                        // Work-partner upgrades replace every lower equipped skill from group 0 or
                        // the work-partner group with its name plus "_lv" and the new level. For
                        // example, a lower skill upgraded to level 3 becomes uName_lv3.
                        var lowers = playableMvSkillDatas.FindAll(x => (x.groupID == 0 || x.groupID == (int)MvSkillGroup.E_GRP_WORK_PARTNER) && equippedMoveSkillUNames.Contains(x.uName));
                        if (lowers.Count == 0)
                        {
                            Debug.Log("Error - must set lower level skill before");
                        }
                        else
                        {
                            foreach (var lower in lowers)
                            {
                                if (lower.level < playableMvSkillDatas[i].level)
                                {
                                    equippedMoveSkillUNames.Remove(lower.uName);
                                    equippedMoveSkillUNames.Add($"{lower.uName}_lv{playableMvSkillDatas[i].level}");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Other groups replace the first equipped skill of the same group with the
                        // higher skill's own name.
                        var lower = playableMvSkillDatas.Find(x => x.groupID == playableMvSkillDatas[i].groupID && equippedMoveSkillUNames.Contains(x.uName));
                        if (lower == null)
                        {
                            Debug.Log("Error - must set lower level skill before");
                        }
                        else
                        {
                            if (lower.level < playableMvSkillDatas[i].level)
                            {
                                equippedMoveSkillUNames.Remove(lower.uName);
                                equippedMoveSkillUNames.Add(playableMvSkillDatas[i].uName);
                            }
                        }
                    }
                }
            }
            else // 해당 스킬 레벨이 1레벨일 경우
            {
                // 스테이지가 해금시점을 넘어갔으면 add locked, 아직 미해금 시점이면 add equipped
                if (this.CurStageNum >= playableMvSkillDatas[i].unlockWeek)
                    equippedMoveSkillUNames.Add(playableMvSkillDatas[i].uName);
                // Level-1 skills go to equipped from their unlock week on and to locked up to that
                // week. With unlockWeek 5, stage 4 is locked only, stage 5 is in both lists, and
                // stage 6 is equipped only.
                if (this.CurStageNum <= playableMvSkillDatas[i].unlockWeek)
                    lockedMoveSkillUNames.Add(playableMvSkillDatas[i].uName);
            }
        }

        // 계약서 스킬 조정: 3-6 Event 제공으로 본 획득 가능및 자동 장착
        if (curThemeNum == 12)
        {
            // 장착품 or 미해금품 전체 2/3/4레벨 계약서 그룹화
            List<MoveSkillData> skillGroupingByContract = playableMvSkillDatas.FindAll(x => x.groupID == (int)MvSkillGroup.R_GRP_CONTRACT && x.unlockWeek <= CurStageNum);
            // With no contract skill unlocked by this stage, the method returns and the lists stay
            // as built above.
            if(skillGroupingByContract.Count == 0)
            {
                Debug.Log("Failed to find leaflet skills for this week.");
                return;
            }
            // Picks the highest-level contract skill already unlocked.
            string maxLvSkill = skillGroupingByContract.OrderByDescending(x => x.level).First().uName;  // 스킬 2/3/4레벨 uname
            // 장착품 중 호감집중 스킬 찾기
            string dupleSkill1 = equippedMoveSkillUNames.Find(x =>  playableMvSkillDatas.Exists( k => (k.uName == x && k.groupID == (int)MvSkillGroup.A_GRP_PRAGMATISM)));
            // 그 자리를 계약서 스킬로 교체
            int theSkillIndex = equippedMoveSkillUNames.IndexOf(dupleSkill1);
            equippedMoveSkillUNames[theSkillIndex] = maxLvSkill;
            // 현재 공략전 진입 직후인지 판정 후 미해금 리스트 조정
            if(curThemeInfo.CurWeekProgress < WeekProgress.WEEK2)
            {
                this.lockedMoveSkillUNames.Add(maxLvSkill);
            }
        }
    }

    /// <summary>
    /// 스토리 배틀 스킬 조건 - 스테이지별 해금 시점
    /// 특징: 6월 및 추가 해금 추가 가능 - 해금 스테이지 = 플라워 스킬 번호
    /// </summary>
    private void InitBattleSkillListsOnStoryMode()
    {
        // (Init) Key 부재 시 key를 생성하여 Value에 적용함
        equippedBattleSkillUNames = new System.Collections.Generic.List<string>();
        lockedBattleSkillUNames = new System.Collections.Generic.List<string>();

        List<BattleSkillData> playableBtSkillDatas = TableDataManager.Instance.AllPlayableBattleSkillDatas;

        for (int i = 0; i < playableBtSkillDatas.Count; i++)
        {
            // Battle skills in group 0 are always skipped, unlike the move-skill rule.
            if (playableBtSkillDatas[i].groupID == 0) continue;

            if (playableBtSkillDatas[i].level > 1)  // 2레벨 이상 스킬, only 하위 스킬때문에
            {
                // 해당 타일을 가졌는지 (소유 타일에 포함되고 구매 스텝이 0 초과)
                if (InnTileManager.Instance.HasTileSpaceIncludedBonusSkill(playableBtSkillDatas[i].uid))
                {
                    // Finds the first equipped skill of the same group; an upgrade replaces it
                    // only if its level is lower.
                    var lower = playableBtSkillDatas.Find(x => x.groupID == playableBtSkillDatas[i].groupID && equippedBattleSkillUNames.Contains(x.uName));
                    if (lower == null)
                    {
                        Debug.Log("Error - must set lower level skill before");
                    }
                    else
                    {
                        if (lower.level < playableBtSkillDatas[i].level)
                        {
                            equippedBattleSkillUNames.Remove(lower.uName);
                            equippedBattleSkillUNames.Add(playableBtSkillDatas[i].uName);
                        }
                        else if (lower.level == playableBtSkillDatas[i].level
                            && lower.groupID == (int)BtSkillGroup.S_GRP_INN_GUARD)
                        {
                            // An inn-guard skill matched at the same level is replaced by the
                            // fixed lv3 name instead.
                            equippedBattleSkillUNames.Remove(lower.uName);
                            equippedBattleSkillUNames.Add("bSkill_Inn_Guard_lv3");
                        }
                    }
                }
            }
            else   // 해당 스킬 레벨이 1레벨일 경우
            {
                // 스테이지가 해금시점을 넘어갔으면 add locked, 아직 미해금 시점이면 add equipped
                if (this.CurStageNum >= playableBtSkillDatas[i].unlockWeek) equippedBattleSkillUNames.Add(playableBtSkillDatas[i].uName); // unlockWeek
                if (this.CurStageNum <= playableBtSkillDatas[i].unlockWeek) lockedBattleSkillUNames.Add(playableBtSkillDatas[i].uName);
            }
        }

        // 개수 최신화를 고려
        if (CurStageNum >= 46)
        {
            // From stage 46 on, everything equipped is moved into the locked list and the equipped
            // list is emptied.
            lockedBattleSkillUNames.Clear();
            foreach (var nameEquipped in equippedBattleSkillUNames)
            {
                lockedBattleSkillUNames.Add(nameEquipped);
            }
            equippedBattleSkillUNames.Clear();
        }
    } // END => private void InitBattleSkillListsOnStoryMode()
    
    /// <summary> 주간 관리 화면에서 난이도 변경에 사용하며 요소 간 연쇄 효과 고려 </summary>
    public DifficultyType SetCurDifficultyInLobby(DifficultyType toBe)
    {
        // Does nothing when the difficulty is unchanged; otherwise the ThemeInfo recomputes its
        // values first, and its per-week difficulties and goals are then copied into the current
        // month entry.
        if (this.curDifficulty != toBe)
        {
            this.curThemeInfo.ChangeThemeInfoByChangedDifficulty(toBe);

            var tProInfo = this.themeProgressInfos[curThemeNum - 1];
            for (int i = 0; i < tProInfo.diffcultiesEachWeek.Length; i++)
                tProInfo.diffcultiesEachWeek[i] = this.curThemeInfo.CurDifficultyAtEachWeek[i];
            tProInfo.monthlyIncomeGoals.Item1 = this.curThemeInfo.MonthlyIncomeGoals.Item1;
            tProInfo.monthlyIncomeGoals.Item2 = this.curThemeInfo.MonthlyIncomeGoals.Item2;

            curDifficulty = toBe;
        }
        Debug.Log(curThemeInfo.MonthlyIncomeGoals);
        return this.curDifficulty;
    }
    /// <summary> 스테이지 클리어 시 ThemeInfo를 다음 상태로 만드는 메소드 </summary>
    public void UpdateRelatedThemeInfoWhenClearStage()
    {
        // Theme 정보 갱신
        this.curThemeInfo.UpdateInfoWhenClearStage();

        // Moves to the next week by enum increment, so WeekProgress values must be consecutive and
        // end at DONE.
        this.themeProgressInfos[this.curThemeNum - 1].weekProgress++;
        // earnGolds is overwritten rather than added to, so it follows the latest gold value.
        this.themeProgressInfos[this.curThemeNum - 1].earnGolds = RecordDataManager.Instance.RecordData.gold;

        // QUERY: 주제에서 발생한 퀘스트 checkUName / 보상 수령 여부
        foreach (var item in this.curThemeInfo.OccuredQuestInfos)
        {
            // Existing quest keys keep their stored values, and only new ones are added.
            if (this.themeProgressInfos[this.curThemeNum - 1].quests.ContainsKey(item.Key) == false)
                this.themeProgressInfos[this.curThemeNum - 1].quests.Add(item.Key, item.Value);
        }
        if (this.themeProgressInfos[this.curThemeNum - 1].monthlyGoals == null)
            this.themeProgressInfos[this.curThemeNum - 1].monthlyGoals = new();
        // QUERY: 달에서 발생한 체크 사항 checkUid / 달성 여부
        foreach (MonthlyGoal item in this.curThemeInfo.CurMonGoals)
        {
            // New monthly goals start as false; their results are written at month close.
            if (this.themeProgressInfos[this.curThemeNum - 1].monthlyGoals.ContainsKey(item.UID) == false)
                this.themeProgressInfos[this.curThemeNum - 1].monthlyGoals.Add(item.UID, false);
        }
        // Adds this stage's three earned token counts to the month's totals.
        for (int i = 0; i < 3; i++) this.themeProgressInfos[this.curThemeNum - 1].earnTokensAtStage[i] += InnManagerOnStage.Instance.CurEarnedTokens[i];


        // 이하 완료 측면의 달 마무리 로직
        if (this.themeProgressInfos[this.curThemeNum - 1].weekProgress == WeekProgress.DONE)
        {
            // 손님 및 해금 측면의 RM 제출
            UpdateRelatedThemeInfoWhenClearTheme();
        }
    }
    /// <summary> 스테이지 클리어-하위의 이달 관련 마무리 메소드 </summary>
    private void UpdateRelatedThemeInfoWhenClearTheme()
    {
        // This repeats the DONE check the caller already made, so a direct call cannot close an
        // unfinished month.
        if (this.themeProgressInfos[this.curThemeNum - 1].weekProgress != WeekProgress.DONE) return;
        // Rewards are paid before goldSum and the rank are recorded, and an invalid rank skips
        // only the reward part.
        AwardRewardsByRank(this.curThemeInfo.ThemeRank);

        // 월마감 정산 결과 1,2 변수
        this.goldSum += this.gold;
        themeProgressInfos[curThemeNum - 1].themeRank = this.curThemeInfo.ThemeRank;
        // Only income above the upper goal goes to Sara. For example, earnGolds 7000 with an upper
        // goal of 6000 gives 1000; otherwise saraGold keeps its earlier value.
        if (themeProgressInfos[curThemeNum - 1].earnGolds > this.curThemeInfo.MonthlyIncomeGoals.Item2)
        {
            this.themeProgressInfos[this.curThemeNum - 1].saraGold = this.themeProgressInfos[this.curThemeNum - 1].earnGolds - this.curThemeInfo.MonthlyIncomeGoals.Item2;
        }
        goldForSara += themeProgressInfos[curThemeNum - 1].saraGold;

        // 잔여 기력
        this.themeProgressInfos[this.curThemeNum - 1].remainTokens[0] = (short)token_ALL;
        // Index 0 holds token_ALL, 1 holds token_SEA and 2 holds token_MOU, each narrowed to
        // short.
        this.themeProgressInfos[this.curThemeNum - 1].remainTokens[1] = (short)token_SEA;
        this.themeProgressInfos[this.curThemeNum - 1].remainTokens[2] = (short)token_MOU;

        // 월간 챌린지 정보
        foreach (MonthlyGoal item in this.curThemeInfo.CurMonGoals)
        {
            // A goal counts as met only for SUCCESS; unexpected states are logged but still
            // recorded as false.
            themeProgressInfos[curThemeNum - 1].monthlyGoals[item.UID] = (item.MgCondState == MgCondState.SUCCESS) ? true : false;
            if (item.State != MgState.DONE) Debug.Log($"@@@@ MonthlyGoal when UpdateTheme - STATE Error? {item.UID} {item.State}");
            if (item.MgCondState == MgCondState.NOT_ASSIGNED) Debug.Log($"@@@@ MonthlyGoal when UpdateTheme - Condition Error? {item.UID} {item.MgCondState}");
        }

        // 업적 체크
        Managers.Instance.Achievments.Check_ByClearChapter((ChapProgress)curThemeNum);

        Debug.Log($"테마업데이트 시점- curThemeNum{curThemeNum} chrThemeInfo{curThemeInfo.ThemeNum} goldSum:{goldSum} gold{gold} goldSara{goldForSara}");
    }

    public void UpdatePurchaseInnTileInfosWhenClearStage()
    {
        // Copies each tile's bought step into its owned step, so purchases made during a stage
        // take effect after the clear.
        if (this.purchaseInfoOnSpaces.Count <= 0) return;

        for (int i = 0; i < this.purchaseInfoOnSpaces.Count; i++)
        {
            // The keys are copied to an array on each pass, so values can be assigned without
            // enumerating the dictionary being changed.
            string uName = this.purchaseInfoOnSpaces.Keys.ToArray()[i];
            (sbyte owned, sbyte bought) = this.purchaseInfoOnSpaces[uName];
            if (owned < bought)
                this.purchaseInfoOnSpaces[uName] = (bought, bought);
        }
    }
    public void UpdatePurchaseKnowhowBonusInfosWhenClearStage()
    {
        if (this.purchaseInfoForKnowhowBonus.Count <= 0) return;

        int tKhUid; byte tKhPcLv;
        for (int i = 0; i < this.purchaseInfoForKnowhowBonus.Count; i++)
        {
            tKhUid = this.purchaseInfoForKnowhowBonus.Keys.ToArray()[i];
            tKhPcLv = this.purchaseInfoForKnowhowBonus[tKhUid];

            // Only status 2 moves forward, to 3; other statuses stay as they are.
            if (tKhPcLv == 2) this.purchaseInfoForKnowhowBonus[tKhUid]++;
        }
    }
    public void RecordPurchaseInnTileInfos(List<TileSpace> refTileSpaces)
    {
        // Copies owned and bought steps from live tiles matched by UName; keys with no live tile
        // keep their stored steps.
        for (int i = 0; i < this.purchaseInfoOnSpaces.Count; i++)
        {
            string tKey = this.purchaseInfoOnSpaces.Keys.ToArray()[i];
            var tileSpace = refTileSpaces.Find(x => x.UName == tKey);
            if (tileSpace != null)
                this.purchaseInfoOnSpaces[tKey] = (tileSpace.OwnedStep, tileSpace.BoughtStep);
        }
    }
    public void RecordPurchaseKhBonusInfos(List<KnowhowBonus> refKhBonuses)
    {
        int tKey;
        for (int i = 0; i < refKhBonuses.Count; i++)
        {
            // Position i of the bonus list pairs with the i-th key of the map, and the status is
            // written only when a bonus with that UID is found.
            tKey = this.purchaseInfoForKnowhowBonus.Keys.ToArray()[i];
            var khBonus = refKhBonuses.Find(x => x.UID == tKey);
            if (khBonus != null)
                this.purchaseInfoForKnowhowBonus[tKey] = khBonus.PurchaseStatus;
        }
    }
    
    public void MoveNextTheme()
    {
        // Gold resets before the month advances, and the new ThemeInfo is built in normal mode,
        // which moves NOT_BEGIN to WEEK1.
        this.gold = 0;
        curThemeNum++;
        MakeCurThemeInfo(false);
    }
    /// <summary>
    /// 해당 테마를 RANK로 클리어했을 때 실행한다. -> 완료 시(이달의 마지막 주간 클리어 시) 획득 재화량 반영 호출
    /// </summary>
    private void AwardRewardsByRank(ThemeRank themeRank)
    {
        // Without theme data, the method logs and returns before any reward is written.
        ThemeInfoData themeInfoData = CommonMethods.GetThemeInfoData(this.curThemeInfo.ThemeNum);
        if (themeInfoData == null) { Debug.Log("Error - No Themedata"); return; }

        // S, A and B all add the same rewardToken and differ only in the trophy flag; any other
        // rank logs and returns without writing rewardTokenByEarnGold.
        switch (themeRank)
        {
            case ThemeRank.RANK_S:
                this.token_ALL += themeInfoData.rewardToken;
                RecordDataManager.Instance.TurnOnColMementoFlag(themeInfoData.trophyS);
                break;
            case ThemeRank.RANK_A:
                this.token_ALL += themeInfoData.rewardToken;
                RecordDataManager.Instance.TurnOnColMementoFlag(themeInfoData.trophyA);
                break;
            case ThemeRank.RANK_B:
                this.token_ALL += themeInfoData.rewardToken;
                RecordDataManager.Instance.TurnOnColMementoFlag(themeInfoData.trophyB);
                break;
            default:
                Debug.Log("Error - Not Valid ThemeRank");
                return;
        }

        this.themeProgressInfos[this.curThemeNum - 1].rewardTokenByEarnGold = (short)themeInfoData.rewardToken;
    }

    public void SetCurMaxDoubtValue_OnlyClearStage(int curDoubtMax_M, int curDoubtMax_S)
    {
        // These maxima are what GetCurDoubtState compares against; until this is first called they
        // stay at 0.
        this._doubtMAX_MOU = curDoubtMax_M;
        this._doubtMAX_SEA = curDoubtMax_S;
    }
    public DoubtState GetCurDoubtState(CampType camp)
    {
        // Camps other than mountain and seaside are logged and get a constant default state.
        if ((!(camp == CampType.SEASIDE)) && (!(camp == CampType.MOUNTAIN)))
        {
            Debug.Log("Not Available CampType for Doubt State");
            return DoubtState.SAFE;
        }

        // The camp chooses both the current doubt value and its stored maximum before
        // CommonMethods rates them.
        int curDoubtNum = (camp == CampType.MOUNTAIN) ? this.doubt_MOU : this.doubt_SEA;
        int curDoubtMax = (camp == CampType.MOUNTAIN) ? this._doubtMAX_MOU : this._doubtMAX_SEA;
        return CommonMethods.GetDoubtState(curDoubtNum, curDoubtMax);
    }
    
    /// <summary> Query - 디버그 판별용 주차코드 프로퍼티 </summary>
    public string CurWeekCode { get { return this.curThemeInfo.CurWeekUName; } }
    /// <summary> 게임 시뮬레이션상 일자 - 몇주차 </summary>
    public int CurStageNum { get { return ((this.curThemeNum - 1) * DIConstants.WeekCountPerMonth) + this.curThemeInfo.WeeklyNum; } }

    /// <summary> 이달의 수익 </summary>
    public int ThisMonthIncomeForMonthlyResult { get { return this.themeProgressInfos[curThemeNum - 1].earnGolds; } }

    #endregion
}
