/*
 * Lazily created singleton popup that holds the stage menu's four tabs, with tab button indices
 * matching StageMenuTab values. Init does one-time wiring of the buttons and tabs on its first
 * call; every call sets the monthly-goal tooltip key and hides or shows the monthly tab button.
 * ShowStageMenu opens the popup on a tab, writes the day/turn label and subscribes to the Tab and
 * AlterNavigate actions, and Close unsubscribes them, so the two calls must be paired. SetMenuTab
 * is the single place tabs switch: it wraps indices around and calls the chosen tab's ShowTab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class StageMenuPopup : FunctionPopupBase
{
	private static StageMenuPopup _instance = null;

	[SerializeField] List<UITabButtonOnMenu>	_tabButtons;
	[SerializeField] UIGrid		_gridTabs;
	[SerializeField] TabMenuBase				_monthlyReportTab;
	[SerializeField] StageMenuTodayLogTab		_todayLogTab;
	[SerializeField] StageMenuEventsTab			_eventTab;
	[SerializeField] TabMenuBase				_systemTab;
	[SerializeField] UILabel					_labelCurrentTurn;
	[SerializeField] UILocalize					_tooltipMonGoal;

	/// <summary>
	/// Index of the active tab button. It starts at 1, the today log, and ShowStageMenu reuses it
	/// when asked for AS_IS.
	/// </summary>
	private int		_currentTab = 1;
	private bool 	_mInit = false;


	public static StageMenuPopup Instance
	{
		get
		{
			if(_instance == null)
			{
				// The prefab is loaded from this resource path on first access, and Awake then
				// deactivates it until it is shown.
				_instance = StageMenuPopup.CreateWindow<StageMenuPopup>("Prefabs/UI/Popups/StageMenuPopup");
			}

			return _instance;
		}
	}

	public StageMenuEventsTab EventsTab
	{
		get { return _eventTab; }
	}

	/// <summary>
	/// The monthly tab counts as available whenever its button is active, and SetMenuTab uses this
	/// to set the lowest valid index.
	/// </summary>
	private bool _isMonthlyActive
	{
		get { return _tabButtons[0].gameObject.activeSelf; }
	}


	private void Awake()
	{
		this.gameObject.SetActive(false);
	}


	public void Init(bool isFreeMode)
	{
		this.gameObject.SetActive(false);

		// Each loop iteration captures its own tabBtn, so each button's callback switches to that
		// button's index.
		if(!_mInit)
		{
			SettingsPopup.Instance.Init();

			for(int i = 0; i < _tabButtons.Count; ++i)
			{
				UITabButtonOnMenu tabBtn = _tabButtons[i];

				tabBtn.Init(i, () => { 
					SetMenuTab(tabBtn.TabIndex);
				});

				_tabButtons[i].Set(false);
			}

			_todayLogTab.InitTab();
			_systemTab.InitTab();

			_mInit = true;
		}


		if(isFreeMode)
			_tooltipMonGoal.key = "STRSYS_UI_MONTHLYGOAL_TITLE_FM";
		else
			_tooltipMonGoal.key = "STRSYS_UI_MONTHLYGOAL_TITLE";

		// Hidden here for the prologue, and shown again on any later init.
		if(!isFreeMode && RecordDataManager.Instance.CurStageNum == 1) // 프롤로그 1턴만 이달의 목표 비활성화
		{
			_tabButtons[0].gameObject.SetActive(false);
			// Repositioning the grid lets the remaining buttons close the gap.
			_gridTabs.Reposition();
		}
		else if(!_tabButtons[0].gameObject.activeSelf)
		{
			_tabButtons[0].gameObject.SetActive(true);
			_gridTabs.Reposition();
		}
	}

	public void InitTodayLogTabDirectly()
	{
		_todayLogTab.InitTab();
	}


	public void ShowStageMenu(StageMenuTab targetTab, System.Action callback)
	{
		// Returning early when the popup is already open also keeps the input handlers from being
		// subscribed twice.
		if(this.gameObject.activeSelf)
			return;

		if(targetTab == StageMenuTab.AS_IS)
		{
			targetTab = (StageMenuTab)_currentTab;
		}

		Show(callback);
		SetMenuTab((int)targetTab);

		// Free mode shows week-relative counts from FM_StageManager; otherwise the StageManager
		// turn and day counts are shown.
		int turnCountOnWeek = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.TurnCountOnWeek : StageManager.Instance.TurnCount;
		int dayCountOnWeek = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.DayCountOnWeek : StageManager.Instance.DayCount;

		_labelCurrentTurn.text = string.Format(Localization.Get("STRSYS_UI_STAGE_STAGEMENU_CURTURN"), dayCountOnWeek, turnCountOnWeek);

		Managers.Instance.InputActions.FindActionMap("UI").FindAction("Tab").performed += OnTab;
		Managers.Instance.InputActions.FindActionMap("UI").FindAction("AlterNavigate").performed += OnNavigate;
	}

	public void SetMenuTab(int targetTab)
	{
		// Tab changes are ignored while any popup is open or a dialogue is unfinished, for buttons
		// and keys alike.
		if(PopupBase.Popups.Count > 0)
			return;

		if(!DialoguePortraitPopup.Instance.isEnd)
			return;

		int minorIdx = 99;
		if(_isMonthlyActive)
			minorIdx = 0;
		else
			minorIdx = 1;

		// Indices wrap around. With the monthly tab active the range is 0 to 3, so a target of -1
		// becomes 3 and a target of 4 becomes 0. Without the monthly tab the range is 1 to 3, so a
		// target of 0 becomes 3 and a target of 4 becomes 1.
		if(targetTab < minorIdx)
		{
			targetTab = 3;
		}
		else if(targetTab > 3)
		{
			if(_isMonthlyActive)
				targetTab = 0;
			else
				targetTab = 1;
		}

		
		// The old button is turned off before the new one is lit, so reselecting the same tab
		// still ends with it on.
		_tabButtons[_currentTab].Set(false);
		_tabButtons[targetTab].Set(true);
		_currentTab = targetTab;

		switch((StageMenuTab)targetTab)
		{
		case StageMenuTab.MONTHLY_REPORT:
			_monthlyReportTab.ShowTab();
			break;
		case StageMenuTab.TODAY_LOG:
			_todayLogTab.ShowTab();
			int mountainCap = InnManagerOnStage.Instance.CampStat_Mou.CurCapacity_Common;
			int seasideCap = InnManagerOnStage.Instance.CampStat_Sea.CurCapacity_Common;

			CampType campType;
			// The today log opens on the camp with the larger common capacity, and a tie goes to
			// seaside.
			if(mountainCap > seasideCap)
			{
				campType = CampType.MOUNTAIN;
			}
			else
			{
				campType = CampType.SEASIDE;
			}
			SetSubTab(campType);
			break;

		case StageMenuTab.EVENTS:
			_eventTab.ShowTab();
			break;

		case StageMenuTab.SYSTEM:
			_systemTab.ShowTab();
			break;
		}
	}

	public void SetSubTab(CampType campType)
	{
		// This only acts while the today-log tab, index 1, is active.
		if(_currentTab == 1)
		{
			_todayLogTab.SetCamp(campType);
		}

	}


	public override void Close(System.Action callback = null)
	{
		base.Close(callback);
		Managers.Instance.InputActions.FindActionMap("UI").FindAction("Tab").performed -= OnTab;
		Managers.Instance.InputActions.FindActionMap("UI").FindAction("AlterNavigate").performed -= OnNavigate;
	}


	public void MoveTabToLeft()
	{
		SetMenuTab(_currentTab - 1);
	}

	public void MoveTabToRight()
	{
		SetMenuTab(_currentTab + 1);
	}

	private void OnTab(InputAction.CallbackContext context)
	{
		if(PopupBase.Popups.Count > 0 || UIRulebook.Instance.IsOpened || SettingsPopup.Instance.IsOpened)
			return;

		if(!DialoguePortraitPopup.Instance.isEnd)
			return;

		// The float value sets the direction: positive moves right, negative moves left and zero
		// does nothing.
		if(context.ReadValue<float>() > 0)
		{
			MoveTabToRight();
		}
		else if(context.ReadValue<float>() < 0)
		{
			MoveTabToLeft();
		}
	}

	private void OnNavigate(InputAction.CallbackContext context)
	{
		if(PopupBase.Popups.Count > 0 || UIRulebook.Instance.IsOpened || SettingsPopup.Instance.IsOpened)
			return;

		if(!DialoguePortraitPopup.Instance.isEnd)
			return;

		if(_currentTab == 1)
		{
			Vector2 navi = context.ReadValue<Vector2>();
			// On the today-log tab, a horizontal input beyond ±0.75 slides between camps, and
			// smaller deflections are ignored.
			if(navi.x > 0.75f)
				_todayLogTab.ClickToViewRight();
			else if(navi.x < -0.75f)
				_todayLogTab.ClickToViewLeft();
		}
	}


}
