/*
 * Counts skill uses reported while the stage view is active. A use matches either by the worker
 * type that pays the skill's cost or, when the worker parameter is NONE, by its skill group
 * appearing in a configured list. The success parameter has three separator-split parts: a worker
 * type index, an or-separated list of skill UIDs, and the criterion. SKILL_MORE succeeds once the
 * count reaches the criterion and fails at the end otherwise. SKILL_LESS fails as soon as the
 * count exceeds the criterion and succeeds at the end otherwise. Move skills and battle skills are
 * both accepted, and each is checked against its own group list.
 */
using System;
using UnityEngine;

public class MgCondition_SkillCount : MgCondition
{
    private string _paramStrForCond = "";

    private int _criterion;
    private int _curUsedCount;

    /// <summary>
    /// _checkUIDs and the two group arrays run in parallel, with one slot per listed UID. A UID
    /// that resolves only to a move skill gets -1 in the battle array, and the reverse also holds.
    /// </summary>
    private int[] _checkUIDs;
    private int[] _checkGroupIDs_MV;
    private int[] _checkGroupIDs_BT;
    private WorkerType _checkWorker;
    /// <summary>
    /// Both flags are set from the condition type at the end of SetCriterionInfos. They stay false
    /// if that method returns early.
    /// </summary>
    private bool _isDirectlySuccess;
    private bool _isDirectlFailed;

