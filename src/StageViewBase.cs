/*
 * Acts as the abstract base for the stage screen's view, holding the UI widgets wired in the
 * inspector and the mode flags that gate player input. Update forwards key input to
 * InputManagerAtStage only after the view is entered, while no start effect runs, and only when
 * PhaseManager is waiting on the player. Browsing mode and skill mode switch the gamepad hint
 * group, the bottom buttons or the execute button, and OnBrowsingMode refuses to start while skill
 * mode is on. OnQuit tears down characters and skills through their manager singletons, and the
 * developer helpers toggle debug buttons or fade the registered panels.
 */
using UnityEngine;
using System;

public abstract class StageViewBase : ViewBase
{
	/// <summary>
	/// A getter-only auto-property with no initializer, so it yields the enum's default value
	/// unless a subclass overrides it again.
	/// </summary>
	public override ViewType ViewType { get; }

	public UISkillCardList skillCardListForMoveAndBattle;
	public GameObject skillComponentsForHappening;
	public GameObject skillComponentsForWeather;

	public UIHappeningCardList UIHpnCardList;
	public UIQuestCardList UIQuestCardList;
	public UIInnSupEffectIconList UIInnSupEffectIconList;

	public UITokenInfo tokenInfo;
	public GameObject objGoldIncome;
	public UIWispInfo UIWispInfo;
	public UIStaffInfo UIStaffInfo;
	public UIStatusExpInfo UIStatusExpInfo;
	public UIAniseStockInfo UIAniseStockInfo;

	public UIExecuteButton executeActionButton;
	public UILongPressButton exeActionLongPressBtn;
	public UILabel maxTurnNumberText;
	public UILabel dayNumberText; 
	public UILabel turnNumberText;
	public UIStatusGold goldInfo;
	public UIStatusGold fmTokenInfo;
	public UISprite weatherIconImg;
	[SerializeField] protected UILabel _labelWeekCount;

	public UIMovePreviewInfo StageRoomInfo;
	public UICampStatusInfo CampStatInfo_Forest;
	public UICampStatusInfo CampStatInfo_Seaside;
	public UIStageNextSpawnInfo NextSpawnInfo;

	[SerializeField] protected UITweenController _stageUITweenController;
	[SerializeField] protected UISkillDescPopup _skillDescPopup;
	[SerializeField] protected UIStageMenuBtn[] _stageBtns;
	[SerializeField] protected GameObject doubtGameBg;

	[SerializeField] protected GameObject[] _actionObjects;
	[SerializeField] protected UIGamepadDescription _gamepadDesc;

	//===================================

	[SerializeField] protected UIEventCountInfo _simpleEventInfo;
	[SerializeField] protected UIEventCountInfo _bkMktEventInfo;
	[SerializeField] protected UIEventCountInfo _battleCountEventInfo;

	[SerializeField] protected UISprite _imgRightSidePanelBg;
	[SerializeField] protected UIGrid _gridEventCounters;

	//===================================
	// Developer ONLY
	[Tooltip("Stage Clear Button for Developer Mode")]
	[SerializeField] protected UIButton _devClearButton;

	[Tooltip("Spawn Adventurer Button for Developer Mode")]
	[SerializeField] protected UIButton _devSpawnButton;
	[SerializeField] protected UIInput _inputFieldAdv;
	protected string _devSpawnUName = "uName";

	[Tooltip("Reset Achievement Button for Developer Mode")]
	[SerializeField] protected UIButton _devResetAchieveButton;
	[SerializeField] protected UIInput _inputFieldAchieve;
	protected string _devAchieveID = "ACHIEVEMENT_1_01";

	/// <summary>
	/// Panels whose alpha SetUIAlpha rewrites, used by the developer view toggle.
	/// </summary>
	[SerializeField] protected UIPanel[] _uiPanels;
	/// <summary>
	/// Panels that SetStageviewUIActive switches on or off together.
	/// </summary>
	[SerializeField] protected UIPanel[] _exceptUIAtGameOver;
	/// <summary>
	/// True while SetOnDeveloperViewMode has faded _uiPanels, so the next call restores them.
	/// </summary>
	protected bool _devViewOff = false;

