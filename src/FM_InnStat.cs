/*
 * Tracks free-mode progress between weeks: which weekly reward rows are upgraded, fame points per
 * camp, last week's visitor and battle totals, and the skill setup captured at day start. One
 * constructor builds a fresh state from the reward table. The other rebuilds it from a saved
 * weekly record and re-credits fame points for every saved upgrade rather than reading them.
 * CanDrawable checks a reward against the upgrade map and its previous step, RecordUpgrade and
 * IncreaseFamePoints advance the state, and TryToUpgradeFameTier spends points against the current
 * fame tier. The totals add the stored last-week counts to live counts read from
 * InnManagerOnStage.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class FM_InnStat
{
    /// <summary>
    /// Keyed by weekly reward uid, with one entry per row of the reward table; the value tells
    /// whether that reward is already upgraded.
    /// </summary>
    private Dictionary<int, bool> _upgradedDict;
    /// <summary>
    /// Mountain and seaside fame points held as bytes, so in the default unchecked context a total
    /// above 255 wraps around.
    /// </summary>
    private (byte fp_mou, byte fp_sea) _famePoints;
    
    /// <summary>
    /// Totals carried over from earlier weeks; the getters below add the current stage's live
    /// counts on top of these.
    /// </summary>
    private int _visitCountTotal_Mou_lastWeek;
    private int _visitCountTotal_Sea_lastWeek;
    private int _numberOfBattlesTotal_lastWeek;
    /// <summary>
    /// Skill state captured by UpdateEquipSkillInfos or read from the save, and exposed unchanged
    /// through the getters.
    /// </summary>
    private int _beUpgradedUID_everyDayInit;
    private string _equippedMSkillNames_everyDayInit;
    private string _equippedBSkillNames_everyDayInit;
    
    
    //
    public IReadOnlyDictionary<int, bool> UpgradeDict => _upgradedDict;
    public (byte fp_mou, byte fp_sea) FamePoints => _famePoints;

    public int VisitCountTotal_Mou_lastWeek => _visitCountTotal_Mou_lastWeek;
    public int VisitCountTotal_Sea_lastWeek => _visitCountTotal_Sea_lastWeek;
    public int NumberOfBattlesTotal_lastWeek => _numberOfBattlesTotal_lastWeek;
    public int BeUpgradedUID_everyDayInit => _beUpgradedUID_everyDayInit;
    public string EquippedMSkillNames_everyDayInit => _equippedMSkillNames_everyDayInit;
    public string EquippedBSkillNames_everyDayInit => _equippedBSkillNames_everyDayInit;

    public FM_InnStat()
    {
        _upgradedDict = new Dictionary<int, bool>();
        _famePoints = (0, 0);
        
        // _upgradedDict Init
        foreach (var data_tmp in TableDataManager.Instance.FmWeeklyRewardDatas)
        {
            // Rows with drawGroup 0 start out upgraded; unlike the loading constructor, this one
            // credits no fame points for them.
            _upgradedDict.Add(data_tmp.uid, data_tmp.drawGroup == 0);
        }
        
        _visitCountTotal_Mou_lastWeek = 0;
        _visitCountTotal_Sea_lastWeek = 0;
        _numberOfBattlesTotal_lastWeek = 0;
        _beUpgradedUID_everyDayInit = 0;
        _equippedMSkillNames_everyDayInit = "";
        _equippedBSkillNames_everyDayInit = "";
    }
    
    public FM_InnStat(FmWeeklyRecordData saveWeeklyData, StageSaveData saveStageData)
    {
        _upgradedDict = new Dictionary<int, bool>();
        _famePoints = (0, 0);
        
        // _upgradedDictionary Init
        foreach (var fmWrData in TableDataManager.Instance.FmWeeklyRewardDatas)
        {
            // Only table rows are enumerated, so saved uids that are not in the table are dropped,
            // and a duplicate uid in the table makes Dictionary.Add throw.
            bool b = System.Array.Exists(saveWeeklyData.upgradedWrUids, x => x == fmWrData.uid);
            _upgradedDict.Add(fmWrData.uid, b);
            
            // has result
            if(b)
            {
                // Fame points are not saved on their own but rebuilt by summing fmFP over every
                // saved upgrade; for example, two seaside rows worth 3 and 2 give fp_sea 5.
                IncreaseFamePoints(fmWrData);
            }
        }

        // debug
        Debug.Log($"##### FREE MODE - FamePoints: MOU {_famePoints.fp_mou:D2} / SEA {_famePoints.fp_sea:D2}");

        //
        _visitCountTotal_Mou_lastWeek = saveWeeklyData.curTotalVisitorsCount_Mou;
        _visitCountTotal_Sea_lastWeek = saveWeeklyData.curTotalVisitorsCount_Sea;
        _numberOfBattlesTotal_lastWeek = saveWeeklyData.curTotalBattleCount;
        _beUpgradedUID_everyDayInit = saveWeeklyData.beUpgradeSkillUID;
        _equippedMSkillNames_everyDayInit = saveWeeklyData.equipMoveSkillUNames;
        _equippedBSkillNames_everyDayInit = saveWeeklyData.equipBattleSkillUNames;
    }

    //
    public bool HasUpgrade(int uid) => _upgradedDict[uid];

    /// <summary>
    /// A reward is never drawable once upgraded. ROOM, FACIL, STAFF and KNOWHOW rows are drawable
    /// only when wrParam2 is 1 or the row found as their previous step is already upgraded, so each
    /// chain is taken in order. STAFF adds a leader-skill rule, and unknown types return false.
    /// </summary>
    public bool CanDrawable(int uid)
    {
        // HasUpgrade indexes the map directly, so a uid missing from the reward table throws here,
        // before the table lookup below runs.
        if(HasUpgrade(uid))
        {
            return false; // is already upgraded
        }
        
        // A null here means the uid has a map entry but no table row; it is logged and treated as
        // not drawable.
        var rewardData_curStep = TableDataManager.Instance.FindFmWrData(uid);
        
        if (rewardData_curStep == null)
        {
            Debug.Log("Failed to draw weeklyReward");
            return false;
        }

        switch (rewardData_curStep.wrType)
        {
            // This case is reached only when the uid is not upgraded, so it returns true at this
            // point.
            case WrCompoType.SKILL: 
            { 
                // 가능한 조건이 모두 체크되면 노란색, 아닐 경우 -> 스킬 타입별로 표시가 다르기 때문에, 버튼색 처리를 다르게 해야함.
                // -> 자동으로 여기로 오지 않음. Dialog에서 체크후 할지 여부 결정하는 것으로

                return !HasUpgrade(uid);
            }
            case WrCompoType.ROOM:
            case WrCompoType.FACIL:
            {
                // A wrParam2 of 1 marks a first step with no predecessor. For example, a row with
                // wrParam2 3 becomes drawable only after its previous-step row is recorded as
                // upgraded.
                if(rewardData_curStep.wrParam2 == 1)
                {
                    return true;
                }
            
                // The previous-step lookup passes true here and for KNOWHOW, and false for STAFF;
                // a missing previous row blocks the draw.
                var rewardData_prevStep = TableDataManager.Instance.FindFmWrDataForPrevStep(rewardData_curStep, true);
                if(rewardData_prevStep == null)
                {
                    Debug.Log("Failed To Draw Previous Tile: No Exist On TableData");
                    return false;
                }

                return HasUpgrade(rewardData_prevStep.uid);
            }
            // wrParam1 is read as a worker type. A row with wrParam2 4 stays blocked until that
            // worker type has an unlocked leader move skill, and this check runs before the
            // first-step shortcut.
            case WrCompoType.STAFF:
            {
                // 리더가 UNLOCK 됐는지 체크
                if(!CheckHasLeaderSkill(rewardData_curStep.wrParam1) && rewardData_curStep.wrParam2 == 4) // 해당 직군이 리더스킬을 배우지 않았고, '리더' 스킬량 상승권이다.
                {
                    return false;
                }
                
                //
                if(rewardData_curStep.wrParam2 == 1)
                {
                    return true;
                }

                var rewardData_prevStep = TableDataManager.Instance.FindFmWrDataForPrevStep(rewardData_curStep, false);
                if(rewardData_prevStep == null)
                {
                    Debug.Log("Failed To Draw IncAP: No Exist On TableData");
                    return false;
                }
                
                return HasUpgrade(rewardData_prevStep.uid);
            }
            case WrCompoType.KNOWHOW:
            {
                if(rewardData_curStep.wrParam2 == 1)
                {
                    return true;
                }
            
                var rewardData_prevStep = TableDataManager.Instance.FindFmWrDataForPrevStep(rewardData_curStep, true);
                if(rewardData_prevStep == null)
                {
                    Debug.Log("Failed To Draw IncAP: No Exist On TableData");
                    return false;
                }

                return HasUpgrade(rewardData_prevStep.uid);            
            }
            default:
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Converts the worker type to its cost type and reports whether any move skill of that cost
    /// type is in a state other than LOCKED.
    /// </summary>
    private bool CheckHasLeaderSkill(int workerType)
    {
        var costType = CommonMethods.ConverWorkerTypeToCostType((WorkerType) workerType);
        return SkillManager.Instance.MoveSkills.Exists(x => x.CostType == costType && x.State != SkillState.LOCKED);
    }

    /// <summary>
    /// The indexer setter adds the key if it is missing, so recording an unknown uid creates an
    /// entry; fame points are credited separately through IncreaseFamePoints.
    /// </summary>
    public void RecordUpgrade(int uid) => _upgradedDict[uid] = true;
    
    //
    public void IncreaseFamePoints(FM_WeeklyRewardData refData)
    {
        // MOUNTAIN and SEASIDE credit one camp, INN credits both by the same amount, and any other
        // camp adds nothing.
        switch (refData.camp)
        {
            case CampType.MOUNTAIN: _famePoints.fp_mou += refData.fmFP; break;
            case CampType.SEASIDE: _famePoints.fp_sea += refData.fmFP; break;
            case CampType.INN:
            {
                _famePoints.fp_mou += refData.fmFP;
                _famePoints.fp_sea += refData.fmFP;
                break;
            }
        }
    }
    
    //
    public void UpdateCountsForResultWeekly()
    {
        // Overwrites the last-week fields with the live camp visit totals and the battle sum
        // instead of adding to the old values.
        _visitCountTotal_Mou_lastWeek = InnManagerOnStage.Instance.CampStat_Mou.TotalVisit;
        _visitCountTotal_Sea_lastWeek = InnManagerOnStage.Instance.CampStat_Sea.TotalVisit;
        _numberOfBattlesTotal_lastWeek = InnManagerOnStage.Instance.FM_curBattleSum;
    }

    public void UpdateEquipSkillInfos()
    {
        _beUpgradedUID_everyDayInit = SkillManager.Instance.BeUpgradeSkillUID_FM;
        _equippedMSkillNames_everyDayInit = SkillManager.Instance.CurEquippedMoveSkill_FM;
        _equippedBSkillNames_everyDayInit = SkillManager.Instance.CurEquippedBattleSkill_FM;
    }
    
    //
    public int GetTotalVisitorsCountOnFreeMode(int intCamp)
    {
        // For example, a stored 120 plus a live TotalVisit of 35 returns 155; camps other than
        // MOUNTAIN and SEASIDE fall through to 0.
        switch ((CampType) intCamp)
        {
            case CampType.MOUNTAIN:
            {
                return _visitCountTotal_Mou_lastWeek + InnManagerOnStage.Instance.CampStat_Mou.TotalVisit;
            }
            
            case CampType.SEASIDE:
            {
                return _visitCountTotal_Sea_lastWeek + InnManagerOnStage.Instance.CampStat_Sea.TotalVisit;
            }
        }
        
        return 0;
    }
    
    public int GetTotalBattleNumber(bool isGameOver)
    {
        // Stored last-week battles plus the live FM_curBattleSum.
        return _numberOfBattlesTotal_lastWeek + InnManagerOnStage.Instance.FM_curBattleSum;
    }

    //
    public int[] GetUpgradedWrUids => _upgradedDict.Where(pair => pair.Value).Select(pair => pair.Key).ToArray();

    //
    public bool TryToUpgradeFameTier(CampType camp)
    {
        // Only MOUNTAIN and SEASIDE can gain a tier; every other camp returns false.
        switch (camp)
        {
            case CampType.MOUNTAIN:
            case CampType.SEASIDE:
            {
                var fameInfo = InnManagerOnStage.Instance.GetFameInfo(camp);
                
                var curFameTier = fameInfo.CurFameTier;
                
                var campPoint = camp == CampType.SEASIDE ? _famePoints.fp_sea : _famePoints.fp_mou;
                // The cost comes from the table slot indexed by the current tier's numeric value,
                // so each reachable tier needs an entry there.
                var needPointForUpgard = DIConstants.FM_FamePointTable[(int) curFameTier];
                
                // Points are deducted only after fameInfo reports success. For example, fp_sea 7
                // against a cost of 5 leaves 2 on success and stays at 7 if the upgrade is
                // refused. The point total is at least the cost here, so the byte cannot go below
                // zero.
                if (campPoint >= needPointForUpgard)
                {
                    // success
                    if (!fameInfo.TryToUpgradeFameTierOnFM())
                    {
                        return false;
                    }
                    else
                    {
                        // point 차감(FameTier 성장 관련)
                        if (camp == CampType.SEASIDE)
                        {
                            _famePoints.fp_sea -= needPointForUpgard;
                        }
                        else
                        {
                            _famePoints.fp_mou -= needPointForUpgard;
                        }
                        
                        return true;
                    }
                }
                // Reached when points fall short; one call gains at most one tier.
                break;
            }
        }

        return false;
    }
}
