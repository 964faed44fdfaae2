/*
 * Drives one row of the stage menu's events list, bound either to a Quest or to a HappeningCase. A
 * SetEventItem overload fills the title, camp flag sprite and state tag, renames the GameObject,
 * shows the row and stores the reference. ResetAndHide hides the row and clears both references.
 * Clicking or pressing the row hands the stored object to the events tab of the StageMenuPopup
 * singleton, which then calls Select to highlight it.
 */
using UnityEngine;

public class StageMenuEventsListItem : MonoBehaviour
{
	[SerializeField] UILabel		_labelTitle;
	[SerializeField] UISprite		_campFlag;
	[SerializeField] UISprite		_completeStamp;
	[SerializeField] GameObject		_imgSelect;
	[SerializeField] GameObject		_imgHover;
	[SerializeField] UIStateControl	_uiState;

	/// <summary>
	/// Neither SetEventItem overload clears the other reference, so ResetAndHide should run before
	/// a row is reused for the other kind; if both are set, RefUName and OnClick prefer the quest.
	/// </summary>
	private Quest _refQuest = null;
	private HappeningCase _refHpnCase = null;


	private void Awake()
	{

	}


	public string RefUName
	{
		get
		{
			if(_refQuest != null)
			{
				return _refQuest.UName;
			}
			else if(_refHpnCase != null)
			{
				return _refHpnCase.UName;
			}
			else
			{
				return "";
			}
		}
	}


	public void SetEventItem(Quest quest)
	{
		string doneSignal = quest.State == QuestState.DONE ? "Z" : "";
		string sortCode = quest.IsEssential ? "" : "(o)";

		// Example: a non-essential done quest with 3 turns left and UName Q1 is named
		// "(o)(Z3T)UIQuestCard_Q1", and an essential pending one with 5 turns left is named
		// "(5T)UIQuestCard_Q1".
		this.name = $"{sortCode}({doneSignal}{quest.RemainedTurn}T)UIQuestCard_{quest.UName}";
		_labelTitle.text = quest.L10N_Title;

		// Any camp type other than these three leaves the previous sprite name in place.
		switch(quest.Camp)
		{
		case CampType.MOUNTAIN:
			_campFlag.spriteName = "campflag_s_2";
			break;
		case CampType.SEASIDE:
			_campFlag.spriteName = "campflag_s_1";
			break;
		case CampType.INN:
			_campFlag.spriteName = "campflag_s_3";
			break;
		}

		if(quest.State == QuestState.DONE)
		{
			if(quest.IsSuccess)
				_uiState.SetState("Complete");
			else
				_uiState.SetState("Fail");
		}
		else
		{
			_uiState.SetState("Normal");
		}

		this.gameObject.SetActive(true);
		_refQuest = quest;
	}

	public void SetEventItem(HappeningCase hpnCase)
	{
		// A coped case is marked done only when it also has a done coped item, while the state tag
		// below tests the progressing item instead.
		string doneSignal = hpnCase.State == HpnCaseState.COPED && hpnCase.CurDoneCopedItem != null ? "Z" : "";

		this.name = $"({doneSignal}{hpnCase.RemainedTurn}T)UIQuestCard_{hpnCase.UName}";
		_labelTitle.text = hpnCase.L10N_Title;

		switch(hpnCase.MainCampType)
		{
		case CampType.MOUNTAIN:
			_campFlag.spriteName = "campflag_s_2";
			break;
		case CampType.SEASIDE:
			_campFlag.spriteName = "campflag_s_1";
			break;
		case CampType.INN:
			_campFlag.spriteName = "campflag_s_3";
			break;
		}

		if(hpnCase.State == HpnCaseState.COPED)
		{
			if(hpnCase.CurProgressingItem != null)
				_uiState.SetState("Using");
			else
				_uiState.SetState("Complete");
		}
		else
		{
			_uiState.SetState("Normal");
		}

		this.gameObject.SetActive(true);
		_refHpnCase = hpnCase;
	}


	public void Select(bool isSelect)
	{
		_imgSelect.SetActive(isSelect);

		GameObject myself = this.gameObject;
		// Selected and hovered focus move to this row even when isSelect is false.
		UICamera.selectedObject = myself;
		UICamera.hoveredObject = myself;
	}

	public void ResetAndHide()
	{
		this.gameObject.SetActive(false);
		_imgHover.SetActive(false);
		_imgSelect.SetActive(false);

		_refQuest = null;
		_refHpnCase = null;
	}


	private void OnHover(bool isHover)
	{
		if(isHover) {
			_imgHover.SetActive(true);
		} else {
			_imgHover.SetActive(false);
		}
	}

	public void OnClick()
	{
		if(_refQuest != null)
		{
			StageMenuPopup.Instance.EventsTab.SetEventDetail(this, _refQuest);
		}
		else if(_refHpnCase != null)
		{
			StageMenuPopup.Instance.EventsTab.SetEventDetail(this, _refHpnCase);
		}
	}

	/// <summary>
	/// Acting on press-down gives the same result as a click, without waiting for release.
	/// </summary>
	private void OnPress(bool isPress)
	{
		if(isPress)
		{
			OnClick();
		}
	}
}
