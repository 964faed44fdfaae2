using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the inn's workers on the stage: the wispies, one use each, and the staff members, whose
/// action points pay for their skills. Skills and happening choices pick workers (select), hold
/// them (reserve) and, at the turn's wrap-up, send them out for the turns their use lasts.
/// </summary>
public class WorkerManager : MonoBehaviour
{
    private static WorkerManager _instance;
    public static WorkerManager Instance
    {
        get
        {
            // Created on first use, like the other stage managers.
            if (_instance == null)
            {
                GameObject tempGo = new GameObject("~WorkerManager");
                _instance = tempGo.AddComponent<WorkerManager>();
            }
            return _instance;
        }
    }

    private static readonly WorkerType[] StaffTypes = { WorkerType.SARA, WorkerType.BUTTER, WorkerType.BAMI, WorkerType.MAY };

    private List<Worker> _workers = new List<Worker>();

    public List<Worker> Workers => _workers;
    public List<Worker> WispieWorkers => _workers.FindAll(x => x.WorkerType == WorkerType.WISPIE);

    private bool HasInfiniteAP => InnManagerOnStage.Instance.SupFXsOnInn.Exists(x => x.SupType == SupportType.I_INFINITEAP);

    #region Init

    public void CreateWispiesOnStage(int wispNum)
    {
        _workers.RemoveAll(x => x.WorkerType == WorkerType.WISPIE);
        for (int i = 0; i < wispNum; i++)
        {
            // A wispie is one use.
            _workers.Add(new Worker(WorkerType.WISPIE, 1));
        }
        UpdateUIAllWorkerInfo();
    }

    /// <summary>
    /// A staff member joins when one of their skills is open (at the stage's setup, or when a
    /// story event unlocks it), and in a free run each of the four is there; their points are the
    /// cost of their dearest skill and the facilities' bonus points. Those already here stay.
    /// </summary>
    public void CreateStaffsOnStage()
    {
        foreach (WorkerType staffType in StaffTypes)
        {
            if (FindStaff(staffType) != null) continue;
            int maxAP = FindMaxSkillCost(staffType);
            if (maxAP > 0 || StageView.Instance.IsFreeMode)
            {
                _workers.Add(new Worker(staffType, maxAP + InnTileManager.Instance.GetSumOfTileSpaceIncludedBonusWorker((int)staffType)));
            }
        }
        UpdateUIAllWorkerInfo();
        StageView.Instance.UIStaffInfo.InitUIStaffInfo();
    }

    /// <summary>
    /// The highest cost among the open skills paid by this staff member; 0 when none is open.
    /// </summary>
    private int FindMaxSkillCost(WorkerType staffType)
    {
        CostType costType = CommonMethods.ConverWorkerTypeToCostType(staffType);
        int maxCost = 0;
        bool hasSkill = false;
        foreach (MoveSkill skill in SkillManager.Instance.MoveSkills)
        {
            if (skill.CostType != costType || skill.State == SkillState.LOCKED) continue;
            hasSkill = true;
            maxCost = Mathf.Max(maxCost, skill.CostValue);
        }
        foreach (BattleSkill skill in SkillManager.Instance.BattleSkills)
        {
            if (skill.CostType != costType || skill.State == SkillState.LOCKED) continue;
            hasSkill = true;
            maxCost = Mathf.Max(maxCost, skill.CostValue);
        }
        return hasSkill ? Mathf.Max(1, maxCost) : 0;
    }

    /// <summary>
    /// Restores the workers saved at the start of the given day.
    /// </summary>
    public void Init(int dayIndex)
    {
        SaveInfo_Worker[] saveInfos = StageView.Instance.IsFreeMode
            ? StageSaveManager.Instance.AutosaveData[dayIndex].workerInfos
            : RecordDataManager.Instance.QuickLoadStageData_Workers(dayIndex);

        _workers.Clear();
        if (saveInfos != null)
        {
            foreach (SaveInfo_Worker info in saveInfos)
            {
                WorkerType type = (WorkerType)info.workerType;
                // An unused slot is zero-filled and reads as a wispie with no use left.
                if (type == WorkerType.WISPIE && info.workerCurAP == 0 && string.IsNullOrEmpty(info.refObjUName)) continue;
                if (type == WorkerType.NONE) continue;

                int maxAP = type == WorkerType.WISPIE ? 1 : FindMaxSkillCost(type) + InnTileManager.Instance.GetSumOfTileSpaceIncludedBonusWorker((int)type);
                _workers.Add(new Worker(info, maxAP));
            }
        }
        UpdateUIAllWorkerInfo();
    }

