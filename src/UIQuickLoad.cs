/*
 * Fills the quick-load slots from the autosave records and marks the current turn. GetSPList must
 * run first, to collect the grid's slots and give each one its index.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIQuickLoad : MonoBehaviour
{
	[SerializeField]
	private UIGrid _gridSavePoints;

	[SerializeField]
	private UISprite _currentTurn;

	[SerializeField]
	private UISprite[] _allTurn;

	private List<UISavePointInStageMenu> _savePoints = new List<UISavePointInStageMenu>();

	public void GetSPList()
	{
		List<Transform> childList = _gridSavePoints.GetChildList();
		for (int i = 0; i < childList.Count; i++)
		{
			UISavePointInStageMenu savePoint = childList[i].GetComponent<UISavePointInStageMenu>();
			savePoint.nIndex = i;
			_savePoints.Add(savePoint);
		}
	}

	public void InitQuickLoadSlots()
	{
		int latestSavedIndex = -1;
		int curTurn = ((!StageView.Instance.IsFreeMode) ? StageManager.Instance.TurnCount : FM_StageManager.Instance.TurnCountOnWeek);
		for (int i = 0; i < _savePoints.Count; i++)
		{
			int dayInfo = i + 1;
			// Slot i stands for day i+1 and turn i*4+1, so slot 2 is day 3, turn 9.
			int turnInfo = i * 4 + 1;
			// In free mode every slot is shown empty.
			if (!StageView.Instance.IsFreeMode && RecordDataManager.Instance.IsSavedIndex(dayInfo))
			{
				_savePoints[i].SetData(dayInfo, turnInfo, RecordDataManager.Instance.AutosaveData[i]);
				latestSavedIndex = i;
				continue;
			}
			string strName = $"{dayInfo}";
			string strDesc = Localization.Get("STRSYS_UI_QUICKLOAD_NOSAVE");
			_savePoints[i].SetEmpty(strName, strDesc);
		}
		// The current turn indexes _allTurn from 1, so it must lie between 1 and the array length.
		_currentTurn.transform.position = _allTurn[curTurn - 1].transform.position;
		for (int j = 0; j < _savePoints.Count; j++)
		{
			// Only the highest saved slot starts selected; with no save, none does.
			if (j == latestSavedIndex)
			{
				_savePoints[j].keyNavigation.startsSelected = true;
				continue;
			}
			_savePoints[j].keyNavigation.startsSelected = false;
		}
	}
}
