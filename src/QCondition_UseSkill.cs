/*
 * Counts uses of skills from chosen groups, either move skills or battle skills, reading the
 * success parameter as "kind/groups/count". The sign of the count sets the direction. A positive
 * count succeeds once reached and fails if not reached by judgment. A negative count fails once
 * its absolute value is reached and succeeds if never reached. For mountain or seaside quests, a
 * use counts only when it serves that camp. Only the use count is saved; quick load re-runs Init
 * and restores it.
 */
using System;

public class QCondition_UseSkill : QuestCondition
{
    private string _paramSforDesc = "";
    public override string ParamSforDesc { get { return _paramSforDesc; } }

    public override string RefProgressInfo { get { return _criterion == 1 ? "" : string.Format("{0}/{1}", _curUsingNum, _criterion); } }
    public override string ParamForCheck { get { return string.Format("{0}", _curUsingNum); } }

    private int _criterion;
    private int _curUsingNum;
    private bool _isMoveSkill; // MS(true) or BS(false)
    private int[] _targetGroupIDs;
    private bool _clearByUseMore; // 맥스 상한 충족하면 실패. (기본은 반대)


    public override void Init(Quest refQuest)
    {
        base.Init(refQuest);
        string[] paramsInOrg = _orgParam_success.Split(DIConstants.SeperatorForSlash);
        // Int32.Parse throws on a non-numeric first field; 0 selects battle skills and any other
        // number selects move skills.
        _isMoveSkill = Int32.Parse(paramsInOrg[0]) == 0 ? false : true;

        // Group ids that fail to parse become 0 in the array.
        String[] groupStr = paramsInOrg[1].Split(DIConstants.SeparatorChar);
        _targetGroupIDs = new int[groupStr.Length];
        for (int i = 0; i < groupStr.Length; i++)
        {
            Int32.TryParse(groupStr[i], out _targetGroupIDs[i]);
        }

        // Example: a count of 2 succeeds on the second matching use, while -2 fails on it.
        Int32.TryParse(paramsInOrg[2], out _criterion); // X번 이상 사용 or -X번 이상 사용 안했을 시 실패
        if (_criterion == 0)
        {
            UnityEngine.Debug.LogWarning("1 이상 혹은 1 이하로 세팅해야 함");
        }

        // A zero count selects the failing mode with a target of 0, so the first check already
        // returns FAILED.
        _clearByUseMore = _criterion > 0;

        _criterion = _criterion > 0 ? _criterion : -1 * _criterion;
        _paramSforDesc = _criterion.ToString(); // 표시용 목표치는 절대값으로.

        _curUsingNum = 0;
    }

    public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
    {
        Init(refQuest);
        Int32.TryParse(saveInfo.paramForCheck, out this._curUsingNum);
    }

    public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
    {
        // MS/BS 선택 확인
        if (IsTargetSkill(refObjParam))
        {
            _curUsingNum++;
        }

        // Each check adds at most one use before the count is compared with the target.
        if (_clearByUseMore)
        {
            if (_curUsingNum < this._criterion)
            {
                return QuestDoneType.NOT_YET;
            }
            else
            {
                return QuestDoneType.SUCCESS;
            }
        }
        else
        {
            if (this._curUsingNum < this._criterion)
            {
                return QuestDoneType.NOT_YET;
            }
            else
            {
                return QuestDoneType.FAILED;
            }
        }
    }

    private bool IsTargetSkill(object refObjParam)
    {
        CampType type = _refQuest.Camp;
        // Only mountain and seaside quests add the camp test; quests of any other camp count every
        // matching group use.
        bool isDefSkill = (type == CampType.MOUNTAIN || type == CampType.SEASIDE);

        if (_isMoveSkill)
        {
            // The exact runtime type is compared, so instances of classes derived from MoveSkill
            // are not counted.
            if (refObjParam.GetType() != typeof(MoveSkill)) { return false; }

            MoveSkill refSkill = (MoveSkill)refObjParam;
            if (!Array.Exists(_targetGroupIDs, x => x == refSkill.GroupID)) 
            { 
                return false; 
            }
            else  // 방어스킬 경우, 스킬타일의 Camp를 체크
            {
                // A move skill counts only if the skill tile holding it belongs to the quest's
                // camp.
                if (isDefSkill && type != StageView.Instance.SkillTileMap.FindSkillTile(refSkill).Camp) { return false; }
            }

        }
        else
        {
            // The exact runtime type is compared, so classes derived from BattleSkill are not
            // counted.
            if (refObjParam.GetType() != typeof(BattleSkill)) { return false; }

            BattleSkill refSkill = (BattleSkill)refObjParam;
            if (!Array.Exists(_targetGroupIDs, x => x == refSkill.GroupID))
            {
                return false;
            }
            else  // 방어스킬 경우, 직접 지원 Camp를 체크
            {
                // A battle skill counts only if the camp it directly supports is the quest's camp.
                if (isDefSkill && type != BattleManager.Instance.FriendlyCampByDirectSupport) { return false; }
            }
        }

        return true;
    }

    public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
    {
        UnityEngine.Debug.Log($"[Quest] {_refQuest.L10N_Title} {_refQuest.QDoneType} ({curDoneType})- prev JudgeResult");

        if (_clearByUseMore)
        {
            // In the succeeding mode, falling short of the count by judgment is a failure.
            if (curDoneType == QuestDoneType.NOT_YET)
            {
                return QuestDoneType.FAILED;
            }
            else
            {
                return curDoneType;
            }
        }
        else
        {
            if (curDoneType == QuestDoneType.NOT_YET)
            {
                // In the failing mode, never reaching the limit is a success.
                return QuestDoneType.SUCCESS;
            }
            else
            {
                return curDoneType;
            }
        }
    }
}
