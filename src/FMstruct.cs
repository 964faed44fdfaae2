/*
 * Defines value types used in free-mode settlement. One carries a weekly reward's purchase data,
 * copied from an FM_WeeklyRewardData row together with its cost and bought flag. The other is a
 * snapshot of both camps' fame tiers, current points and each tier's point cap.
 */
using UnityEngine;

#region WeeklyRewardStructs
/// <summary>
/// FM정산용 주간보상 정보 구조체
/// </summary>
public struct FmWeeeklyRewardInfos
{
    public CampType camp;                       //숲/바다타입
    public int tokenCost;                       //토큰 비용
    public WrCompoType wrType;                  //보상획득 타입
    public int famePoint;                       //FP점수
    public int refValue1;                       //보상획득 조건1 (YE2Typeobase에서 사용 중)
    public int refValue2;                       //보상획득 조건2
    public string cardIllust;                   //카드 일러스트 이름
    public string effectIconName;               //획득효과에 사용: stage,knowhow,coocking,book
    public bool isBought;                       //구매유무
    /// <summary>
    /// A null refData yields camp NONE, type ERROR, zero parameters and null names, while tokenCost
    /// and isBought still come from the arguments.
    /// </summary>
    public FmWeeeklyRewardInfos(FM_WeeklyRewardData refData, bool isBought, int cost)
    {
        camp = (refData != null) ? refData.camp : CampType.NONE;
        wrType = (refData != null) ? refData.wrType : WrCompoType.ERROR;
        famePoint = (refData != null) ? refData.fmFP : 0;
        refValue1 = (refData != null) ? refData.wrParam1 : 0;
        refValue2 = (refData != null) ? refData.wrParam2 : 0;
        cardIllust = (refData != null) ? refData.cardIllust : null;
        effectIconName = (refData != null) ? refData.effectIconName : null;
        tokenCost = cost;
        this.isBought = isBought;        
        return;
    }
}
#endregion

#region FameInfoStructs
/// <summary>
/// FM정산용 명성 정보 구조체
/// </summary>
public struct FmCurFameInfos
{
    public byte fameLevelS;
    public byte fameLevelM;
    public byte curfPointS;
    public byte curfPointM;
    public byte curfPointMaxS;
    public byte curfPointMaxM;
    /// <summary>
    /// Suffix S is seaside and M is mountain, and the arguments take mountain points first. Tiers
    /// come from the stage's current FameInfo, and each cap is FM_FamePointTable indexed by that
    /// tier, narrowed to byte.
    /// </summary>
    public FmCurFameInfos(byte fpMou, byte fpSea)
    {
        fameLevelS = (byte)InnManagerOnStage.Instance.GetFameInfo(CampType.SEASIDE).CurFameTier;
        fameLevelM = (byte)InnManagerOnStage.Instance.GetFameInfo(CampType.MOUNTAIN).CurFameTier;
        curfPointS = fpSea;
        curfPointM = fpMou;
        curfPointMaxS = (byte)DIConstants.FM_FamePointTable[fameLevelS];
        curfPointMaxM = (byte)DIConstants.FM_FamePointTable[fameLevelM];
    }
}
#endregion
