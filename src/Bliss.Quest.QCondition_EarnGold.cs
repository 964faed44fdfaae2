/*
 * Succeeds when the gold earned reaches a target read from the success parameter. Income is
 * current gold minus the recorded gold, or free-mode gold in free mode. Uncollected money is the
 * day's uncollected lodge income plus gold from pending happenings. Progress checks add
 * uncollected money only when CommonMethods asks for it, while judgement always adds it. Nothing
 * is saved: every value is recomputed from game state.
 */
using System;

public class QCondition_EarnGold : QuestCondition
{
	[NonSerialized]
	private string _paramSforDesc = "";

	[NonSerialized]
	private int _criterion;

	[NonSerialized]
	private int _curIncome;

	[NonSerialized]
	private int _uncollected;

	public override string ParamSforDesc => _paramSforDesc;

	public override bool HasUncollected => true;

	public override string RefProgressInfo
	{
		get
		{
			string result;
			if (_refQuest.State == QuestState.DONE && _refQuest.QDoneType == QuestDoneType.SUCCESS)
			{
				// A succeeded quest shows the target with a plus sign, for example "500+/500".
				result = $"{_criterion}+/{_criterion}";
			}
			else if (_uncollected > 0)
			{
				// For example, income 300, uncollected 150 and target 500 give "300(+150)/500". A
				// negative amount shows its own sign, as in "300(-50)/500".
				result = $"{_curIncome}(+{_uncollected})/{_criterion}";
			}
			else if (_uncollected < 0)
			{
				result = $"{_curIncome}({_uncollected})/{_criterion}";
			}
			else
			{
				result = $"{_curIncome}/{_criterion}";
			}
			return result;
		}
	}

	public override void Init(Quest refQuest)
	{
		base.Init(refQuest);
		_paramSforDesc = _orgParam_success;
		int.TryParse(_orgParam_success, out _criterion);
		_curIncome = CalculateCurIncome;
		_uncollected = CalculateUncollectedValue;
	}

	public override void InitAtQuickLoad(Quest refQuest, SaveInfo_QuestCondition saveInfo)
	{
		// Init already recomputes income from game state, so the saved check string is not read.
		Init(refQuest);
	}

	public override QuestDoneType CheckQuestProgressState(object refObjParam, string extraStrParam)
	{
		_curIncome = CalculateCurIncome;
		_uncollected = CalculateUncollectedValue;
		if (_curIncome + (CommonMethods.IsNeedToIncludeUncollected ? _uncollected : 0) >= _criterion)
		{
			return QuestDoneType.SUCCESS;
		}
		return QuestDoneType.NOT_YET;
	}

	/// <summary>
	/// Once money is collected, the pending amount is cleared and income is reread; this always
	/// reports true.
	/// </summary>
	public override bool RefreshAboutUncollected()
	{
		_curIncome = CalculateCurIncome;
		_uncollected = 0;
		return true;
	}

	public override QuestDoneType JudgeResult(QuestDoneType curDoneType)
	{
		_curIncome = CalculateCurIncome;
		_uncollected = CalculateUncollectedValue;
		// For example, 300 earned plus 150 pending against a target of 500 fails at judgement.
		if (_curIncome + _uncollected >= _criterion)
		{
			return QuestDoneType.SUCCESS;
		}
		return QuestDoneType.FAILED;
	}

	private int CalculateCurIncome
	{
		get
		{
			if (StageView.Instance.IsFreeMode)
			{
				return InnManagerOnStage.Instance.FM_curGold;
			}
			// This is gold gained since the recorded baseline; it can be negative if gold was
			// spent.
			return InnManagerOnStage.Instance.CurGold - RecordDataManager.Instance.RecordData.gold;
		}
	}

	private int CalculateUncollectedValue
	{
		get
		{
			int uncollectedIncomeOnDayAtBothLodge = InnManagerOnStage.Instance.UncollectedIncomeOnDayAtBothLodge;
			int hpnGold = 0;
			if (HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult != null && HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.Exists((HappeningItem x) => x.HasHpnEffect_GoldType))
			{
				foreach (HappeningItem item in HappeningCaseManager.Instance.NeedExecuteHpnItemsBeforeResult.FindAll((HappeningItem x) => x.HasHpnEffect_GoldType))
				{
					if (item.HpnEffects != null)
					{
						// Only the first GOLD effect of each item is read. A missing or unparsable
						// value adds 0.
						int.TryParse(Array.Find(item.HpnEffects, (HappeningEffect x) => x?.Type == HpnEffectType.GOLD)?.HpnEffectResultParam(true), out var goldValue);
						hpnGold += goldValue;
					}
				}
			}
			return uncollectedIncomeOnDayAtBothLodge + hpnGold;
		}
	}
}
