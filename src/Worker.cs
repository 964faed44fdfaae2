/// <summary>
/// One helper of the inn: a wispie (one use each) or a staff member (SARA, BUTTER, BAMI, MAY)
/// whose action points pay for skills. A worker is picked for a skill or happening choice
/// (SELECTED), held for it (RESERVED), then goes out (USING) and comes back after some turns. The
/// object it works for is kept by name and type, so the reference survives a save.
/// </summary>
public class Worker
{
    private WorkerType _workerType;
    private WorkerState _workerState;
    private int _curAP;
    private int _maxAP;
    private int _remainedTurnToReturn;
    private string _refObjUName;
    private string _refObjType;
    // 이번 사용에 드는 행동력 (스태프만)
    private int _reservedAP;

    public WorkerType WorkerType => _workerType;
    public WorkerState WorkerState => _workerState;
    public int CurAP => _curAP;
    public int MaxAP => _maxAP;
    public int RemainedTurnToReturn => _remainedTurnToReturn;
    public string RefObjUName => _refObjUName;
    public string RefObjType => _refObjType;
    public bool IsStaff => CommonMethods.IsStaffWorker(_workerType);

    public Worker(WorkerType workerType, int maxAP)
    {
        _workerType = workerType;
        _workerState = WorkerState.NORMAL;
        _maxAP = maxAP;
        _curAP = maxAP;
        _remainedTurnToReturn = 0;
        _refObjUName = null;
        _refObjType = null;
        _reservedAP = 0;
    }

    /// <summary>
    /// Restores a saved worker; a staff member's maximum is at least the saved points.
    /// </summary>
    public Worker(SaveInfo_Worker saveInfo, int maxAP)
    {
        _workerType = (WorkerType)saveInfo.workerType;
        _workerState = (WorkerState)saveInfo.workerState;
        _curAP = saveInfo.workerCurAP;
        _maxAP = System.Math.Max(maxAP, _curAP);
        _remainedTurnToReturn = saveInfo.remainedTurnToReturn;
        _refObjUName = saveInfo.refObjUName;
        _refObjType = saveInfo.refObjType;
        _reservedAP = 0;
    }

    public bool IsWorkingFor(string refObjUName, string refObjType)
    {
        return _refObjUName == refObjUName && _refObjType == refObjType;
    }

    public void Select(string refObjUName, string refObjType, int apCost)
    {
        _workerState = WorkerState.SELECTED;
        _refObjUName = refObjUName;
        _refObjType = refObjType;
        _reservedAP = apCost;
    }

    public void Reserve()
    {
        _workerState = WorkerState.RESERVED;
    }

    /// <summary>
    /// Back to free, with nothing spent.
    /// </summary>
    public void Release()
    {
        _workerState = WorkerState.NORMAL;
        _refObjUName = null;
        _refObjType = null;
        _reservedAP = 0;
    }

    /// <summary>
    /// Goes out for the given turns; a staff member spends the points of this use unless
    /// spendsAP is off (infinite points on the inn).
    /// </summary>
    public void GoOut(int turns, bool spendsAP)
    {
        if (IsStaff && spendsAP)
        {
            _curAP = System.Math.Max(0, _curAP - _reservedAP);
        }
        _reservedAP = 0;
        _workerState = WorkerState.USING;
        _remainedTurnToReturn = System.Math.Max(1, turns);
        // A heatwave on the inn keeps a wispie out for longer.
        if (_workerType == WorkerType.WISPIE && InnManagerOnStage.Instance.HasSupFx_IncWispieCooldown)
        {
            _remainedTurnToReturn += InnManagerOnStage.Instance.GetWispieCoondownIncValue;
        }
    }

    /// <summary>
    /// One turn passes while out; returns true when the worker comes back with it.
    /// </summary>
    public bool CountDownToReturn()
    {
        if (_workerState != WorkerState.USING) return false;

        _remainedTurnToReturn--;
        if (_remainedTurnToReturn > 0) return false;

        _remainedTurnToReturn = 0;
        Release();
        return true;
    }

    public void RecoverAP(int value)
    {
        _curAP = System.Math.Min(_maxAP, _curAP + value);
    }

    public void IncreaseMaxAP(int value)
    {
        _maxAP += value;
        _curAP += value;
    }
}
