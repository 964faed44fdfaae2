/*
 * Counts check-ins that fall in a period of the day and succeeds once the count reaches a target.
 * Init reads the critical period, a comparison type and the target from the success parameter,
 * falling back to MORNING and EQUAL when a name does not parse. Each check with a guest of a
 * matching camp compares the current period with the critical one by enum order and may add one.
 * The count is saved and restored through ParamForCheck, and an unreached target fails at
 * judgement.
 */
using System;

public class QCondition_ChkinPeriod : QuestCondition
{
	/// <summary>
	/// These members say how the current period must compare with the critical period, by enum
	/// order; numbering starts at 1.
	/// </summary>
	private enum CLEAR_TYPE
	{
		UNDER = 1,
		OR_UNDER,
		EQUAL,
		OR_ABOVE,
		ABOVE
	}

	[NonSerialized]
	private PeriodOfDay _critPeriod;

	[NonSerialized]
	private CLEAR_TYPE _clearType;

	[NonSerialized]
	private int _criterion;

	[NonSerialized]
	private int _curNumber;

	[NonSerialized]
	private bool _checkBeforeQuickLoad;

	public override string ParamForCheck => $"{_curNumber}";

	public override string ParamSforDesc => $"{_criterion}";

	public override string RefProgressInfo => $"{_curNumber}/{_criterion}";

	public override void Init(Quest refQuest)
	{
		base.Init(refQuest);
		string[] paramsInOrg = _orgParam_success.Split(DIConstants.SeparatorChar);
		if (!Enum.TryParse<PeriodOfDay>(paramsInOrg[0], out _critPeriod))
		{
			_critPeriod = PeriodOfDay.MORNING;
		}
		if (!Enum.TryParse<CLEAR_TYPE>(paramsInOrg[1], out _clearType))
		{
			_clearType = CLEAR_TYPE.EQUAL;
		}
		// If the target does not parse it stays 0, and then the first guest that gets through the
		// camp check succeeds even when the period does not match.
		int.TryParse(paramsInOrg[2], out _criterion);
		_curNumber = 0;
	}

	public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
		Init(refQuest);
		int.TryParse(saveInfo.paramForCheck, out _curNumber);
	}

	public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
	{
		// A non-null refObjParam is required, because GetType is called on it directly.
		if (refObjParam.GetType() != typeof(CharacterInStage))
		{
			return _refQuest.QDoneType;
		}
		CharacterInStage guest = (CharacterInStage)refObjParam;
		// An INN quest accepts guests of any camp; any other quest needs the guest's camp to match
		// its own.
		if (_refQuest.Camp != CampType.INN && _refQuest.Camp != guest.Camp)
		{
			return _refQuest.QDoneType;
		}
		PeriodOfDay curPeriod = CommonMethods.CurPeriod;
		bool isPeriodMatched = false;
		switch (_clearType)
		{
		case CLEAR_TYPE.UNDER:
			isPeriodMatched = curPeriod < _critPeriod;
			break;
		case CLEAR_TYPE.OR_UNDER:
			isPeriodMatched = curPeriod <= _critPeriod;
			break;
		case CLEAR_TYPE.EQUAL:
			isPeriodMatched = curPeriod == _critPeriod;
			break;
		case CLEAR_TYPE.OR_ABOVE:
			// For example, OR_ABOVE counts any period declared at or after the critical one.
			isPeriodMatched = curPeriod >= _critPeriod;
			break;
		case CLEAR_TYPE.ABOVE:
			isPeriodMatched = curPeriod > _critPeriod;
			break;
		}
		if (isPeriodMatched)
		{
			_curNumber++;
		}
		if (_curNumber < _criterion)
		{
			// This returns the quest's current state rather than NOT_YET, so a result already set
			// is kept.
			return _refQuest.QDoneType;
		}
		return QuestDoneType.SUCCESS;
	}

	public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
	{
		if (curDoneType == QuestDoneType.NOT_YET)
		{
			return QuestDoneType.FAILED;
		}
		return curDoneType;
	}
}
