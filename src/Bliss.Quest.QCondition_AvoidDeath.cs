/*
 * Counts reported deaths of one death type and fails the quest once that count goes over an
 * allowed number. If the quest never failed, it succeeds when judged. Init reads the death type
 * and the limit from the slash-separated success parameter. Each CheckQuestProgressState call that
 * carries a matching type string adds one to the count. The count is written out through
 * ParamForCheck and restored on quick load.
 */
using System;
using UnityEngine;

public class QCondition_AvoidDeath : QuestCondition
{
	[NonSerialized]
	private sbyte _criterion;

	[NonSerialized]
	private sbyte _curDeathNum;

	[NonSerialized]
	private sbyte _deathType;

	[NonSerialized]
	private string _paramSforDesc = "";

	public override string ParamSforDesc => _paramSforDesc;

	public override string RefProgressInfo
	{
		get
		{
			// With a limit of zero no progress text is shown, because a single matching death
			// already fails.
			if (_criterion == 0)
			{
				return "";
			}
			return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT", true), _curDeathNum);
		}
	}

	public override string ParamForCheck => string.Format("{0}", _curDeathNum);

	public override void Init(Quest refQuest)
	{
		base.Init(refQuest);
		// The parameter holds the type first and the limit second. For example "3/1" gives type 3
		// and limit 1, so the second death of type 3 fails. The limit string is also kept as the
		// description parameter.
		string[] paramsInOrg = _orgParam_success.Split(DIConstants.SeperatorForSlash, StringSplitOptions.None);
		_paramSforDesc = paramsInOrg[1];
		sbyte.TryParse(paramsInOrg[0], out _deathType);
		sbyte.TryParse(paramsInOrg[1], out _criterion);
		_curDeathNum = 0;
	}

	public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
		Init(refQuest);
		// Init has just reset the count to zero, so the saved count replaces it. If the saved
		// value does not parse, the count stays 0.
		sbyte.TryParse(saveInfo.paramForCheck, out _curDeathNum);
	}

	public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
	{
		if (string.IsNullOrEmpty(extraStrParam))
		{
			return QuestDoneType.NOT_YET;
		}
		if (!sbyte.TryParse(extraStrParam, out var reportedDeathType))
		{
			return QuestDoneType.NOT_YET;
		}
		// Other death types skip the increment but still reach the limit check, so they only
		// report the current verdict.
		if (reportedDeathType == _deathType)
		{
			_curDeathNum++;
		}
		if (_curDeathNum > _criterion)
		{
			return QuestDoneType.FAILED;
		}
		return QuestDoneType.NOT_YET;
	}

	public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
	{
		Debug.Log(string.Format("[Quest] {0} {1} ({2})- prev JudgeResult", _refQuest.L10N_Title, _refQuest.QDoneType, curDoneType));
		// Reaching judgement still NOT_YET means the limit was never passed, which counts as a
		// clear.
		if (curDoneType == QuestDoneType.NOT_YET)
		{
			return QuestDoneType.SUCCESS;
		}
		return curDoneType;
	}
}
