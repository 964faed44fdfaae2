/*
 * Keeps one camp's status panel in sync with its stage stats: the suspicion gauge and its change
 * label, the capacity dots and count, and the gold, fame and suspicion income labels. Init must
 * run first on each stage. It seeds the cached suspicion and capacity that later updates diff
 * against. Each later update compares new values with the cached ones to decide whether to show
 * change labels and play pulses, camera and sound effects. Fame data comes from the manager's
 * mountain stats for CampType.MOUNTAIN and from the seaside stats for any other camp.
 */
using UnityEngine;

public class UICampStatusInfo : MonoBehaviour
{
	public CampType camp;

	public UILabel lab_doubt;

	public UILabel lab_doubt_var;

	public UILabel lab_capacity;

	[SerializeField]
	private UICampStatCapacityDot[] _uiCapacityDots;

	[SerializeField]
	private UICampStatCapacityDot _uiCapacitySuiteDot;

	[SerializeField]
	private UIGrid _uiCapacityDotGrid;

	[SerializeField]
	private UICampStatusIncome _incomeGold;

	[SerializeField]
	private UICampStatusIncome _incomeDoubt;

	[SerializeField]
	private UICampStatusIncome _incomeFame;

	[SerializeField]
	private UISprite gaugeDoubtDummy;

	[SerializeField]
	private UICampStatusFame _statFame;

	[SerializeField]
	private Animator animDoubt;

	[SerializeField]
	private UISprite damageBg;

	[SerializeField]
	private GameObject statusGroup;

	[SerializeField]
	private UISprite[] imgSuspicionMeters;

	private int _curDoubt;

	private int _curCapacity;

	private int _maxCapacity;

	private Vector3 _originDoubtPos;

	/// <summary>
	/// While false, the next UpdateDoubtUI only sets the gauge and a percentage, then skips the
	/// change label and all effects.
	/// </summary>
	private bool _didFirstDoubtUpdate = false;

	private bool _isFirstFameUpdateWhenStageInit = true;

	private void Start()
	{
		_originDoubtPos = animDoubt.transform.localPosition;
	}