	/// <summary>
	/// Accumulates elapsed seconds every frame, before Update's early return.
	/// </summary>
	protected float _testTimer = 0;
	public UITimelineTable uiTimelineTable;

	protected bool _isOnSkillMode;
	public bool IsOnSkillMode { get { return _isOnSkillMode; } }

	protected bool _isOnBrowsingMode;
	public bool IsOnBrowsingMode { get { return _isOnBrowsingMode; } }

	/// <summary>
	/// While true, Update polls no keys and OnBrowsingMode refuses to start.
	/// </summary>
	protected bool _isOnStartEffect = false;
	public bool IsOnStartEffect { get { return _isOnStartEffect; } }

	private void Start()
    {
    }
	
	public override void OnLoad(int paramKeyInt)
	{
	}

	/// <summary>
	/// Each manager is null-checked so quitting still proceeds when either singleton is absent.
	/// </summary>
	public override void OnQuit()
	{
		if (CharacterManager.Instance != null)
		{
			CharacterManager.Instance.DestroyAllCharacters();
		}

		if (SkillManager.Instance != null)
		{
			SkillManager.Instance.DestroyAllSkills();
		}
	}

	public virtual void PlayStartStageEffect(Action callback) { }

	public void ShowLeftInfos(bool isShow)
	{

	}

	public virtual void QuitGame()
	{
		ViewLoader.Instance.LoadPrevView();
	}

	public virtual void MoveToNextPhase()
	{
		PhaseManager.Instance.ChangeToNextPhase();
	}

	public virtual void ExecutePhaseAction()
    {

    }

	public virtual void OpenMenuPopup(StageMenuTab stageMenuType)
    {

    }

	/// <summary>
	/// The timer advances before the guard, so it keeps counting during the start effect and before
	/// entry.
	/// </summary>
	void Update()
	{
		_testTimer += Time.deltaTime;

		if (_isOnStartEffect || !IsEntered) 
			return;

		// Keys are polled only while the current phase waits for the player.
		if (PhaseManager.Instance.IsRequireUserReady)
			InputManagerAtStage.CheckKeyInput();
	}


    #region UI Set Active/Deactive
    /// <summary>
    /// Toggles between near-invisible (alpha 0.01) and fully opaque on every panel in _uiPanels;
    /// the flag flips in step so repeated calls alternate.
    /// </summary>
    public void SetOnDeveloperViewMode()
    {
		if (_devViewOff)
		{
			SetUIAlpha(1f);
			_devViewOff = false;
			return;
		}
		SetUIAlpha(0.01f);
		_devViewOff = true;
    }

	/// <summary>
	/// Despite the name, each call flips the clear button's active state, so a second call shows it
	/// again; the two methods below do the same for their buttons.
	/// </summary>
	public void HideStageClearUI()
	{
		if (_devClearButton.gameObject.activeSelf)
		{
			_devClearButton.gameObject.SetActive(false);
			return;
		}
		_devClearButton.gameObject.SetActive(true);
	}
	public void HideStageAdvSpawnUI()
	{
		if (_devSpawnButton.gameObject.activeSelf)
		{
			_devSpawnButton.gameObject.SetActive(false);
			return;
		}
		_devSpawnButton.gameObject.SetActive(true);
	}
	public void HideResetAchieveUI()
	{
		if (_devResetAchieveButton.gameObject.activeSelf)
		{
			_devResetAchieveButton.gameObject.SetActive(false);
			return;
		}
		_devResetAchieveButton.gameObject.SetActive(true);
	}

	public void SetUIAlpha(float alpha)
    {
        foreach (var panel in _uiPanels)
        {
			panel.alpha = alpha;
		}
    }

