/*
 * Fills the skill description popup from plain values: name, rich-text description, cost, worker
 * icon and tooltip, area or cooldown figures, and the skill sprite. It then re-lays out the icon
 * grid and turns on the refresh tween object. Close deselects the current move or battle skill
 * depending on the phase.
 */
using System;
using UnityEngine;
using TMPro;

public class UISkillDescPopup : MonoBehaviour {
	public UILabel _skillNameText;
	public UILabel _nWisp;
	public UILabel _nNumber3;
	public UILabel _nNumber4;
	public TMP_Text _descText;

	public UISprite _skillImg;
	public UISprite _descBg;

	[SerializeField]
	private UISprite _workerImg;
	[SerializeField]
	private UIShowToolip[] _tooltipIcons;
	[SerializeField]
	private UIGrid _gridIcons;

	public GameObject _objRefreshTween;

	/// <summary>
	/// coolTime and cooldownString are used only when cooldownString is not empty; otherwise the
	/// third icon shows areaDefineString and areaDuration.
	/// </summary>
	public void SetSkillDescPopupInfo(
		string skillNameText, 
		int intWorkerType,
		int costValue, 
		int areaDuration,
		int coolTime,
		String descText,
		string areaDefineString,
		string cooldownString,
		string skillIcon)
	{

		// Stops with a log message if any of these three links is missing, leaving the popup
		// unchanged; the other fields are not checked.
		if (_skillNameText == null ||
			 _descText == null ||
			 _skillImg == null)
		{
			Debug.Log("some object links are error and returned");

			return;
		}

		_skillNameText.text = skillNameText;
		_descText.text = UITextReplacer.ReplaceToRichText(descText);

		// The background grows with the text: a preferred height of 120 gives 160.
		_descBg.height = (int)_descText.preferredHeight + 40;

		_nWisp.text = costValue.ToString();
		_nNumber3.text = areaDuration.ToString();

		_workerImg.spriteName = DICommonResourceNames.GetSpriteSkillDescPopupName_WorkerType(intWorkerType);

		// Tooltip 0 names the worker type; unknown types show "-" and log a message.
		switch((WorkerType)intWorkerType) {
		case WorkerType.WISPIE:
			_tooltipIcons[0].tooltipDesc = Localization.Get("strActorName_Wisp", true);
			break;
		case WorkerType.SARA:
			_tooltipIcons[0].tooltipDesc = Localization.Get("strActorName_Sara", true);
			break;
		case WorkerType.BUTTER:
			_tooltipIcons[0].tooltipDesc = Localization.Get("strActorName_Butter", true);
			break;
		case WorkerType.BAMI:
			_tooltipIcons[0].tooltipDesc = Localization.Get("strActorName_Bami", true);
			break;
		case WorkerType.MAY:
			_tooltipIcons[0].tooltipDesc = Localization.Get("strActorName_Dora", true);
			break;
		default:
			_tooltipIcons[0].tooltipDesc = "-";
			Debug.Log("Need to Check WorkerType");
			break;
		}

		// Without a cooldown, icon 1 is hidden and icon 2 takes the area text, so both number
		// labels show areaDuration. A null cooldownString counts as non-empty and takes the
		// cooldown branch.
		if (cooldownString == "") {
			_tooltipIcons[1].gameObject.SetActive(false);

			_tooltipIcons[2].tooltipDesc = areaDefineString;
			_nNumber4.text = areaDuration.ToString();
		} else {
			_tooltipIcons[1].tooltipDesc = areaDefineString;
			_tooltipIcons[1].gameObject.SetActive(true);

			_tooltipIcons[2].tooltipDesc = cooldownString;
			_nNumber4.text = coolTime.ToString();
		}

		_skillImg.spriteName = skillIcon + "_normal";

		// Lays out the grid again after icon 1 may have been toggled.
		_gridIcons.Reposition();

		_objRefreshTween.SetActive(true);
	}

	/// <summary>
	/// Only the Move and Battle phases deselect anything; other phases leave the selection as it
	/// is.
	/// </summary>
	public void Close() {
		if (PhaseManager.Instance.CurrentType == PhaseType.Move) {
			SkillManager.Instance.DeselectMoveSkill();
		} else if (PhaseManager.Instance.CurrentType == PhaseType.Battle) {
			SkillManager.Instance.DeselectBattleSkill();
		}
	}
}
