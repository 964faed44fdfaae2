using UnityEngine;

/// <summary>
/// FM 숲보상 가져오기 2025/5/24
/// </summary>
public class FM_WeeklyRewardData
{
    public int uid;                     //UID    
    public string uName;                //고객명
    public bool isLocked;               //해금여부    
    public short drawGroup;             //필요명성점수
    public FameTier drawTier;           //뽑히는 명성단계
    public byte fmFP;                   //FM_명성 점수
    public CampType camp;               //MntVillag-0 / Seaside-1
    public WrCompoType wrType;          //FM주간보상-보상타입
    public int wrParam1;                //FM주간보상-보상타입1
    public int wrParam2;                //FM주간보상-보상타입2
    public byte costE;                  //보상가격(쉬움)
    public byte costN;                  //보상가격(보통)
    public byte costH;                  //보상가격(어려움)
    public string cardIllust;           //카드HOVER효과 스프라이트파일명
    public string effectIconName;       //WR창 이펙트아이콘 파일명        
    /// <summary>
    /// An intDiff that matches no DifficultyType falls through to the easy price, so out-of-range
    /// input never fails.
    /// </summary>
    public byte Cost(int intDiff) 
    {
        DifficultyType diffType = (DifficultyType)intDiff;
        switch (diffType)
        {
            case DifficultyType.HARD:
                return costH;                
            case DifficultyType.NORMAL:
                return costN;                
            case DifficultyType.EASY:
            default:
                return costE;                
        }
    }    
}

/// <summary>
/// 자유모드 위습 아이템 가져오기
/// </summary>
public class FM_WispieItemsData
{
    public int uid;                     //UID    
    public string uName;                //uName
    public CampType camp;               //MntVillag-0 / Seaside-1
    public byte itemType;                 //FM상점-윌등급    
    public int refValue;                //FM상점-윌등급밸류
    public byte costE;                  //보상가격(쉬움)
    public byte costN;                  //보상가격(보통)
    public byte costH;                  //보상가격(어려움)
    public string iconName;             //아이콘이름
    /// <summary>
    /// Same price rule as the weekly reward: HARD and NORMAL pick their own column, anything else
    /// pays the easy price.
    /// </summary>
    public byte Cost(int intDiff)
    {
        DifficultyType diffType = (DifficultyType)intDiff;
        switch (diffType)
        {
            case DifficultyType.HARD:
                return costH;
            case DifficultyType.NORMAL:
                return costN;
            case DifficultyType.EASY:
            default:
                return costE;
        }
    }    
}
