/// <summary>
/// Turns a tier value into inn rewards using fixed per-tier tables. Every lookup passes the tier
/// through GetRowNum to get a row, then reads that row. The Decide methods draw a random amount
/// between a row's min and max, with DecideDoubt first rolling against the row's chance. The
/// ExpectedValue methods return a row's midpoint with no randomness, and room gold is a single
/// fixed value per tier. The tables are static and only read here, so calls need no set order and
/// share no changing state.
/// </summary>
public enum InnStatTier { C, CC, B, BB, A, AA, S, SS, NONE = -1 }

/// <summary>
/// Reward tables indexed by InnStatTier, C=0 through SS=7. Two-column rows are inclusive min and
/// max. The doubt table adds a third column, the percent chance.
/// </summary>
public struct InnStatTierInfo
{
    /// <summary>
    /// Unlike the other tables this holds one value per tier, not a range, so room gold is never
    /// random; e.g. BB gives 16.
    /// </summary>
    private static sbyte[] _rewardInfoGoldAtRoom = new sbyte[8] { 5, 8, 12, 16, 20, 25, 35, 50};
    private static sbyte[,] _rewardInfoGold = new sbyte[8, 2] { { 3, 7 }, { 5, 8 }, { 10, 15 }, { 13, 17 }, { 20, 25 }, { 23, 27 }, { 30, 40 }, { 35, 45 } };

    private static sbyte[,] _rewardInfoFame = new sbyte[8, 2] { { 1, 2 }, { 1, 3 }, { 2, 3 }, { 2, 4 }, { 3, 4 }, { 3, 5 }, { 4, 6 }, { 5, 6 } };

    private static sbyte[,] _rewardInfoAbilExp = new sbyte[8, 2] { { 1, 2 }, { 1, 3 }, { 2, 4 }, { 3, 4 }, { 3, 6 }, { 4, 6 }, { 5, 8 }, { 6, 8 } };
    private static sbyte[,] _rewardInfoDoubt = new sbyte[8, 3] { { 1, 1, 10 }, { 1, 2, 10 }, { 2, 2 , 15 }, { 2, 3 , 15 }, { 2, 5 , 20 }, { 3, 5 , 20 }, { 3, 5 , 25 }, { 4, 5, 25 } };
    
    public static sbyte[] FindRewardInfoGold(int intRewardTierCharge)
    {
        int rownum = GetRowNum(intRewardTierCharge);
        // A fresh array is built on each call, so changing the result does not alter the table.
        return new sbyte[2] { _rewardInfoGold[rownum, 0], _rewardInfoGold[rownum, 1] };
    }
    public static sbyte FindRewardInfoGoldAtRoom(int intRewardTierCharge)
    {
        int rownum = GetRowNum(intRewardTierCharge, true);
        return _rewardInfoGoldAtRoom[rownum];
    }

    public static sbyte[] FindRewardInfoFame(int intRewardTierFame)
    {
        int rownum = GetRowNum(intRewardTierFame);
        return new sbyte[2] { _rewardInfoFame[rownum, 0], _rewardInfoFame[rownum, 1] };
    }

    public static sbyte[] FindRewardInfoDoubt(int intRewardTierDoubt)
    {
        int rownum = GetRowNum(intRewardTierDoubt);

        // Element 2 is the chance percent that DecideDoubt rolls against before drawing the amount
        // from elements 0 and 1.
        return new sbyte[3] { _rewardInfoDoubt[rownum, 0], _rewardInfoDoubt[rownum, 1], _rewardInfoDoubt[rownum, 2] };
    }
    public static sbyte[] FindRewardInfoAbilExp(int intRewardTierAbility)
    {
        int rownum = GetRowNum(intRewardTierAbility);

        return new sbyte[2] { _rewardInfoAbilExp[rownum, 0], _rewardInfoAbilExp[rownum, 1]};
    }
    public static sbyte DecideCharge(int intRewardTierGold)
    {
        // The charge is drawn from the gold table, the same rows that FindRewardInfoGold and
        // ExpectedValueGold read.
        sbyte[] rewardInfoGold = FindRewardInfoGold(intRewardTierGold);
        // Random.Range with ints excludes the upper bound, so +1 makes the max inclusive, e.g. B
        // gives 10..15.
        return (sbyte)UnityEngine.Random.Range(rewardInfoGold[0], rewardInfoGold[1] + 1);
    }
    public static sbyte DecideFame(int intRewardTierFame)
    {
        sbyte[] rewardInfoFame = FindRewardInfoFame(intRewardTierFame);
        // This is the same inclusive draw as DecideCharge, e.g. AA gives 3..5 fame.
        return (sbyte)UnityEngine.Random.Range(rewardInfoFame[0], rewardInfoFame[1] + 1);
    }
    public static sbyte DecideDoubt(int intRewardTierDoubt)
    {
        sbyte[] rewardInfoDowbt = FindRewardInfoDoubt(intRewardTierDoubt);
        #region 튜토리얼 용(계약의 문서 1~4회전)
        // During stage 1 outside free mode, doubt is always 0.
        if (StageView.Instance.IsFreeMode == false && RecordDataManager.Instance.CurStageNum == 1)
        {
            return 0;
        }
        #endregion

        // Range(0,100) gives 0..99. Values greater than the chance mean no doubt, so the actual
        // chance is (chance+1)%, e.g. 11 of 100 for chance 10.
        if(UnityEngine.Random.Range(0, 100) > rewardInfoDowbt[2])
        {
            return 0;//확률을 넘어서지 못하면 의혹 미발생
        }
        // This is reached only when the chance roll passes; e.g. tier A then draws 2..5.
        return (sbyte)UnityEngine.Random.Range(rewardInfoDowbt[0], rewardInfoDowbt[1] + 1);

       
    }

