/*
 * Tracks guests who want a suite, counting check-ins to a suite as enters and to other rooms as
 * misses. Init reads a clear type, a target and an optional guest uname, and marks that guest with
 * a move-skill effect. A call with no extra string is a check-in; "Die", "GoAway" and "EnterInn"
 * are guest events. ONLY and MORE types succeed when enters reach the target, while LESS types
 * fail once misses pass it. At judgement, unfinished ONLY and MORE quests fail and unfinished LESS
 * quests succeed.
 */
using System;
using UnityEngine;

public class QCondition_ChkinSuite : QuestCondition
{
	/// <summary>
	/// The _W_NOENTER types also act on a guest who dies or leaves: the ONLY variant fails, and the
	/// LESS variant counts a miss.
	/// </summary>
	private enum CLEAR_TYPE
	{
		ONLY_SUITE,
		ONLY_SUITE_W_NOENTER,
		MORE_SUITE,
		LESS_SUITE,
		LESS_SUITE_W_NOENTER
	}

	[NonSerialized]
	private CLEAR_TYPE _clearType;

	[NonSerialized]
	private int _criterion;

	[NonSerialized]
	private int _curNumEnter;

	[NonSerialized]
	private int _curNumMiss;

	[NonSerialized]
	private string _checkUName;

	[NonSerialized]
	private bool _checkBeforeQuickLoad;

	/// <summary>
	/// Enters come first and misses second; InitAtQuickLoad reads them back in that order.
	/// </summary>
	public override string ParamForCheck => $"{_curNumEnter},{_curNumMiss}";

	public override string ParamSforDesc => $"{_criterion}";

	public override string RefProgressInfo
	{
		get
		{
			// Progress text appears only when one guest is named; otherwise it is null.
			if (!string.IsNullOrEmpty(_checkUName))
			{
				return $"{_curNumEnter}/{_criterion}";
			}
			return null;
		}
	}

	public override void Init(Quest refQuest)
	{
		base.Init(refQuest);
		string[] paramsInOrg = _orgParam_success.Split(DIConstants.SeparatorChar);
		// If the name does not parse, the clear type is left at its default, ONLY_SUITE.
		Enum.TryParse<CLEAR_TYPE>(paramsInOrg[0], out _clearType);
		int.TryParse(paramsInOrg[1], out _criterion);
		// The parameter must have three fields; an empty uname means any guest who wants a suite
		// counts.
		_checkUName = paramsInOrg[2];
		if (!string.IsNullOrEmpty(_checkUName))
		{
			AddQuestMarkOnCharacter(_checkUName, "mse_noSkill_wantSuite", _checkBeforeQuickLoad);
		}
		_curNumEnter = 0;
		_curNumMiss = 0;
	}

	public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
		_checkBeforeQuickLoad = true;
		Init(refQuest);
		_checkBeforeQuickLoad = false;
		string[] checkInSvInfo = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);
		int.TryParse(checkInSvInfo[0], out _curNumEnter);
		int.TryParse(checkInSvInfo[1], out _curNumMiss);
	}

	public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
	{
		// A non-null refObjParam is required, because GetType is called on it.
		if (refObjParam.GetType() != typeof(CharacterInStage))
		{
			return _refQuest.QDoneType;
		}
		CharacterInStage guest = (CharacterInStage)refObjParam;
		if (!string.IsNullOrEmpty(_checkUName) && guest.UName != _checkUName)
		{
			return _refQuest.QDoneType;
		}
		if (!guest.WantSuite)
		{
			return _refQuest.QDoneType;
		}
		if (_refQuest.Camp != CampType.INN && _refQuest.Camp != guest.Camp)
		{
			return _refQuest.QDoneType;
		}
		// A null extra string means the guest has just checked into the room at ChkInRoomPos.
		if (extraStrParam == null)
		{
			RoomType roomTypeByPosIndex = InnTileManager.Instance.GetRoomTypeByPosIndex(guest.ChkInRoomPos, guest.Camp);
			if (roomTypeByPosIndex == RoomType.SUITE)
			{
				_curNumEnter++;
			}
			else if (roomTypeByPosIndex != RoomType.NONE)
			{
				// For ONLY types any non-suite room fails at once, while the other types count it
				// as a miss. A NONE room is only logged and counts nothing.
				if (_clearType == CLEAR_TYPE.ONLY_SUITE || _clearType == CLEAR_TYPE.ONLY_SUITE_W_NOENTER)
				{
					return QuestDoneType.FAILED;
				}
				_curNumMiss++;
			}
			else
			{
				Debug.Log("ERROR - Not Valid RoomType and posIndex Error");
			}
		}
		else
		{
			switch (extraStrParam)
			{
			case "Die":
			case "GoAway":
				if (_clearType == CLEAR_TYPE.ONLY_SUITE_W_NOENTER)
				{
					return QuestDoneType.FAILED;
				}
				if (_clearType == CLEAR_TYPE.LESS_SUITE_W_NOENTER)
				{
					_curNumMiss++;
				}
				break;
			// EnterInn changes no count but still goes through the result check below.
			case "EnterInn":
				break;
			default:
				return _refQuest.QDoneType;
			}
		}
		switch (_clearType)
		{
		case CLEAR_TYPE.ONLY_SUITE:
		case CLEAR_TYPE.MORE_SUITE:
			if (_criterion > _curNumEnter)
			{
				return QuestDoneType.NOT_YET;
			}
			return QuestDoneType.SUCCESS;
		case CLEAR_TYPE.LESS_SUITE:
		case CLEAR_TYPE.LESS_SUITE_W_NOENTER:
			// For example, a target of 1 tolerates one miss, and the second miss fails.
			if (_criterion >= _curNumMiss)
			{
				return QuestDoneType.NOT_YET;
			}
			return QuestDoneType.FAILED;
		default:
			return QuestDoneType.NOT_YET;
		}
	}

	public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
	{
		// The verdict already reached stands. Otherwise ONLY and MORE fail, LESS succeeds, and an
		// unlisted type fails.
		switch (_clearType)
		{
		case CLEAR_TYPE.ONLY_SUITE:
		case CLEAR_TYPE.ONLY_SUITE_W_NOENTER:
		case CLEAR_TYPE.MORE_SUITE:
			if (curDoneType != QuestDoneType.NOT_YET)
			{
				return curDoneType;
			}
			return QuestDoneType.FAILED;
		case CLEAR_TYPE.LESS_SUITE:
		case CLEAR_TYPE.LESS_SUITE_W_NOENTER:
			if (curDoneType != QuestDoneType.NOT_YET)
			{
				return curDoneType;
			}
			return QuestDoneType.SUCCESS;
		default:
			return QuestDoneType.FAILED;
		}
	}
}