    public override bool IsDirectlySuccess => _isDirectlySuccess;
    public override bool IsDirectlyFailed => _isDirectlFailed;
    public override string ParamStrForCond => _paramStrForCond;
    public override string RefStrForProgressInfo => $"{_curUsedCount}/{_criterion}";
    public override string CurValue_Stage => $"{_curUsedCount}";

    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);

        if (isForLoad)
        {
            int.TryParse(refMonGoal.CurValueForCheck_Sum, out _curUsedCount);
        }
        else
        {
            _curUsedCount = 0;
        }
    }

    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        // int.Parse on split[0] and split[1] throws if the parameter has too few parts or
        // non-numeric entries.
        string[] split = _orgParam_success.Split(DIConstants.SeparatorChar);

        // 워커 타입 파라미터 처리
        int tempIndex = int.Parse(split[0]);
        // -1 (WorkerType.NONE) selects matching by skill group instead of by worker.
        _checkWorker = (WorkerType)tempIndex;

        // 스킬UID/그룹ID 파라미터 처리
        string[] onlyUIDs = split[1].Split(DIConstants.SeperatorForOr);
        _checkUIDs = new int[onlyUIDs.Length];
        _checkGroupIDs_MV = new int[onlyUIDs.Length];
        _checkGroupIDs_BT = new int[onlyUIDs.Length];
        if (onlyUIDs.Length > 0)
        {
            for (int i = 0; i < onlyUIDs.Length; i++)
            {
                _checkUIDs[i] = int.Parse(onlyUIDs[i]);

                MoveSkillData tempMoveSkillData = TableDataManager.Instance.FindMoveSkillData(_checkUIDs[i]);
                BattleSkillData tempBattleSkillData = TableDataManager.Instance.FindBattleSkillData(_checkUIDs[i]);
                // Each UID must resolve to exactly one of the two skill tables. If it is found in
                // both or in neither, the first slot is marked -1 and the loop stops, leaving the
                // later slots at 0.
                if (tempMoveSkillData != null && tempBattleSkillData == null)
                {
                    _checkGroupIDs_MV[i] = tempMoveSkillData.groupID;
                    _checkGroupIDs_BT[i] = -1;
                    continue;
                }
                else if (tempMoveSkillData == null && tempBattleSkillData != null)
                {
                    _checkGroupIDs_MV[i] = -1;
                    _checkGroupIDs_BT[i] = tempBattleSkillData.groupID;
                    continue;
                }
                else    // 에러체크
                {
                    _checkUIDs[0] = -1;
                    break;
                }
            }
        }

        // 에러체크
        if ((int)_checkWorker <= 0 && _checkUIDs[0] == -1)
        {
            Debug.Log("[SKILL COUNT] Error - Not Vaild Parameter for Skill Count");
            return;
        }

        // 목표달성
        _paramStrForCond = split[2];
        // split[2] serves as the display text and, when it is numeric, also as the criterion.
        int.TryParse(split[2], out _criterion);

        // SKILL_LESS can only fail early, and every other type can only succeed early.
        _isDirectlySuccess = (refMonGoal.ConditionType == MgCondType.SKILL_LESS) ? false : true;
        _isDirectlFailed = (refMonGoal.ConditionType == MgCondType.SKILL_LESS) ? true : false;
    }

    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        int.TryParse(savedValueForQuickLoad, out _curUsedCount);
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        if (ViewLoader.Instance.CurrentViewType != ViewType.StageView)
        {
            return _refMonGoal.MgCondState;
        }

        if (refObjParam == null)
        {
            return _refMonGoal.MgCondState;
        }

        // Uses exact runtime type checks. Any other object leaves the goal's state unchanged and
        // skips counting.
        if (refObjParam.GetType() == typeof(MoveSkill))
        {
            MoveSkill refMoveSkill = (MoveSkill)refObjParam;
            // When a worker is set, a skill counts if its cost type converts to that worker, and
            // the group lists are not consulted.
            if (_checkWorker != WorkerType.NONE && _checkWorker == CommonMethods.ConvertCostTypeToWorkerType(refMoveSkill.CostType))
            {
                _curUsedCount++;
            }
            else if (_checkWorker == WorkerType.NONE && Array.Exists(_checkGroupIDs_MV, x => x == refMoveSkill.GroupID))
            {
                _curUsedCount++;
            }
        }
        else if (refObjParam.GetType() == typeof(BattleSkill))
        {
            BattleSkill refBattleSkill = (BattleSkill)refObjParam;
            // Battle skills follow the same rule as move skills, but are matched against the
            // battle group list.
            if (_checkWorker != WorkerType.NONE && _checkWorker == CommonMethods.ConvertCostTypeToWorkerType(refBattleSkill.CostType))
            {
                _curUsedCount++;
            }
            else if (_checkWorker == WorkerType.NONE && Array.Exists(_checkGroupIDs_BT, x => x == refBattleSkill.GroupID))
            {
                _curUsedCount++;
            }
        }
        else
        {
            return _refMonGoal.MgCondState;
        }

        // The state is recomputed after every accepted skill event, even when the counter did not
        // change.
        MgCondState retState;
        switch (_refMonGoal.ConditionType)
        {
            case MgCondType.SKILL_LESS:
                // Example with a criterion of 2. Under SKILL_LESS, counts 0 to 2 give NOT_YET and
                // the third use gives FAILED. Under SKILL_MORE, the second use gives SUCCESS.
                retState = (_curUsedCount > _criterion) ? MgCondState.FAILED : MgCondState.NOT_YET;
                break;
            case MgCondType.SKILL_MORE:
                retState = (_curUsedCount < _criterion) ? MgCondState.NOT_YET : MgCondState.SUCCESS;
                break;
            default:
                return MgCondState.NOT_YET;
        }
        return retState;
    }

    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        // Applies the same thresholds as the live check to a restored count, without any new
        // event.
        MgCondState retState;
        switch (_refMonGoal.ConditionType)
        {
            case MgCondType.SKILL_LESS:
                retState = (_curUsedCount > _criterion) ? MgCondState.FAILED : MgCondState.NOT_YET;
                break;
            case MgCondType.SKILL_MORE:
                retState = (_curUsedCount < _criterion) ? MgCondState.NOT_YET : MgCondState.SUCCESS;
                break;
            default:
                return MgCondState.NOT_YET;
        }
        return retState;
    }

    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        // A pending NOT_YET is resolved by direction: SKILL_LESS passes at the end and SKILL_MORE
        // fails. If neither flag is set, the state is returned unchanged.
        if (_isDirectlFailed == true)
        {
            if (curCondState == MgCondState.NOT_YET)
            {
                return MgCondState.SUCCESS;
            }
        }
        else if (_isDirectlySuccess == true)
        {
            if (curCondState == MgCondState.NOT_YET)
            {
                return MgCondState.FAILED;
            }
        }

        return curCondState;
    }
}