    public static sbyte DecideAbilExp(int intRewardTierAbilExp)
    {
        sbyte[] rewardInfoAbilExp = FindRewardInfoAbilExp(intRewardTierAbilExp);
        // The max is inclusive here as well, so S draws 5..8.
        return (sbyte)UnityEngine.Random.Range(rewardInfoAbilExp[0], rewardInfoAbilExp[1] + 1);
    }

    public static sbyte ExpectedValueGold(int intRewardTierGold)
    {
        sbyte[] rewardInfoGold = FindRewardInfoGold(intRewardTierGold);
        // The cast truncates, e.g. C gives (3+7)*0.5 = 5, and CC gives (5+8)*0.5 = 6.5, which
        // becomes 6.
        return (sbyte)((rewardInfoGold[0] + rewardInfoGold[1]) * 0.5f);
    }
    public static sbyte GetValueGoldAtRoom(int intRewardTierGold)
    {
        sbyte rewardInfoGoldAtRoom = FindRewardInfoGoldAtRoom(intRewardTierGold);
        return rewardInfoGoldAtRoom;
    }
    public static sbyte ExpectedValueFame(int intRewardTierFame)
    {
        sbyte[] rewardInfoFame = FindRewardInfoFame(intRewardTierFame);
        // This truncates like ExpectedValueGold, e.g. AA gives (3+5)*0.5 = 4, and C gives
        // (1+2)*0.5 = 1.5, which becomes 1.
        return (sbyte)((rewardInfoFame[0] + rewardInfoFame[1]) * 0.5f);
    }
    /// <summary>
    /// Unlike the other expected values this returns a float, so fractions such as 0.1 are kept.
    /// The factor 0.005 folds the halving for the average and the division by 100 for the percent,
    /// e.g. SS gives (4+5)*25*0.005 = 1.125.
    /// </summary>
    public static float ExpectedValueDoubt(int intRewardTierDoubt)
    {
        sbyte[] rewardInfoDowbt = FindRewardInfoDoubt(intRewardTierDoubt);
        // Average amount times chance percent, e.g. C gives (1+1)*10*0.005 = 0.1.
        return ((rewardInfoDowbt[0] + rewardInfoDowbt[1])* rewardInfoDowbt[2]) * 0.005f;

    }
    public static sbyte ExpectedValueAbilExp(int intRewardTierAbilExp)
    {
        sbyte[] rewardInfoAbilExp = FindRewardInfoAbilExp(intRewardTierAbilExp);
        // e.g. CC gives (1+3)*0.5 = 2, and AA gives (4+6)*0.5 = 5.
        return (sbyte)((rewardInfoAbilExp[0] + rewardInfoAbilExp[1]) * 0.5f);
    }

    /// <summary>
    /// Any value outside 0..7 falls to row 0, the C tier. isForRoomCost does not change the result.
    /// </summary>
    private static int GetRowNum(int RewardTier, bool isForRoomCost = false)
    {
        int rownum;

        // The cast accepts any int without checking, so NONE (-1) and values such as 8 reach the
        // default branch.
        switch ((InnStatTier)RewardTier)
        {
            case InnStatTier.SS:
                rownum = 7;
                return rownum;

            case InnStatTier.S:
                rownum = 6;
                return rownum;

            case InnStatTier.AA:
                rownum = 5;
                return rownum;

            case InnStatTier.A:
                rownum = 4;
                return rownum;

            case InnStatTier.BB:
                rownum = 3;
                return rownum;

            case InnStatTier.B:
                rownum = 2;
                return rownum;

            case InnStatTier.CC:
                rownum = 1;
                return rownum;

            case InnStatTier.C:
            default:
                rownum = 0;
                return rownum;
        }

        
    }
}
