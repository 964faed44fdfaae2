/*
 * Holds one week's setup row: display texts, events, goals, happening lists, weather, and spawn
 * settings stored as separate mountain and seaside columns. The four accessor methods pick the
 * column that matches a camp.
 */
using UnityEngine;

public class WeekInitData
{
    public int uid;
    public string uName;
    public int stageNumber; // 스테이지 UI 상에 표시될 숫자
    public string strWeekInfo;
    public string strTitle;
    public string strDesc;
    public CommenterType commenter;
    public string strComment; // 개발자 NPC 의 이번 주 스테이지 도입부 코멘트
    public bool needsTutorial;
    public string eventsOnPreInter; // astryEUNames => 여러 개의 스토리이벤트 실행 가능, 구분은 |(pipe)로 한다.
    public string eventOnPostStage;
    public string goals;
    public FacilityType cbFacilType; // 볼케이노_방 or 레벨업훈련소_방
    public string spawnLimitUnits;
    public string hpnCasesEarly; // hpn -> happening
    public string hpnCasesMid;
    public string hpnCasesLate;
    public SpawnType spawnTypeMou;
    public int spawnMinMou;
    public int spawnMaxMou;
    public SpawnUnitRatio spawnUnitRatioMou;
    public SpawnType spawnTypeSea;
    public int spawnMinSea;
    public int spawnMaxSea;
    public SpawnUnitRatio spawnUnitRatioSea;
    public int flockDayMou;
    public int flockDaySea;
    public string weathersEachDay;
    public string weekWeatherIcon;
    
    public bool useInitPos; // new
    public bool useSpecEvent; // new

    /// <summary>
    /// Camps other than MOUNTAIN and SEASIDE get fixed fallbacks: BALANCE here, 20 for both spawn
    /// counts, and ALLRANDOM for the ratio. The global:: prefix is needed because this method's
    /// name hides the enum type inside the class.
    /// </summary>
    public SpawnType SpawnType(CampType camp) =>
        camp switch
        {
            CampType.MOUNTAIN => spawnTypeMou, 
            CampType.SEASIDE => spawnTypeSea, 
            _ => global::SpawnType.BALANCE
        };

    public int SpawnMinNum(CampType camp) => 
        camp switch
        {
            CampType.MOUNTAIN => spawnMinMou,
            CampType.SEASIDE => spawnMinSea,
            _ => 20
        };

    public int SpawnMaxNum(CampType camp) => 
        camp switch
        {
            CampType.MOUNTAIN => spawnMaxMou, 
            CampType.SEASIDE => spawnMaxSea, 
            _ => 20
        };
    
    /// <summary>
    /// The global:: prefix again reaches the enum, since the method named SpawnUnitRatio shadows it
    /// inside the class.
    /// </summary>
    public SpawnUnitRatio SpawnUnitRatio(CampType camp) =>
        camp switch
        {
            CampType.MOUNTAIN => spawnUnitRatioMou, 
            CampType.SEASIDE => spawnUnitRatioSea, 
            _ => global::SpawnUnitRatio.ALLRANDOM
        };
}
