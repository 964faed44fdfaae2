/*
 * Runs a courier quest in two variants, picked by whether the success parameter is empty. Variant
 * A reserves a spawn of a fixed character with two move-skill effects. Variant B finds a character
 * already on the field that carries the first effect's support effect. From then on, only events
 * from that courier's spawn ID matter: dying fails, readiness for battle records BATTLE_ALIVE, and
 * entering the inn succeeds unless variant A had a battle. An unfinished quest at judgement
 * becomes DELAYED, which ExecuteToFailedFirstQuestByDelayed then needs.
 */
using System;
using UnityEngine;

public class QCondition_CourierCB : QuestCondition
{
	/// <summary>
	/// The fail type is saved as its int value, so member order affects what quick load restores.
	/// </summary>
	private enum FailType
	{
		NOT_YET,
		BATTLE_ALIVE,
		DELAYED,
		DEAD
	}

	[NonSerialized]
	private string _courierSpawnID;

	[NonSerialized]
	private bool _hadBattle;

	[NonSerialized]
	private FailType _failType;

	[NonSerialized]
	private string _refCourierUName = "cowN01_Chap";

	[NonSerialized]
	private string[] _mseUNamesForCourier = new string[2] { "mse_noSkill_stockCourierChap", "mse_noSkill_1stEnter" };

	[NonSerialized]
	private bool _checkBeforeQuickLoad;

	public bool IsFailedByDelayed => _failType == FailType.DELAYED;

	public bool IsFailedByBattleAlive => _failType == FailType.BATTLE_ALIVE;

	public bool IsFailedByDead => _failType == FailType.DEAD;

	/// <summary>
	/// The spawn ID is followed by the fail type as an int. InitAtQuickLoad splits on the same
	/// separator and uses int.Parse, so a malformed value throws.
	/// </summary>
	public override string ParamForCheck => $"{_courierSpawnID}{DIConstants.SeparatorChar}{(int)_failType}";

	public override void Init(Quest refQuest)
	{
		base.Init(refQuest);
		if (IsForCourierA)
		{
			InitUnitInfoForCourierA();
		}
		else
		{
			InitUnitInfoForCourierB();
		}
		_failType = FailType.NOT_YET;
	}