	public void Init(CampStatOnStage refCampStat)
	{
		lab_doubt_var.gameObject.SetActive(false);
		ShowChangeAllUncollectedUI();
		_curDoubt = refCampStat.CurDoubt;
		_curCapacity = refCampStat.CurCapacity_Common;
		_maxCapacity = refCampStat.MaxCapacity_Common;
		// Reset so the UpdateDoubtUI call below counts as the first one and plays nothing for the
		// starting value.
		_didFirstDoubtUpdate = false;
		UpdateDoubtUI(refCampStat.CurDoubt, refCampStat.MaxDoubt);
		UpdateFameUI(animateUI: false, isByGetToken: false, 0);
		UpdateCapacityUI(refCampStat);
		foreach (UISprite meter in imgSuspicionMeters)
		{
			meter.transform.parent.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Uses the same dot rules as UpdateCapacityUI but leaves _curCapacity untouched and never
	/// plays the scale pulse.
	/// </summary>
	public void RefreshInfoForFmNextWeek(CampStatOnStage refCampStat)
	{
		_maxCapacity = refCampStat.MaxCapacity_Common;
		lab_capacity.text = $"{refCampStat.CurCapacity_All}/{refCampStat.MaxCapacity_All}";
		for (int i = 0; i < _uiCapacityDots.Length; i++)
		{
			if (i >= _maxCapacity)
			{
				_uiCapacityDots[i].SetState(-1);
			}
			else if (i < refCampStat.CurCapacity_Common)
			{
				_uiCapacityDots[i].SetState(1);
			}
			else
			{
				_uiCapacityDots[i].SetState(0);
			}
		}
		if (refCampStat.MaxCapacity_Suite == 0)
		{
			_uiCapacitySuiteDot.SetState(-1);
		}
		else if (refCampStat.IsNoVacancy_Suite)
		{
			_uiCapacitySuiteDot.SetState(1);
		}
		else
		{
			_uiCapacitySuiteDot.SetState(0);
		}
		_uiCapacityDotGrid.Reposition();
	}

	private void ShowChangeGoldUI(int varIncome)
	{
		if (varIncome != 0)
		{
			_incomeGold.SetLabelIncome(varIncome);
		}
		else
		{
			_incomeGold.HideIncome();
		}
	}

	private void ShowChangeDoubtUI(int varDoubt)
	{
		if (varDoubt != 0)
		{
			_incomeDoubt.SetLabelIncome(varDoubt);
		}
		else
		{
			_incomeDoubt.HideIncome();
		}
	}

	private void ShowChangeFameUI(int varFame)
	{
		int maxFameOnTier = ((camp == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou.CurFameMaxValueOnTier : InnManagerOnStage.Instance.CampStat_Sea.CurFameMaxValueOnTier);
		// Both branches pass the change, zero included, to _statFame with the current tier's
		// maximum fame; only the income label is hidden on zero.
		if (varFame != 0)
		{
			_statFame.SetFameIncomeValue(varFame, maxFameOnTier);
			_incomeFame.SetLabelIncome(varFame);
		}
		else
		{
			_incomeFame.HideIncome();
			_statFame.SetFameIncomeValue(varFame, maxFameOnTier);
		}
	}

	public void ShowChangeAllUncollectedUI(int varIncome = 0, int varFame = 0, int varDoubt = 0)
	{
		ShowChangeGoldUI(varIncome);
		ShowChangeFameUI(varFame);
		ShowChangeDoubtUI(varDoubt);
	}

	public void ShowChangeUncollectedGoldUI(int varIncome)
	{
		ShowChangeGoldUI(varIncome);
	}

	public void UpdateFameUI(bool animateUI, bool isByGetToken, int variable)
	{
		var fameInfos = ((camp == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou.FameInfos : InnManagerOnStage.Instance.CampStat_Sea.FameInfos);
		_statFame.SetFameValue(camp, fameInfos, animateUI, isByGetToken, variable);
		if (_isFirstFameUpdateWhenStageInit)
		{
			_isFirstFameUpdateWhenStageInit = false;
		}
	}

	public void RefreshFameUIWhenUpgrade()
	{
		var fameInfos = ((camp == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou.FameInfos : InnManagerOnStage.Instance.CampStat_Sea.FameInfos);
		_statFame.RefreshFameValue(fameInfos);
	}

	public void UpdateDoubtUI(int currentDoubt, int maxDoubt)
	{
		lab_doubt.GetComponent<UIShowToolip>().tooltipDesc = $"{Localization.Get("STRSYS_UI_TERM_DOUBT")} {currentDoubt}/{maxDoubt}";
		// First-call example: 30 of 120 fills the gauge to 0.25 and shows "25 %" by integer
		// division. Later calls show "30/120" instead.
		float fillAmount = (float)currentDoubt / (float)maxDoubt;
		gaugeDoubtDummy.fillAmount = fillAmount;
		if (!_didFirstDoubtUpdate)
		{
			lab_doubt.text = $"{currentDoubt * 100 / maxDoubt} %";
			_didFirstDoubtUpdate = true;
			return;
		}
		int integratedDoubtVar = currentDoubt - _curDoubt;
		// A still-visible change label is folded in. At 10, a move to 13 shows +3; a drop to 11
		// before it fades gives -2 + 3 and shows +1. Convert.ToInt32 accepts the leading plus
		// sign.
		if (lab_doubt_var.gameObject.activeSelf)
		{
			integratedDoubtVar += System.Convert.ToInt32(lab_doubt_var.text);
			lab_doubt_var.gameObject.SetActive(value: false);
		}
		lab_doubt.text = $"{currentDoubt}/{maxDoubt}";
		_curDoubt = currentDoubt;
		if (integratedDoubtVar == 0)
		{
			return;
		}
		lab_doubt_var.text = ((integratedDoubtVar > 0) ? $"+{integratedDoubtVar}" : $"{integratedDoubtVar}");
		lab_doubt_var.gameObject.SetActive(value: true);
		TweenAlpha doubtVarTween = lab_doubt_var.GetComponent<TweenAlpha>();
		if ((bool)doubtVarTween)
		{
			// The label hides itself when its fade ends, which closes the folding window above.
			doubtVarTween.SetOnFinished(delegate
			{
				lab_doubt_var.gameObject.SetActive(value: false);
			});
		}
		// A rise flashes the damage background, plays the hurt camera effect if the main camera
		// has CameraControl, and plays the rise sound. A fall only plays the drop sound.
		if (integratedDoubtVar > 0)
		{
			damageBg.gameObject.SetActive(value: true);
			damageBg.GetComponent<TweenAlpha>().SetOnFinished(delegate
			{
				damageBg.gameObject.SetActive(value: false);
			});
			CameraControl cameraControl = Camera.main.GetComponent<CameraControl>();
			if ((bool)cameraControl)
			{
				cameraControl.PlayCameraEffect(CameraEffectType.HURT);
			}
			SoundManager.Instance.PlaySoundByName("sfx_doubtUp");
		}
		else
		{
			SoundManager.Instance.PlaySoundByName("sfx_doubtDown");
		}
	}

	public void UpdateCapacityUI(CampStatOnStage refCampStat)
	{
		// Taken before _curCapacity is overwritten below, so it is the change since the last
		// redraw.
		int capacityDelta = refCampStat.CurCapacity_Common - _curCapacity;
		_maxCapacity = refCampStat.MaxCapacity_Common;
		lab_capacity.text = $"{refCampStat.CurCapacity_All}/{refCampStat.MaxCapacity_All}";
		// Dot states are -1 past the common maximum, 1 for occupied and 0 for free. With max 4,
		// current 2 and six dots, dots 0-1 get 1, 2-3 get 0 and 4-5 get -1. The label shows the
		// _All totals while the dots use common counts.
		for (int i = 0; i < _uiCapacityDots.Length; i++)
		{
			if (i >= _maxCapacity)
			{
				_uiCapacityDots[i].SetState(-1);
			}
			else if (i < refCampStat.CurCapacity_Common)
			{
				_uiCapacityDots[i].SetState(1);
			}
			else
			{
				_uiCapacityDots[i].SetState(0);
			}
		}
		// The suite dot gets -1 when the camp has no suite, 1 when it has no vacancy, and 0
		// otherwise.
		if (refCampStat.MaxCapacity_Suite == 0)
		{
			_uiCapacitySuiteDot.SetState(-1);
		}
		else if (refCampStat.IsNoVacancy_Suite)
		{
			_uiCapacitySuiteDot.SetState(1);
		}
		else
		{
			_uiCapacitySuiteDot.SetState(0);
		}
		_uiCapacityDotGrid.Reposition();
		_curCapacity = refCampStat.CurCapacity_Common;
		if (capacityDelta != 0)
		{
			TextEffect.PlayScaleAnim(lab_capacity);
		}
	}

	public void ShowCapacityInfo()
	{
		// Opens the log only in the Move phase, before that phase has executed, and while no card
		// or tile skill is in progress.
		if (PhaseManager.Instance.CurrentType != PhaseType.Move || PhaseManager.Instance.CurrentPhase.HasExecuted || SkillManager.Instance.IsCardInProgress || SkillManager.Instance.IsTileInProgress || SkillManager.Instance.IsTileInProgress)
		{
			return;
		}
		StageView.Instance.OpenMenuPopup(StageMenuTab.TODAY_LOG);
		StageMenuPopup.Instance.SetSubTab(camp);
	}

	public void SetDoubtGaugeActive(bool isActive)
	{
		// Showing tweens the status group back to the local origin over 0.15 s. Hiding moves it to
		// +320 on x for SEASIDE or -320 otherwise within 0.01 s.
		Vector3 value = new Vector3(0f, 0f, 0f);
		if (isActive)
		{
			animDoubt.gameObject.SetActive(value: true);
			TweenPosition.Begin(statusGroup, 0.15f, value);
			return;
		}
		animDoubt.gameObject.SetActive(value: false);
		TweenPosition.Begin(statusGroup, 0.01f, new Vector3((camp == CampType.SEASIDE) ? 320f : -320f, 0f, 0f));
	}
}
