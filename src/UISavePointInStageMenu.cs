/*
 * One quick-load slot: SetData fills it from an autosave record and enables its buttons, while
 * SetEmpty shows a placeholder and disables them. ClickBtn checks whether loading is allowed,
 * lists the record's quests in an OK/Cancel popup, and on OK asks StageView to load the slot at
 * nIndex, which UIQuickLoad assigns.
 */
using System;
using UnityEngine;

public class UISavePointInStageMenu : MonoBehaviour
{
	[SerializeField]
	private UILabel _textName;

	[SerializeField]
	private UILabel _textDesc;

	[SerializeField]
	private UILabel _textDay;

	[SerializeField]
	private UILabel _textSaveDate;

	[SerializeField]
	private UIButton[] _btnClick;

	[SerializeField]
	private UISprite _screenshotSprite;

	public int nIndex;

	public bool isGameOver;

	public UIKeyNavigation keyNavigation;

	private int _curTurnInfo;

	private int _dayInfo;

	private string _totalMin;

	private void Awake()
	{
		// Rebuilds the localized labels on every language change; OnDestroy removes the handler.
		Localization.onLocalize += UpdateLabels;
	}

	private void OnDestroy()
	{
		Localization.onLocalize -= UpdateLabels;
	}

	public void SetData(int dayInfo, int turnInfo, StageDailyRecordData stageRecordData)
	{
		_curTurnInfo = turnInfo;
		_textName.text = $"{dayInfo}";
		_dayInfo = dayInfo;
		_textSaveDate.gameObject.SetActive(value: true);
		_screenshotSprite.spriteName = "savepoint_recorded";
		TimeSpan timeSpan = DateTime.Now - stageRecordData.savedTime;
		// Minutes since the save, truncated and capped: 45.8 gives 45, and anything above 99 gives
		// 99+.
		_totalMin = ((timeSpan.TotalMinutes > 99.0) ? "99+" : ((int)timeSpan.TotalMinutes).ToString());
		UpdateLabels();
		base.gameObject.SetActive(value: true);
		for (int i = 0; i < _btnClick.Length; i++)
		{
			_btnClick[i].isEnabled = true;
		}
	}

	private void UpdateLabels()
	{
		// Reads the fields SetData stored, so a language change can redraw the labels without the
		// record.
		_textDesc.text = string.Format(Localization.Get("STRSYS_UI_QUICKLOAD_TURN"), _curTurnInfo);
		_textDay.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_DAYCOUNT"), _dayInfo);
		_textSaveDate.text = _totalMin + Localization.Get("STRSYS_UI_COMMON_MINUTE");
	}

	public void Hide()
	{
		base.gameObject.SetActive(value: false);
	}

	public void SetEmpty(string strName, string strDesc)
	{
		_textName.text = strName;
		_textDesc.text = strDesc;
		// The slot name doubles as the day number in the day label.
		_textDay.text = string.Format(Localization.Get("STRSYS_UI_STAGE_COMMON_DAYCOUNT"), strName);
		_textSaveDate.gameObject.SetActive(value: false);
		base.gameObject.SetActive(value: true);
		for (int i = 0; i < _btnClick.Length; i++)
		{
			_btnClick[i].isEnabled = false;
		}
	}

	public void ClickBtn()
	{
		if (!IsAvailableQuickLoad)
		{
			return;
		}
		string title = Localization.Get("STRSYS_UI_QUICKLOAD_TITLE");
		string messageOnly = string.Format(Localization.Get("STRSYS_UI_QUICKLOAD_DESC"), nIndex + 1);
		string okBtnText = Localization.Get("STRSYS_UI_COMMON_LOAD_BTN");
		string cancelBtnText = Localization.Get("STRSYS_UI_COMMON_CANCEL");
		string subMessageOnly = "";
		int count = 0;
		// Builds one line per listed quest, separated by newlines, as "- " plus its localized
		// title.
		foreach (SaveInfo_Quest questInfo in RecordDataManager.Instance.AutosaveData[nIndex].questInfos)
		{
			// Quests in state NOT_DRAW or AFTER_RESULT are left out of the summary.
			if (questInfo.questState == (int)QuestState.NOT_DRAW || questInfo.questState == (int)QuestState.AFTER_RESULT)
			{
				continue;
			}
			QuestData questData = TableDataManager.Instance.FindQuestData(questInfo.uName);
			subMessageOnly = subMessageOnly + ((count++ == 0) ? "" : "\n") + "- " + Localization.Get(questData.strTitle);
			// Done type SUCCESS is tagged as success and FAILED as failed; other types get no tag.
			if (questInfo.questDoneType == (int)QuestDoneType.SUCCESS)
			{
				// Wraps the tag in NGUI color markup, where [RRGGBB] opens the color and [-] ends
				// it.
				subMessageOnly = subMessageOnly + " [" + ColorUtility.ToHtmlStringRGB(UIColor.CharNormal) + "](" + Localization.Get("STRSYS_UI_STAGERESULT_QUEST_SUCCESS") + ")[-]";
			}
			else if (questInfo.questDoneType == (int)QuestDoneType.FAILED)
			{
				subMessageOnly = subMessageOnly + " [" + ColorUtility.ToHtmlStringRGB(UIColor.CharNormal) + "](" + Localization.Get("STRSYS_UI_STAGERESULT_QUEST_FAILED") + ")[-]";
			}
		}
		// Only an Ok result loads; cancel does nothing.
		OkCancelPopup.ShowWithDescsub(title, messageOnly, subMessageOnly, okBtnText, cancelBtnText, delegate(PopupResultType result)
		{
			if (result == PopupResultType.Ok)
			{
				Debug.Log("** " + (nIndex + 1) + "일째 기록을 불러오자! **");
				StageView.Instance.QuickLoadStage(nIndex);
			}
		});
	}

	private bool IsAvailableQuickLoad
	{
		get
		{
			// Free mode never allows a quick load.
			if (StageView.Instance.IsFreeMode)
			{
				Debug.Log("Quick Load is not available in Freemode.");
				return false;
			}
			// Loading the current day's slot is refused during the morning move phase, with a
			// toast.
			if (PhaseManager.Instance.CurrentType == PhaseType.Move && StageManager.Instance.CurPeriodOfDay == PeriodOfDay.MORNING && nIndex + 1 == StageManager.Instance.DayCount)
			{
				CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_CANNOT_QUICKLOAD_SAMETURN"));
				return false;
			}
			// Also refused while the stage start effect plays, without a message.
			if (StageView.Instance.IsOnStartEffect)
			{
				return false;
			}
			return true;
		}
	}
}