    #endregion

    #region Find

    public Worker FindStaff(WorkerType workerType)
    {
        if (!CommonMethods.IsStaffWorker(workerType)) return null;
        return _workers.Find(x => x.WorkerType == workerType);
    }

    public Worker FindStaff(CostType costType)
    {
        return FindStaff(CommonMethods.ConvertCostTypeToWorkerType(costType));
    }

    /// <summary>
    /// Wispies: enough free ones. Staff: free and with the points (any points with infinite AP on
    /// the inn).
    /// </summary>
    public bool HasEnoughWorkerCost(WorkerType workerType, int costValue)
    {
        if (workerType == WorkerType.NONE) return true;

        if (workerType == WorkerType.WISPIE)
        {
            return _workers.FindAll(x => x.WorkerType == WorkerType.WISPIE && x.WorkerState == WorkerState.NORMAL).Count >= costValue;
        }

        Worker staff = FindStaff(workerType);
        if (staff == null || staff.WorkerState != WorkerState.NORMAL) return false;
        return HasInfiniteAP || staff.CurAP >= costValue;
    }

    private static (string uName, string type) RefInfoOf(object refObj)
    {
        switch (refObj)
        {
            case MoveSkill moveSkill: return (moveSkill.UName, nameof(MoveSkill));
            case BattleSkill battleSkill: return (battleSkill.UName, nameof(BattleSkill));
            case HappeningItem hpnItem: return (hpnItem.UName, nameof(HappeningItem));
            default: return (null, null);
        }
    }

    #endregion

    #region Select / Reserve

    /// <summary>
    /// Picks the workers a skill needs: that many free wispies, or the staff member (whose points
    /// are spent when the skill is carried out).
    /// </summary>
    public void SelectWorker(object refObj, WorkerType workerType, int costValue)
    {
        if (workerType == WorkerType.NONE) return;
        var (uName, type) = RefInfoOf(refObj);
        PickWorkers(uName, type, workerType, costValue);
        UpdateUIAllWorkerInfo();
    }

    private List<Worker> PickWorkers(string uName, string type, WorkerType workerType, int costValue)
    {
        List<Worker> picked = new List<Worker>();
        if (workerType == WorkerType.WISPIE)
        {
            foreach (Worker wispie in _workers.FindAll(x => x.WorkerType == WorkerType.WISPIE && x.WorkerState == WorkerState.NORMAL))
            {
                if (picked.Count >= costValue) break;
                wispie.Select(uName, type, 0);
                picked.Add(wispie);
            }
        }
        else
        {
            Worker staff = FindStaff(workerType);
            if (staff != null && staff.WorkerState == WorkerState.NORMAL)
            {
                staff.Select(uName, type, costValue);
                picked.Add(staff);
            }
        }
        return picked;
    }

    public void CancelSelectedWorker(object refObj)
    {
        var (uName, type) = RefInfoOf(refObj);
        foreach (Worker worker in _workers)
        {
            if (worker.WorkerState == WorkerState.SELECTED && worker.IsWorkingFor(uName, type)) worker.Release();
        }
        UpdateUIAllWorkerInfo();
    }

    public void ReserveWorker(object refObj)
    {
        var (uName, type) = RefInfoOf(refObj);
        foreach (Worker worker in _workers)
        {
            if (worker.WorkerState == WorkerState.SELECTED && worker.IsWorkingFor(uName, type)) worker.Reserve();
        }
        UpdateUIAllWorkerInfo();
    }

    /// <summary>
    /// A happening choice takes the workers of one of its cost slots at once. A forced choice
    /// sends them out right away for the choice's duration.
    /// </summary>
    public void ReserveWorkerForHpnItem(HappeningItem hpnItem, int costTypeNo, HpnEnforceType enforceType)
    {
        (CostType costType, int costValue) = hpnItem.SelectCostTypeAndValue(costTypeNo);
        WorkerType workerType = CommonMethods.ConvertCostTypeToWorkerType(costType);
        if (workerType == WorkerType.NONE) return;

        var (uName, type) = RefInfoOf(hpnItem);
        List<Worker> picked = PickWorkers(uName, type, workerType, costValue);
        foreach (Worker worker in picked)
        {
            if (enforceType == HpnEnforceType.DIRECT_FIRMUP)
            {
                worker.GoOut(hpnItem.Duration, !HasInfiniteAP);
            }
            else
            {
                worker.Reserve();
            }
        }
        UpdateUIAllWorkerInfo();
    }