	/// <summary>
	/// Deactivating also forces the execute button into the OTHERS state, but activating does not
	/// restore its earlier state.
	/// </summary>
	public void SetStageviewUIActive(bool isActive)
    {
        foreach (var panel in _exceptUIAtGameOver)
        {
			panel.gameObject.SetActive(isActive);
        }

        if (isActive == false)
        {
			executeActionButton.SetState(UIExecuteBtnState.OTHERS);
        }
	}

    public void SetBottomUIButtonsActive(bool isActive)
	{
        // An empty array returns early, which gives the same result as an empty loop.
        if (_actionObjects.Length == 0)
            return;

        foreach (var actionGroup in _actionObjects)
        {
			actionGroup.gameObject.SetActive(isActive);
        }
	}
	#endregion

	#region Browsing Mode
	/// <summary>
	/// Returns true only when browsing actually starts. It checks in order that the view is entered
	/// with no start effect, no skill mode, no browsing already, no open popup, a finished
	/// dialogue, the Move phase and an enabled execute button; any failure returns false with no
	/// state changed.
	/// </summary>
	public bool OnBrowsingMode(bool onStage = true)
    {
		if (_isOnStartEffect || IsEntered == false) 
			return false;

		if (_isOnSkillMode) 
			return false;

		if (_isOnBrowsingMode)
			return false;

		if (PopupBase.Popups.Count > 0)
			return false;

		if (DialoguePortraitPopup.Instance.isEnd == false)
			return false;

		if (PhaseManager.Instance.CurrentType == PhaseType.Move)
		{
			if (executeActionButton.IsEnabled)
			{
                if (onStage)
                {
                    // The camera must accept L-stick mode before any flag is set, so a refusal
                    // leaves the view untouched and the caller sees false.
                    var isAble = UnityEngine.Camera.main.GetComponent<CameraControl>().OnLStickMode(true);
                    if (isAble == false) return false;
                }

				_isOnBrowsingMode = true;
				MouseControl.ShowAndHideCursor(true);
				MouseControl.SetCursor(MouseCursorType.Default);
				MouseControl.ToCenter();

				SetBottomUIButtonsActive(false);

				if (onStage)
				{
                    _gamepadDesc.SetDescListGroup((int)GamepadDescGroup.BROWSING);
                }
				else
                {
                    _gamepadDesc.SetDescListGroup((int)GamepadDescGroup.BROWSING_NOT_STAGE);
                }

				return true;
			}
		}

		return false;
	}

    /// <summary>
    /// Must be called with the same onStage value as the matching OnBrowsingMode, since only the
    /// on-stage path restores camera mode.
    /// </summary>
    public void OffBrowsingMode(bool onStage = true)
    {
		// Does nothing unless browsing is on.
		if(_isOnBrowsingMode == false) return;

        if (onStage)
        {
            var isAble = UnityEngine.Camera.main.GetComponent<CameraControl>().OnLStickMode(false);
            // If the camera refuses to leave L-stick mode, browsing stays on and the call can be
            // repeated.
            if (isAble == false) return;
        }

		MouseControl.ShowAndHideCursor(false);

		SetBottomUIButtonsActive(true);

		_isOnBrowsingMode = false;

		_gamepadDesc.SetDescListGroup((int)GamepadDescGroup.ORIGIN);

		// Clearing hover and selection keeps widgets from holding focus left over from the
		// browsing cursor.
		UICamera.hoveredObject = null;
		UICamera.selectedObject = null;
    }
    #endregion

