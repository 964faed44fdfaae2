/*
 * Counts rooms or facilities at a given tile level across both camps, split into fixed tiles and
 * ready tiles, and compares the total with a target. The parameter holds kind, level and count
 * joined by DIConstants.SeparatorChar, and a count of -1 means every space of that kind. Fixed
 * plus ready tiles decide SUCCESS, while the early success notice is set only when the fixed tiles
 * alone meet the target. Anything still NOT_YET at final judgement becomes FAILED.
 */
using System;

public class MgCondition_InnTileLevel : MgCondition
{
    private int             _criterion;
    private int             _curFixedCount;
    /// <summary>
    /// Ready tiles are counted apart from fixed ones and shown as "(+n)" in the progress text.
    /// </summary>
    private int             _curReadyCount;

    private bool            _isRoom;
    private int             _critTileLevel; //NOTE : Building 1, Building 2, ... Building 5


    private string          _paramStrForCond = "";
    
    
    
    
    
    
    /// <summary>
    /// Updated only when a check or reload reports SUCCESS; otherwise it keeps its previous value.
    /// </summary>
    private bool _isDirectlySuccess;

    public override bool IsDirectlySuccess
    {
        get
        {
            return _isDirectlySuccess;
        }
    }
    public override bool IsDirectlyFailed { get { return false; } }







    public override string ParamStrForCond { get { return _paramStrForCond; } }
    public override string RefStrForProgressInfo 
    {
        get
        {
            string refStr;
            if (_curReadyCount == 0)
            {
                refStr = $"{_curFixedCount}/{_criterion}";
            }
            else
            {
                // For example, 3 fixed, 1 ready and target 5 show as "3(+1)/5".
                refStr = $"{_curFixedCount}(+{_curReadyCount})/{_criterion}";
            }

            return refStr;
        }
    }



    public override void Init(MonthlyGoal refMonGoal, bool isForLoad)
    {
        base.Init(refMonGoal, isForLoad);
        CalculateCurFixedCountAndReadyCount();
    }


    protected override void SetCriterionInfos(MonthlyGoal refMonGoal)
    {
        var elements = _orgParam_success.Split(DIConstants.SeparatorChar);
        // The value 0 selects rooms; any other integer selects facilities.
        _isRoom = int.Parse(elements[0]) == 0 ? true : false; //Room(=0), Facility(=1)
        _critTileLevel = int.Parse(elements[1]);
        _criterion = int.Parse(elements[2]); //-1 is all
        // A count of -1 becomes the total number of spaces of that kind; for facilities the spring
        // is left out of the total.
        if (_criterion == -1)
        {
            if (_isRoom)
            {
                _criterion = InnTileManager.Instance.NumberOfAllRoomSpace;
            }
            else
            {
                _criterion = InnTileManager.Instance.NumberOfAllFacilSpaceExceptSpring;
            }
        }

        _paramStrForCond = $"{_criterion}";
    }






    public override void ReInitByQuickLoad(string savedValueForQuickLoad)
    {
        // Only the fixed count is restored; the next check or reload recomputes both counts from
        // the tiles.
        Int32.TryParse(savedValueForQuickLoad, out _curFixedCount);
    }

    public override MgCondState CheckMonthlyGoalProgressState(object refObjParam, string extraStrParam)
    {
        ReInitForDevExceptionOfInnTileLevel();
        CalculateCurFixedCountAndReadyCount(); 

        if(_curFixedCount + _curReadyCount >= _criterion)
        {
            // With target 5, 3 fixed and 2 ready give SUCCESS without the early notice, while 5
            // fixed give SUCCESS with it.
            _isDirectlySuccess = _curFixedCount >= _criterion;
            return MgCondState.SUCCESS;
        }

        return MgCondState.NOT_YET;
    }
    public override MgCondState ReloadMonthlyGoalProgressState()
    {
        CalculateCurFixedCountAndReadyCount();
        

        if (_curFixedCount + _curReadyCount >= _criterion) 
        {
            _isDirectlySuccess = _curFixedCount >= _criterion;
            return MgCondState.SUCCESS;
        }

        return MgCondState.NOT_YET;
    }
    public override MgCondState FinalJudge(MgCondState curCondState)
    {
        return curCondState == MgCondState.NOT_YET ? MgCondState.FAILED : curCondState;
    }

    



    private void CalculateCurFixedCountAndReadyCount()
    {
        // The level is passed as sbyte, and both camps' counts are summed.
        _curFixedCount = InnTileManager.Instance.GetTileCounts_mGoal_Fixed(CampType.SEASIDE, _isRoom, (sbyte)_critTileLevel)
            + InnTileManager.Instance.GetTileCounts_mGoal_Fixed(CampType.MOUNTAIN, _isRoom, (sbyte)_critTileLevel);

        _curReadyCount= InnTileManager.Instance.GetTilesCounts_mGoal_Ready(CampType.SEASIDE, _isRoom, (sbyte)_critTileLevel)
            + InnTileManager.Instance.GetTilesCounts_mGoal_Ready(CampType.MOUNTAIN, _isRoom, (sbyte)_critTileLevel);
    }

    private void ReInitForDevExceptionOfInnTileLevel()
    {
        // Acts only while the criterion is still -1; any resolved criterion returns at once.
        if(_criterion != -1) { return; }

        if (_isRoom)
            _criterion = InnTileManager.Instance.NumberOfAllRoomSpace;
        else
            _criterion = InnTileManager.Instance.NumberOfAllFacilSpaceExceptSpring;

        _paramStrForCond = $"{_criterion}";
    }
}
