/*
 * Builds the events tab. Quests drawn by QuestManager are split into essential and other lists,
 * happening cases fill a third list, and the three lists are stacked vertically by their measured
 * heights. Choosing a row goes through a SetEventDetail overload, which fills the matching card
 * and description log, shows only that card, moves the highlight off the previous row and plays
 * the refresh feedback. _prevSelectedItem is the one shared selection state, and ShowTab clears it
 * before rebuilding.
 */
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using UnityEngine;

public class StageMenuEventsTab : TabMenuBase
{
	[SerializeField] UIQuestCardBase			_questCard;
	[SerializeField] UIHappeningCardBase		_hpnCard;
	[SerializeField] StageMenuEventsList[]		_eventList;
	[SerializeField] StageMenuEventDescLog		_eventDescLog;
	[SerializeField] UIScrollView				_scrollViewList;
	[SerializeField] MMFeedbacks				_refreshFeedback;

	/// <summary>
	/// This is the row that currently shows the selection image. SetEventDetail deselects it before
	/// selecting the new row, so only one row is highlighted at a time.
	/// </summary>
	private StageMenuEventsListItem _prevSelectedItem = null;


	public override void InitTab()
	{
		
	}

	public override void ShowTab()
	{
		base.ShowTab();
		Init();
	}


	private void Init()
	{
		if(_prevSelectedItem != null)
		{
			_prevSelectedItem.Select(false);
		}
		_prevSelectedItem = null;

		// 퀘스트 목록 업데이트
		UpdateEventsLists();
	}

	private void UpdateEventsLists()
	{
		// 필수, 기타 리스트 각각 만들어서 보내줌	
		List<Quest> listEssential = new List<Quest>();
		List<Quest> listOthers = new List<Quest>();

		foreach(Quest q in QuestManager.Instance.DrawedQuestItems)
		{
			if(q.IsEssential)
			{
				listEssential.Add(q);
			}
			else
			{
				listOthers.Add(q);
			}
		}

		_eventList[0].SetEventList(listEssential); // 필수
		_eventList[1].SetEventList(listOthers); // 기타

		float height = _eventList[0].GetHeightOfList();
		// The second list starts directly below the first. For example, a first list at y=0 with a
		// height of 120 puts the second list at y=-120.
		_eventList[1].transform.localPosition = _eventList[0].transform.localPosition - new Vector3(0f, height, 0f);


		// HPN CASE 리스트 업데이트
		List<HappeningCase> drawnHpnCases = HappeningCaseManager.Instance.DrawnHpnCases;
		_eventList[2].SetEventList(drawnHpnCases);

		// When there are no other quests, the happening list takes the second list's place,
		// directly under the essential list.
		if(listOthers.Count != 0)
		{
			float height2 = _eventList[1].GetHeightOfList();
			_eventList[2].transform.localPosition = _eventList[1].transform.localPosition - new Vector3(0f, height2, 0f);
		}
		else
		{
			_eventList[2].transform.localPosition = _eventList[0].transform.localPosition - new Vector3(0f, height, 0f);
		}


		// 서브 카드 목록은 만들어보지만 필수 카드들을 상단에 보여주기

		if(listEssential.Count != 0)
		{
			// This selects the first essential row automatically, so ListItems has to be in the
			// same order as listEssential. With no essential quests, nothing is selected and the
			// detail panel keeps what it showed before.
			SetEventDetail(_eventList[0].ListItems[0], listEssential[0]);
		}
	}

	public void SetEventDetail(StageMenuEventsListItem selectedItem, Quest quest)
	{
		ShowEventCard(quest);
		_eventDescLog.SetEventLog(quest);

		_questCard.gameObject.SetActive(true);
		_hpnCard.gameObject.SetActive(false);

		if(_prevSelectedItem != null)
		{
			_prevSelectedItem.Select(false);
		}
		selectedItem.Select(true);
		_prevSelectedItem = selectedItem;

		// feedback
		_refreshFeedback?.PlayFeedbacks();
	}

	public void SetEventDetail(StageMenuEventsListItem selectedItem, HappeningCase hpnCase)
	{
		ShowEventCard(hpnCase);
		_eventDescLog.SetEventLog(hpnCase);

		_questCard.gameObject.SetActive(false);
		_hpnCard.gameObject.SetActive(true);

		if(_prevSelectedItem != null)
		{
			_prevSelectedItem.Select(false);
		}
		selectedItem.Select(true);
		_prevSelectedItem = selectedItem;

		// feedback
		_refreshFeedback?.PlayFeedbacks();
	}

	private void ShowEventCard(Quest quest)
	{
		_questCard.SetQuestInfo(quest);
	}

	private void ShowEventCard(HappeningCase hpnCase)
	{
		_hpnCard.SetHpnCaseInfo(hpnCase);
	}
}