    #region Skill Mode
    /// <summary>
    /// A call matching the current state just runs the callback at once, so callers always get it
    /// back; otherwise the callback is handed to the tween controller. Entering disables the
    /// execute button and quitting re-enables it, and the gamepad hints change only in the Move
    /// phase.
    /// </summary>
    public virtual void OnSkillMode(bool enterOrQuit, Action callback = null)
	{
		if (enterOrQuit == _isOnSkillMode)
		{
			if (callback != null) callback();
			return;
		}

		_isOnSkillMode = enterOrQuit;
		
		if (_isOnSkillMode)
        {
            _stageUITweenController.EnterSkillMode(callback);

            executeActionButton.EnableButton(false);
            if (PhaseManager.Instance.CurrentType == PhaseType.Move)
            {
                _gamepadDesc.SetDescListGroup((int)GamepadDescGroup.SKILLMODE);
            }
        }
		else
        {
            _stageUITweenController.QuitSkillMode(callback);

            executeActionButton.EnableButton(true);
            if (PhaseManager.Instance.CurrentType == PhaseType.Move)
            {
                _gamepadDesc.SetDescListGroup((int)GamepadDescGroup.ORIGIN);
            }
        }
	}

    #region Set Skill Desc
    /// <summary>
    /// Move skills show their area duration and cooldown in two separate slots, each with its own
    /// localized label.
    /// </summary>
    public void SetSkillDesc(MoveSkill refSkill)
	{
		string skillName = refSkill.L10N_Name;
		int costType = (int)CommonMethods.ConvertCostTypeToWorkerType(refSkill.CostType);
		int costValue = refSkill.CostValue;
		int areaDuration = refSkill.AreaDuration;
		int coolTime = refSkill.Cooldown;
		string skillDesc = refSkill.L10N_Desc;
		string areaDefineString = Localization.Get("STRSYS_UI_SKILLCARD_DURATION_USING");
		string cooldownString = Localization.Get("STRSYS_UI_SKILLCARD_DURATION_COOL");
		string skillIcon = refSkill.CardImgIcon;

		_skillDescPopup.SetSkillDescPopupInfo(skillName, costType, costValue, areaDuration, coolTime, skillDesc, areaDefineString, cooldownString, skillIcon);
	}

	public void SetSkillDesc(BattleSkill refSkill)
    {
		string skillName = refSkill.L10N_Name;
		int costType = (int)CommonMethods.ConvertCostTypeToWorkerType(refSkill.CostType);
		int costValue = refSkill.CostValue;
		// Battle skills fold both values into the single duration slot, e.g. CostDuration 2 and
		// Cooldown 3 show 5, with cooldown 0 and an empty cooldown label.
		int areaDuration = refSkill.CostDuration + refSkill.Cooldown;
		int coolTime = 0;
		string skillDesc = refSkill.L10N_Desc;
		string areaDefineString = Localization.Get("STRSYS_UI_SKILLCARD_DURATION_COOL_BSKILL");
		string cooldownString = "";
		string skillIcon = refSkill.CardImgIcon;

		_skillDescPopup.SetSkillDescPopupInfo(skillName, costType, costValue, areaDuration, coolTime, skillDesc, areaDefineString, cooldownString, skillIcon);
	}
    #endregion

    #endregion

    #region Set Token, Gold, Wisp Value
    /// <summary>
    /// Shows this week's income rather than a running total.
    /// </summary>
    public virtual void UpdateGoldText()
	{
		goldInfo.Set(InnManagerOnStage.Instance.ThisWeekIncome, false);
	}
	public void PlayGoldEffect(int varIncrease)
    {
		goldInfo.PlayGoldEffect(varIncrease);
    }


	public virtual void UpdateFMTokenText()
	{
		fmTokenInfo.Set(InnManagerOnStage.Instance.FM_curToken, true);
	}

	/// <summary>
	/// Reuses the gold widget's effect on the token display.
	/// </summary>
	public void PlayFMTokenEffect(int varIncrease)
    {
		fmTokenInfo.PlayGoldEffect(varIncrease);
	}
    #endregion

    #region For Tutorial
	/// <summary>
	/// Enabling also highlights the button; disabling leaves its highlight state unchanged.
	/// </summary>
	public void EnableExecuteBtnForTutorial(bool value)
    {
		executeActionButton.EnableButton(value);
		if (value == true)
			HighlightExecuteBtnForTutorial();
	}