	public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
		// This calls base.Init instead of Init, so no new spawn is reserved or marked; the courier
		// comes from the saved spawn ID.
		base.Init(refQuest);
		string[] checkInSvInfo = saveInfo.paramForCheck.Split(DIConstants.SeparatorChar);
		_courierSpawnID = checkInSvInfo[0];
		_failType = (FailType)int.Parse(checkInSvInfo[1]);
	}

	public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
	{
		if (refObjParam.GetType() != typeof(CharacterInStage))
		{
			return QuestDoneType.NOT_YET;
		}
		if (((CharacterInStage)refObjParam).SpawnID != _courierSpawnID)
		{
			return QuestDoneType.NOT_YET;
		}
		switch (extraStrParam)
		{
		case "EnterInn":
			// Only variant A fails on entry after a battle; for variant B a battle does not block
			// success.
			if (IsForCourierA && _failType == FailType.BATTLE_ALIVE)
			{
				return QuestDoneType.FAILED;
			}
			break;
		case "Die":
			_failType = FailType.DEAD;
			return QuestDoneType.FAILED;
		// The result stays NOT_YET, so a later EnterInn or Die decides it.
		case "BattleReady":
			_failType = FailType.BATTLE_ALIVE;
			_hadBattle = true;
			return QuestDoneType.NOT_YET;
		default:
			return QuestDoneType.NOT_YET;
		}
		// This is reached only from EnterInn.
		return QuestDoneType.SUCCESS;
	}

	public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
	{
		if (curDoneType == QuestDoneType.NOT_YET)
		{
			// Recording DELAYED is what lets IsFailedByDelayed and
			// ExecuteToFailedFirstQuestByDelayed act later.
			_failType = FailType.DELAYED;
			return QuestDoneType.FAILED;
		}
		return curDoneType;
	}

	private void InitUnitInfoForCourierA()
	{
		CharacterSpawnData characterSpawnData = AddQuestMarkOnCharSpawnData(_refCourierUName, CurTurnCount, false, true);
		foreach (string mseUName in _mseUNamesForCourier)
		{
			characterSpawnData.ReserveMSEDataWhenSpawn(TableDataManager.Instance.FindMoveSkillEffectData(mseUName));
		}
		characterSpawnData.SetAttrScore_VisitOrNot(visitOrNot: true);
		_courierSpawnID = characterSpawnData.SpawnID;
	}

	private void InitUnitInfoForCourierB()
	{
		MoveSkillEffectData moveSkillEffectData = TableDataManager.Instance.FindMoveSkillEffectData(_mseUNamesForCourier[0]);
		string refSupFxName = moveSkillEffectData.supFxName;
		// The first character on the field carrying the support effect of the first listed
		// move-skill effect is taken as the courier.
		CharacterInStage courier = CharacterManager.Instance.CurCharactersOnField.Find((CharacterInStage x) => x.ActionController.SupFXsOnUnit.Exists((SupportEffect y) => y.UName == refSupFxName));
		if (courier == null)
		{
			Debug.Log("#### [AniseEvent][Courier] Failed To Find Courier On Field / " + refSupFxName);
			return;
		}
		courier.ActionController.AddMarkedQuest(_refQuest);
		_courierSpawnID = courier.SpawnID;
	}

	public void ExecuteToFailedFirstQuestByDelayed()
	{
		// This runs only for variant A when the quest's done type is still the default and the
		// fail type is DELAYED; otherwise it logs and returns.
		if (!IsForCourierA || _refQuest.QDoneType != default(QuestDoneType) || _failType != FailType.DELAYED)
		{
			Debug.Log($"#### [AniseEvent][Courier] Only Available Courier A And When Courier A Failed By Delayed (cur:{_refQuest.QDoneType}/{_failType})");
			return;
		}
		CharacterInStage courier = CharacterManager.Instance.CurCharactersOnField.Find((CharacterInStage x) => x.SpawnID == _courierSpawnID);
		if (courier == null)
		{
			Debug.Log("#### [AniseEvent][Courier] Cannot Find Courier On Field");
			return;
		}
		// This builds a comma-joined list of the support effect names from the courier's
		// move-skill effects, for example two names give "a,b".
		string exceptSupFxNames = "";
		for (int i = 0; i < _mseUNamesForCourier.Length; i++)
		{
			MoveSkillEffectData moveSkillEffectData = TableDataManager.Instance.FindMoveSkillEffectData(_mseUNamesForCourier[i]);
			exceptSupFxNames += moveSkillEffectData.supFxName;
			if (i < _mseUNamesForCourier.Length - 1)
			{
				exceptSupFxNames += ",";
			}
		}
		// A coldness support effect on the courier is also kept, appended to the exclusion list.
		if (courier.ActionController.SupFXsOnUnit.Exists((SupportEffect x) => x.SupType == SupportType.U_COLDNESS))
		{
			exceptSupFxNames = exceptSupFxNames + "," + courier.ActionController.SupFXsOnUnit.Find((SupportEffect x) => x.SupType == SupportType.U_COLDNESS).UName;
		}
		Debug.Log("exceptSupFxNames: " + exceptSupFxNames);
		courier.ActionController.RemoveSupEffectsAllExceptSome(exceptSupFxNames);
		courier.ActionController.InforceToAttachSupEffectsAndActiveByNoSkillMSE("mse_noSkill_immune,mse_noSkill_SpeedUp2");
		courier.ActionController.RemoveMakredQuest(_refQuest);
		// The success parameter is handed on to build quest items, drawn for the next turn.
		QuestManager.Instance.MakeQuestItemsAndAddToDrawnTable(_orgParam_success, CurTurnCount + 1);
	}

	private bool IsForCourierA => !string.IsNullOrEmpty(_orgParam_success);
}
