/*
 * Counts progress checks made while a battle is under way and fails the quest when that count goes
 * over a limit read from the success parameter. If it never fails, it succeeds when judged. The
 * count is saved and restored through ParamForCheck.
 */
using System;
using UnityEngine;

public class QCondition_BTCountless : QuestCondition
{
	[NonSerialized]
	private string _paramSforDesc = "";

	[NonSerialized]
	private int _criterion;

	[NonSerialized]
	private int _curBtCount;

	public override string ParamSforDesc => _paramSforDesc;

	public override string RefProgressInfo => string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT", true), _curBtCount);

	public override string ParamForCheck => string.Format("{0}", _curBtCount);

	public override void Init(Quest refQuest)
	{
		base.Init(refQuest);
		_paramSforDesc = _orgParam_success;
		int.TryParse(_orgParam_success, out _criterion);
		_curBtCount = 0;
	}

	public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
		Init(refQuest);
		int.TryParse(saveInfo.paramForCheck, out _curBtCount);
	}

	public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
	{
		// Every check made during battle adds one, whatever the arguments are; checks made outside
		// battle leave the count unchanged.
		if (CharacterManager.Instance.BeInBattle)
		{
			_curBtCount++;
		}
		if (_curBtCount > _criterion)
		{
			return QuestDoneType.FAILED;
		}
		return QuestDoneType.NOT_YET;
	}

	public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
	{
		if (curDoneType == QuestDoneType.NOT_YET)
		{
			return QuestDoneType.SUCCESS;
		}
		return curDoneType;
	}

	/// <summary>
	/// This is true when the count equals the limit, so one more counted battle check would fail.
	/// For example, limit 2 after two battles.
	/// </summary>
	public bool IsLastChance => _criterion == _curBtCount;
}
