/*
 * Tracks battles that the quest's camp wins through direct support. Init splits the success
 * parameter into a required count and an optional character uname, and puts a quest mark on that
 * character if one is named. Battle checks either count won battles or look for the named
 * character among the fighters. Calls that pass a CharacterInStage take the adventurer path, where
 * leaving, dying outside battle or entering the inn fail the quest. A quest still unfinished at
 * judgement fails.
 */
using System;
using UnityEngine;

public class QCondition_BTSupport : QuestCondition
{
	[NonSerialized]
	private string _paramSforDesc = "";

	[NonSerialized]
	private int _criterion;

	[NonSerialized]
	private int _curBtCount;

	[NonSerialized]
	private string _checkUName;

	/// <summary>
	/// This flag is true only while InitAtQuickLoad runs Init, and it is passed on to
	/// AddQuestMarkOnCharacter.
	/// </summary>
	[NonSerialized]
	private bool _checkBeforeQuickLoad;

	public override string ParamForCheck => string.Format("{0}", _curBtCount);

	public override string ParamSforDesc => string.Format("{0}", _criterion);

	public override string RefProgressInfo
	{
		get
		{
			if (_criterion != 0)
			{
				return string.Format(Localization.Get("STRSYS_UI_QUESTCARD_CUROCCURCOUNT", true), _curBtCount);
			}
			return "";
		}
	}

	public override void Init(Quest refQuest)
	{
		base.Init(refQuest);
		// The parameter must have at least two fields, count first and uname second; an empty
		// second field means no character is checked.
		string[] paramsInOrg = _orgParam_success.Split(DIConstants.SeparatorChar);
		int.TryParse(paramsInOrg[0], out _criterion);
		_checkUName = paramsInOrg[1];
		if (!string.IsNullOrEmpty(_checkUName))
		{
			AddQuestMarkOnCharacter(_checkUName, null, _checkBeforeQuickLoad);
		}
		_curBtCount = 0;
	}

	public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
		// The flag is raised only around Init, so later marks see it false again.
		_checkBeforeQuickLoad = true;
		Init(refQuest);
		_checkBeforeQuickLoad = false;
		int.TryParse(saveInfo.paramForCheck, out _curBtCount);
	}

	public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
	{
		// The type match is exact, so only a CharacterInStage itself is routed to the adventurer
		// path.
		if (refObjParam != null && refObjParam.GetType() == typeof(CharacterInStage))
		{
			return CheckQuestProgressStateByAdventurer((CharacterInStage)refObjParam, extraStrParam);
		}
		CampType friendlyCampByDirectSupport = BattleManager.Instance.FriendlyCampByDirectSupport;
		CampType winnerCamp = BattleManager.Instance.WinnerCamp;
		// Only quests with the default camp or SEASIDE take part. The checks below also require
		// the supported camp to have won and to be the quest's own camp; otherwise the current
		// state is kept.
		if (_refQuest.Camp != default(CampType) && _refQuest.Camp != CampType.SEASIDE)
		{
			return _refQuest.QDoneType;
		}
		if (friendlyCampByDirectSupport != winnerCamp)
		{
			return _refQuest.QDoneType;
		}
		if (_refQuest.Camp != friendlyCampByDirectSupport)
		{
			return _refQuest.QDoneType;
		}
		// With no uname set, every won battle counts, for example a count of 2 succeeds on the
		// second win.
		if (string.IsNullOrEmpty(_checkUName))
		{
			_curBtCount++;
			if (_criterion > _curBtCount)
			{
				return QuestDoneType.NOT_YET;
			}
			return QuestDoneType.SUCCESS;
		}
		// In named mode, the named character must have fought in the battle: surviving succeeds
		// and dying fails. If that character was absent, the state is left unchanged.
		if (BattleManager.Instance.AllBTCharacters.Exists((CharacterForBattle x) => (x.Body?.UName ?? "") == _checkUName))
		{
			if (BattleManager.Instance.AllBTCharacters.Find((CharacterForBattle x) => (x.Body?.UName ?? "") == _checkUName).BeDied)
			{
				return ReturnFailedAndChangedResultDesc_Failed("DieBattle");
			}
			return QuestDoneType.SUCCESS;
		}
		return _refQuest.QDoneType;
	}

	private QuestDoneType CheckQuestProgressStateByAdventurer(CharacterInStage adventurer, string extraStrParam)
	{
		// Entering the inn always fails, with a cause that depends on ReadyToBattle. A death fails
		// only when the adventurer was not ready to battle. GoAway always fails, and any other
		// event keeps the current state.
		switch (extraStrParam)
		{
		case "EnterInn":
			if (adventurer.ReadyToBattle)
			{
				return ReturnFailedAndChangedResultDesc_Failed("EnterInn_Battle");
			}
			break;
		case "Die":
			if (!adventurer.ReadyToBattle)
			{
				return ReturnFailedAndChangedResultDesc_Failed(extraStrParam);
			}
			return _refQuest.QDoneType;
		case "GoAway":
			return ReturnFailedAndChangedResultDesc_Failed(extraStrParam);
		default:
			return _refQuest.QDoneType;
		}
		// This is reached only from EnterInn when the adventurer was not ready to battle.
		return ReturnFailedAndChangedResultDesc_Failed("EnterInn_NoBattle");
	}

	public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
	{
		if (curDoneType == QuestDoneType.NOT_YET)
		{
			// An unmet count at the end of the quest is a failure here, not a success.
			return QuestDoneType.FAILED;
		}
		return curDoneType;
	}

	private QuestDoneType ReturnFailedAndChangedResultDesc_Failed(string strParam)
	{
		// Only this one quest uname gets its failure text swapped; every caller still receives
		// FAILED.
		if (_refQuest.UName == "goal_t09s03_4")
		{
			switch (strParam)
			{
			case "EnterInn_NoBattle":
				_refQuest.ChangedResultDesc_Failed("quest_btSup-t09w3_4ResultFailed1");
				break;
			case "EnterInn_Battle":
				_refQuest.ChangedResultDesc_Failed("quest_btSup-t09w3_4ResultFailed2");
				break;
			}
		}
		return QuestDoneType.FAILED;
	}
}
