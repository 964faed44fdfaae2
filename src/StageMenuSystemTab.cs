/*
 * System tab whose contents differ between free mode and a normal stage. InitTab chooses between
 * the quick-load panel and the endless-mode object. Each ShowTab refreshes the quick-load slots
 * and hides the lobby button in free mode or on stage 1, and in free mode it shows the settlement
 * button instead. The Click handlers confirm through OkCancelPopup or CommonMethods and then close
 * the StageMenuPopup singleton, while settings and the rulebook hide the menu and re-show it from
 * their close callbacks.
 */
using MoreMountains.Feedbacks;
using UnityEngine;

public class StageMenuSystemTab : TabMenuBase
{
	[SerializeField] UIQuickLoad		_uiQuickLoad;
	[SerializeField] GameObject			_objEndlessMode;

	[Header("Buttons")]
	[SerializeField] UIButton		_btnGoBackToLobby;
	[SerializeField] UIButton		_btnSettlementFM;
	[SerializeField] UIGrid			_gridBtns;
	

	public override void InitTab()
	{
		if(StageView.Instance.IsFreeMode)
		{
			_uiQuickLoad.gameObject.SetActive(false);
			_objEndlessMode.SetActive(true);
		}
		else
		{
			_uiQuickLoad.GetSPList();
			_objEndlessMode.SetActive(false);
		}
	}

	public override void ShowTab()
	{
		base.ShowTab();
		Init();
	}


	private void Init()
	{
		if(!StageView.Instance.IsFreeMode)
		{
			_uiQuickLoad.InitQuickLoadSlots();
		}


		// This method never reactivates the lobby button, and each change repositions the grid so
		// the visible buttons close up.
		if(StageView.Instance.IsFreeMode)
		{
			_btnGoBackToLobby.gameObject.SetActive(false);
			_btnSettlementFM.gameObject.SetActive(true);
			_gridBtns.Reposition();
		}
		else if(RecordDataManager.Instance.CurStageNum == 1)
		{
			_btnGoBackToLobby.gameObject.SetActive(false);
			_gridBtns.Reposition();
		}
	}


	public void ClickSettlementFreeMode()
	{
		string cancelTxt = Localization.Get("STRSYS_UI_COMMON_CANCEL");
		string confirmTxt = Localization.Get("STRSYS_UI_COMMON_CONFIRM");

		string title = Localization.Get("STRSYS_UI_BACKTITLE_ONSTAGE_FM_SETTLE_TITLE");
		string desc = Localization.Get("STRSYS_UI_BACKTITLE_ONSTAGE_FM_SETTLE_DESC");

		OkCancelPopup.Show(title, desc, confirmTxt, cancelTxt, (PopupResultType result) => {
			if(result == PopupResultType.Ok)
			{
				// Goals are judged for early settlement before the achievement check reads the
				// theme rank; after that the result view loads and the menu closes.
				FM_StageManager.Instance.CurFmThemeInfo.JudgeAllGoals_EarlySettlement();

				Managers.Instance.Achievments.Check_ByClearFreeMode_LastRank(FM_StageManager.Instance.CurFmThemeInfo.ThemeRank);

				ViewLoader.Instance.LoadView(ViewType.FM_ResultView);
				StageMenuPopup.Instance.Close();
			}
		});
	}

	public void ClickReturnToTitle()
	{
		if(StageView.Instance.IsFreeMode)
		{
			string title = Localization.Get("STRSYS_UI_BACKTITLE_TITLE");
			string descOk = Localization.Get("STRSYS_UI_BACKTITLE_DESC_OK");
			string descCancel = Localization.Get("STRSYS_UI_COMMON_CANCEL");
			
			string desc = Localization.Get("STRSYS_UI_BACKTITLE_ONSTAGE_FM_DESC_MAIN");
			string desc2 = Localization.Get("STRSYS_UI_BACKTITLE_ONSTAGE_FM_DESC_SUB");
			
			OkCancelPopup.ShowWithDescsub(title, desc, desc2, descOk, descCancel, (PopupResultType result) => {
				if(result == PopupResultType.Ok)
				{
					Debug.Log("Save Endless Mode Data");
					// Free mode saves its own data before loading the title view. The normal path
					// hands over to CommonMethods.ReturnToTitleView with true and closes the menu
					// from its callback.
					CommonMethods.SaveGameForFreeMode();

					StageMenuPopup.Instance.Close();
					ViewLoader.Instance.LoadView(ViewType.TitleView);
				}
			});
		}
		else
		{
			CommonMethods.ReturnToTitleView(true, () => {
				StageMenuPopup.Instance.Close();
			});
		}
	}

	public void ClickReturnToLobby()
	{
		CommonMethods.ReturnToLobbyView(() => {
			StageMenuPopup.Instance.Close();
		
		});
	}


	public void ClickSettings()
	{
		SettingsPopup.Instance.Show(() =>
		{
			StageMenuPopup.Instance.gameObject.SetActive(true);
		});

		// The menu is hidden right after settings opens, and the settings close callback activates
		// it again.
		StageMenuPopup.Instance.gameObject.SetActive(false);
	}

	public void ShowRulebook()
	{
		UIRulebook.Instance.Show(() =>
		{
			StageMenuPopup.Instance.gameObject.SetActive(true);
		});

		StageMenuPopup.Instance.gameObject.SetActive(false);
	}

}