    public void CancelReservedWorker(object refObj)
    {
        var (uName, type) = RefInfoOf(refObj);
        foreach (Worker worker in _workers)
        {
            if (worker.WorkerState == WorkerState.RESERVED && worker.IsWorkingFor(uName, type)) worker.Release();
        }
        UpdateUIAllWorkerInfo();
    }

    #endregion

    #region Staff

    /// <summary>
    /// Sends a staff member out for the given turns (by an event), dropping what they held.
    /// </summary>
    public void SetUsingStateStaff(WorkerType workerType, int turnDuration)
    {
        Worker staff = FindStaff(workerType);
        if (staff == null) return;
        staff.Release();
        staff.GoOut(turnDuration, false);
        UpdateUIAllWorkerInfo();
    }

    public bool RecoverStaffsActionPoint(int intWorkerType, int value)
    {
        Worker staff = FindStaff((WorkerType)intWorkerType);
        if (staff == null) return false;
        staff.RecoverAP(value);
        UpdateUIAllWorkerInfo();
        return true;
    }

    /// <summary>
    /// A free-mode staff reward: one more point for that staff member.
    /// </summary>
    public void UpgradeStaffsActionPointOnFM(int intWorkerType, int step)
    {
        FindStaff((WorkerType)intWorkerType).IncreaseMaxAP(1);
        Debug.Log($"[FM] Staff {(WorkerType)intWorkerType} AP up (step {step})");
        UpdateUIAllWorkerInfo();
    }

    #endregion

    #region Wrap-up / UI

    /// <summary>
    /// At the turn's wrap-up, workers out count a turn and come back when it runs out; then the
    /// reserved ones go out for the turns their skill or choice lasts.
    /// </summary>
    public void WrapupWispsData(PhaseType phaseType)
    {
        if (phaseType != PhaseType.WrapupData) return;

        bool isReturning = false;
        foreach (Worker worker in _workers)
        {
            if (worker.CountDownToReturn())
            {
                isReturning = true;
                if (worker.IsStaff)
                {
                    StageView.Instance.UIStaffInfo.PlayReturnEffect(System.Array.IndexOf(StaffTypes, worker.WorkerType));
                }
            }
        }

        foreach (Worker worker in _workers)
        {
            if (worker.WorkerState != WorkerState.RESERVED) continue;
            worker.GoOut(FindDurationOfRefObj(worker.RefObjUName, worker.RefObjType), !HasInfiniteAP);
        }

        UpdateUIAllWorkerInfo(isReturning);
    }

    private int FindDurationOfRefObj(string uName, string type)
    {
        switch (type)
        {
            case nameof(MoveSkill):
                return SkillManager.Instance.MoveSkills.Find(x => x.UName == uName)?.AreaDuration ?? 1;
            case nameof(BattleSkill):
                return SkillManager.Instance.BattleSkills.Find(x => x.UName == uName)?.CostDuration ?? 1;
            case nameof(HappeningItem):
                foreach (HappeningCase hpnCase in HappeningCaseManager.Instance.AllHpnCasesOnTimeTable)
                {
                    HappeningItem item = hpnCase.CurReservedHpnItem ?? hpnCase.CurProgressingItem;
                    if (item != null && item.UName == uName) return item.Duration;
                }
                return 1;
            default:
                return 1;
        }
    }

    public void UpdateUIAllWorkerInfo()
    {
        UpdateUIAllWorkerInfo(false);
    }

    private void UpdateUIAllWorkerInfo(bool isReturning)
    {
        List<Worker> wispies = WispieWorkers;
        int normal = wispies.FindAll(x => x.WorkerState == WorkerState.NORMAL).Count;
        int reserved = wispies.FindAll(x => x.WorkerState == WorkerState.SELECTED || x.WorkerState == WorkerState.RESERVED).Count;
        StageView.Instance.UIWispInfo.SetTextNumberOfWisps(normal, reserved, wispies.Count, isReturning);

        foreach (Worker worker in _workers)
        {
            if (worker.IsStaff)
            {
                StageView.Instance.UIStaffInfo.SetWorker(worker.WorkerType, worker.WorkerState, worker.CurAP);
            }
        }
    }

    #endregion
}
