/*
 * Reserves a spawn of a named visitor with entry and no-staying move-skill effects, and keeps its
 * spawn ID as the saved check info. A clear type of 1 needs the visitor to enter the inn with no
 * battle. Type 2 needs entry after friendly support, and any other type succeeds on entry. Dying,
 * breaking away or leaving fails, and so does a quest unfinished at judgement.
 */
using System;
using UnityEngine;

public class QCondition_DueDiligence : QuestCondition
{
	[NonSerialized]
	private int _clearType;

	[NonSerialized]
	private string _checkInfo;

	public override string ParamForCheck => _checkInfo;

	public override void Init(Quest refQuest)
	{
		base.Init(refQuest);
		// The parameter holds the uname first and the clear type second.
		string[] paramsInOrg = _orgParam_success.Split(DIConstants.SeparatorChar);
		string uName = paramsInOrg[0];
		int.TryParse(paramsInOrg[1], out _clearType);
		CharacterSpawnData characterSpawnData = AddQuestMarkOnCharSpawnData(uName, CurTurnCount, false, true);
		characterSpawnData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData("mse_noSkill_wantsToEnter_03"));
		characterSpawnData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData("mse_noSkill_NoStaying"));
		_checkInfo = characterSpawnData.SpawnID;
	}

	public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
		base.Init(refQuest);
		// Quick load skips the spawn reservation and takes the spawn ID from the save.
		string[] paramsInOrg = _orgParam_success.Split(DIConstants.SeparatorChar);
		int.TryParse(paramsInOrg[1], out _clearType);
		_checkInfo = saveInfo.paramForCheck;
	}

	public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
	{
		// A non-null refObjParam is required; other object types leave the quest NOT_YET.
		if (refObjParam.GetType() != typeof(CharacterInStage))
		{
			return QuestDoneType.NOT_YET;
		}
		CharacterInStage visitor = (CharacterInStage)refObjParam;
		Debug.Log(visitor.CharName + " " + extraStrParam);
		switch (extraStrParam)
		{
		case "EnterInn":
			if (_clearType == 1)
			{
				if (visitor.CurBattleInfo == BattleInfo.NoBattle)
				{
					return QuestDoneType.SUCCESS;
				}
				return QuestDoneType.FAILED;
			}
			if (_clearType == 2)
			{
				if (visitor.CurBattleInfo == BattleInfo.FriendlySupport)
				{
					return QuestDoneType.SUCCESS;
				}
				return QuestDoneType.FAILED;
			}
			return QuestDoneType.SUCCESS;
		case "BattleReady":
			// Type 1 fails as soon as the visitor gets ready for battle; the other types wait for
			// entry.
			if (_clearType == 1)
			{
				return QuestDoneType.FAILED;
			}
			return QuestDoneType.NOT_YET;
		case "Die":
		case "BreakAway":
		case "GoAway":
			return QuestDoneType.FAILED;
		default:
			return QuestDoneType.NOT_YET;
		}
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