	public void HighlightExecuteBtnForTutorial()
    {
		// Only an enabled button is put into the ACTIVE state.
		if (executeActionButton.IsEnabled == false) return;

		executeActionButton.SetState(UIExecuteBtnState.ACTIVE);
	}
    public void HighlightSkillButtonsForTutorial(int groupID, bool isMoveSkill, bool isActive = true)
    {
        // Find returns null when no skill has the group ID, so ?. gives a null name and no
        // highlight is shown.
        var skillUName = (isMoveSkill) ? SkillManager.Instance.MoveSkills.Find(skill => skill.GroupID == groupID)?.UName
                                : SkillManager.Instance.BattleSkills.Find(skill => skill.GroupID == groupID)?.UName;

        var skillType = (isMoveSkill) ? (int)DoubleCardType.MOVE : (int)DoubleCardType.BATTLE;

        if (string.IsNullOrEmpty(skillUName) == false)
            HighlightButtonsForTutorial(skillType, skillUName, isActive);
    }

    /// <summary>
    /// QUEST and any unmatched type leave pos at Vector3.zero, and the pointer is still shown at
    /// that position.
    /// </summary>
    public void HighlightButtonsForTutorial(int nType, string actionName, bool isActive = true)
    {
		Vector3 pos = Vector3.zero;
        switch (nType)
        {
            case (int)DoubleCardType.MOVE:
				pos = skillCardListForMoveAndBattle.GetSkillCardPos(nType, actionName);
				break;

            case (int)DoubleCardType.BATTLE:
				pos = skillCardListForMoveAndBattle.GetSkillCardPos(nType, actionName);
				break;

            case (int)DoubleCardType.HAPPENING:
				pos = UIHpnCardList.GetHpnCardPos(actionName);
				break;

            case (int)DoubleCardType.QUEST:
				break;
        }

		CommonTutorialEffect.Show(pos, TutorialPointerType.TOP, 1f);
	}
    #endregion
    #region Indicators Set Active
    /// <summary>
    /// Both camps' gauges and the shared background are switched together.
    /// </summary>
    public void SetDoubtGaugesActive(bool isActive)
    {
		CampStatInfo_Seaside.SetDoubtGaugeActive(isActive);
		CampStatInfo_Forest.SetDoubtGaugeActive(isActive);
		doubtGameBg.SetActive(isActive);
    }

	/// <summary>
	/// Activating fills each existing worker's state and AP, then initializes and unlocks the
	/// panel, in that order; deactivating only locks it.
	/// </summary>
	public void SetStaffUIActive(bool isActive)
    {
        if (isActive == true)
        {
			// Walks every worker type from SARA to MAY by enum order, so new types must lie
			// inside that range to appear; types with no worker are skipped.
			for (WorkerType type = WorkerType.SARA; type <= WorkerType.MAY; type++)
            {
				var thisWorker = WorkerManager.Instance.Workers.Find(x => x.WorkerType == type);
                if (thisWorker != null)
                {
					UIStaffInfo.SetWorker(type, thisWorker.WorkerState, thisWorker.CurAP);
				}
			}

			UIStaffInfo.InitUIStaffInfo();
			UIStaffInfo.SetLocked(false);
			return;
		}

		UIStaffInfo.SetLocked(true);
    }

	/// <summary>
	/// Event types outside the three handled cases are ignored.
	/// </summary>
	public void SetEventControllerUIActive(bool isActive, CountEventType countEventType)
    {
        switch (countEventType)
        {
            case CountEventType.SIMPLE_EVENT:
				_simpleEventInfo.SetActiveEventControllerUI(isActive);
				break;

            case CountEventType.BLACKMARKET_EVENT:
				_bkMktEventInfo.SetActiveEventControllerUI(isActive);
				break;

            case CountEventType.BATTLE_EVENT:
				_battleCountEventInfo.SetActiveEventControllerUI(isActive);
				break;
		}
    }
    #endregion
}
