/*
 * Shows the worker icon and cost on a skill card. Both InitWorkerItem overloads convert the
 * skill's cost type into a worker type and call InitCommon. InitCommon picks the sprite prefix,
 * stores the cost and type, sets the cost label and then applies the skill state.
 * ReflectSkillStateToWispInfo chooses the sprite suffix from the state, and turns the cost red and
 * the icon disabled when a NORMAL skill cannot be paid.
 */
using UnityEngine;

public class UIWorkerItemForSkillCard : MonoBehaviour {
	#region protected data member
	[SerializeField]
	private UISprite _wispImg;
	[SerializeField]
	private UILabel _txtWispCost;
	#endregion

	#region private data member
	private string _namePrefix = "stage_wisp";
	private WorkerType _workerType;
	private int _workerCost;
	private Color _defaultColor;
	#endregion

	#region public method
	public void InitWorkerItem(MoveSkill refSkill) {
		InitCommon(CommonMethods.ConvertCostTypeToWorkerType(refSkill.CostType), refSkill.CostValue, refSkill.State);
	}

	public void InitWorkerItem(BattleSkill refSkill) {
		InitCommon(CommonMethods.ConvertCostTypeToWorkerType(refSkill.CostType), refSkill.CostValue, refSkill.State);
	}

	public void InitCommon(WorkerType workerType, int workerCost, SkillState refSkillState) {
		_namePrefix = DICommonResourceNames.GetSpriteSkillBtnNamePrefix_WorkerType((int)workerType);

		_workerCost = workerCost;
		_workerType = workerType;
		// The label's color at init is kept as the color to restore once the cost can be paid
		// again.
		_defaultColor = _txtWispCost.color;
		_txtWispCost.text = workerCost.ToString();

		// WISPIE always shows the cost, staff workers show it only for a cost above 1, and other
		// workers never show it.
		bool isActive;
		if(workerType== WorkerType.WISPIE) {
			isActive = true;
		}else if(CommonMethods.IsStaffWorker(workerType)) {
			isActive = (workerCost > 1);
		} else {
			isActive = false;
		}
		_txtWispCost.gameObject.SetActive(isActive);

		ActivateWispItem(true);
		ReflectSkillStateToWispInfo(refSkillState);
		gameObject.SetActive(true);
	}

	public void ActivateWispItem(bool toBeActivate) {
		// Inactive tints the icon to 104/255 grey at 125/255 alpha; active is white and fully
		// opaque.
		int rgb = toBeActivate ? 255 : 104;
		int alpha = toBeActivate ? 255 : 125;

		_wispImg.color = new Vector4(rgb / 255f, rgb / 255f, rgb / 255f, alpha / 255f);
	}

	public void ReflectSkillStateToWispInfo(SkillState refSkillState) {
		// A cost of zero or less hides the whole item.
		if (_wispImg == null || _workerCost <= 0) {
			transform.gameObject.SetActive(false);
			return;
		}

		switch (refSkillState) {
		case SkillState.NORMAL:
			_wispImg.spriteName = _namePrefix + "_normal";
			break;
		case SkillState.SELECTED:
			_wispImg.spriteName = _namePrefix + "_normal";
			break;
		case SkillState.RESERVED:
			_wispImg.spriteName = _namePrefix + "_reserved";
			break;
		default:
			_wispImg.spriteName = _namePrefix + "_disabled";
			break;
		}

		if (WorkerManager.Instance.HasEnoughWorkerCost(_workerType, _workerCost) == false && refSkillState == SkillState.NORMAL) {
			_txtWispCost.color = UIColor.LightRed;
			_wispImg.spriteName = _namePrefix + "_disabled";
		} else {
			_txtWispCost.color = _defaultColor;
		}

		transform.gameObject.SetActive(true);
	}
	#endregion
}
