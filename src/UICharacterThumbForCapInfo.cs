/*
 * Shows one guest's portrait in a camp's capacity list, with a room-type style, period markers and
 * the gold total for the day. SetCharacterThumbnail fills _valueVars from the check-in room
 * record, then adds either the facility record or the room-stay record for each period. OnHover
 * passes that array to the visitor tooltip. SetEmpty and SetEmptySuite restyle the slot through
 * SetSuiteSlot. GetRoomLog and GetFacilLog build localized rich-text log lines that
 * SetNameAndReviewText joins into _tooltipDesc; both take the day and period from the free-mode
 * manager or the stage manager, depending on StageView.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Portrait in the capacity list, showing the guest's accumulated spend and stat changes for the
/// day.
/// </summary>
public class UICharacterThumbForCapInfo : CharacterThumbnail
{
	[SerializeField]
	private UILabel _textIncome;

	[SerializeField]
	private UISprite _imgBedIcon;

	[SerializeField]
	private UISprite _imgBackground;

	[SerializeField]
	private UISprite[] _imgTurns;

	[SerializeField]
	private GameObject _objSuiteIcon;

	[SerializeField]
	private bool isOnCheckoutPopup;

	private string _tooltipDesc;

	private bool isFavorite = false;

	private bool isDoubleTip = false;

	/// <summary>
	/// Offset added to the thumbnail's world position when placing the visitor tooltip; at zero the
	/// tooltip sits on the thumbnail itself.
	/// </summary>
	private Vector3 revisingPosition = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Slots: 0 gold, 1 suspicion, 2 fame, 3 operation, 4 service, 5 food; passed as-is to the
	/// hover tooltip.
	/// </summary>
	private int[] _valueVars = new int[6];

	private int TodayTurn
	{
		get
		{
			if (!StageView.Instance.IsFreeMode)
			{
				// First turn number of the day at four turns per day, e.g. day 3 gives 9; adding a
				// period index gives that period's turn.
				return StageManager.Instance.DayCount * 4 - 3;
			}
			// Free mode counts days within the week instead, e.g. the second day of the week gives
			// 5.
			return FM_StageManager.Instance.DayCountOnWeek * 4 - 3;
		}
	}

	/// <summary>
	/// Free mode reads the period from the free-mode stage manager; otherwise it comes from the
	/// stage manager.
	/// </summary>
	private PeriodOfDay CurPeriod => (!StageView.Instance.IsFreeMode) ? StageManager.Instance.CurPeriodOfDay : FM_StageManager.Instance.CurPeriod;

	public override void SetCharacterThumbnail(CharacterInStage character)
	{
		// The base call runs first, and the lines after it override its background; character must
		// not be null because its grade is read right afterwards.
		base.SetCharacterThumbnail(character);
		characterThumbBg.alpha = 1f;
		// Uses the depth variant of the grade background, e.g. NORMAL gives
		// "ui_unitThumb_bg_normal_depth".
		characterThumbBg.spriteName = "ui_unitThumb_bg_" + character.Grade.ToString().ToLower() + "_depth";
		// Fills _valueVars, sets the room styling and writes the gold label before the label is
		// shown.
		SetTooltipDescByUsedInfo(character);
		_textIncome.gameObject.SetActive(value: true);
		// Period markers are hidden here; ShowCheckPeriod turns them back on.
		_imgTurns[0].transform.parent.gameObject.SetActive(value: false);
	}

	public override void SetEmpty()
	{
		base.SetEmpty();
		// Overrides the base class's empty alpha with a slightly stronger 0.25.
		characterThumbBg.alpha = 0.25f;
		_textIncome.gameObject.SetActive(value: false);
		_objSuiteIcon.SetActive(value: false);
		// Dims the bed icon and background to 0.2 with the normal colours.
		SetSuiteSlot(RoomType.NONE);
		_imgTurns[0].transform.parent.gameObject.SetActive(value: false);
	}

	public void SetEmptySuite()
	{
		// SetSuiteSlot(SUITE) turns the icon on, starts its pulse and raises the alphas, so the
		// lines after it must run in this order to undo those parts.
		SetEmpty();
		SetSuiteSlot(RoomType.SUITE);
		_objSuiteIcon.GetComponent<TweenScale>().enabled = false;
		_objSuiteIcon.transform.localScale = Vector3.one;
		// Empty suite slots stop the pulse and reset scale so the icon stays still and muted.
		_objSuiteIcon.GetComponent<UISprite>().color = new Color(0.87058824f, 0.6862745f, 0.69411767f);
		// Replaces the 0.85 and 1 alphas that the SUITE styling just set.
		_imgBackground.alpha = 0.2f;
		_imgBedIcon.alpha = 0.2f;
	}

	public void ShowCheckPeriod(PeriodOfDay period)
	{
		// Marker i stands for period value i; for example, the period with value 1 and four
		// markers gives alphas 1, 1, 0.2, 0.2.
		for (int i = 0; i < _imgTurns.Length; i++)
		{
			// Markers up to and including the given period are lit; later ones are dimmed to 0.2.
			if (period >= (PeriodOfDay)i)
			{
				_imgTurns[i].alpha = 1f;
			}
			else
			{
				_imgTurns[i].alpha = 0.2f;
			}
		}
		// The markers share the first marker's parent, so one switch shows them all.
		_imgTurns[0].transform.parent.gameObject.SetActive(value: true);
	}

	private void SetTooltipDescByUsedInfo(CharacterInStage visitor)
	{
		// Assumes the room tile and its check-in record exist; Value throws if the record is
		// missing.
		RoomTile roomTile = InnTileManager.Instance.FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);
		// The base record is the one stored for the guest's check-in period.
		UsingInfoAtRoom usingInfoAtRoom = roomTile.FindUsingInfoAtRoom(visitor.SpawnID, visitor.CheckInPeriod).Value;
		// Totals start from the check-in record and are overwritten, so repeated calls never
		// double-count.
		_valueVars[0] = usingInfoAtRoom.totalCharge;
		_valueVars[1] = usingInfoAtRoom.varDoubt;
		_valueVars[2] = usingInfoAtRoom.varFame;
		_valueVars[3] = usingInfoAtRoom.varAbilOper;
		_valueVars[4] = usingInfoAtRoom.varAbilServ;
		_valueVars[5] = usingInfoAtRoom.varAbilFood;
		SetSuiteSlot(roomTile.RoomType);
		// Each period adds either facility usage or, if none, the room stay; facility use wins
		// when both are flagged.
		for (PeriodOfDay periodOfDay = PeriodOfDay.MORNING; periodOfDay <= PeriodOfDay.NIGHT; periodOfDay = (PeriodOfDay)((int)periodOfDay + 1))
		{
			// A period whose facility record is missing is logged and skipped; it does not fall
			// back to the room stay.
			if (visitor.UsedFacilTile((int)periodOfDay))
			{
				UsingInfoAtFacil? usingInfoAtFacil = InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos((int)periodOfDay), (int)visitor.Camp).FindUsingInfoAtFacil(visitor.SpawnID, periodOfDay);
				if (!usingInfoAtFacil.HasValue)
				{
					Debug.Log($"UsingInfo_Facil Error: Null - {visitor.CharName} {periodOfDay}({(int)periodOfDay})");
					continue;
				}
				UsingInfoAtFacil facilUse = InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos((int)periodOfDay), (int)visitor.Camp).FindUsingInfoAtFacil(visitor.SpawnID, periodOfDay).Value;
				_valueVars[0] += facilUse.totalCharge;
				_valueVars[1] += facilUse.varDoubt;
				_valueVars[2] += facilUse.varFame;
				_valueVars[3] += facilUse.varAbilOper;
				_valueVars[4] += facilUse.varAbilServ;
				_valueVars[5] += facilUse.varAbilFood;
			}
			else if (visitor.StayedRoomTile((int)periodOfDay))
			{
				// Value throws if the room has no record for a period the guest is flagged as
				// having stayed in.
				usingInfoAtRoom = roomTile.FindUsingInfoAtRoom(visitor.SpawnID, periodOfDay).Value;
				_valueVars[0] += usingInfoAtRoom.totalCharge;
				_valueVars[1] += usingInfoAtRoom.varDoubt;
				_valueVars[2] += usingInfoAtRoom.varFame;
				_valueVars[3] += usingInfoAtRoom.varAbilOper;
				_valueVars[4] += usingInfoAtRoom.varAbilServ;
				_valueVars[5] += usingInfoAtRoom.varAbilFood;
			}
		}
		// Only gold is shown on the label, e.g. a check-in charge of 30 plus a facility charge of
		// 12 gives "42"; the other five totals reach only the tooltip.
		_textIncome.text = _valueVars[0].ToString();
	}

	private void SetSuiteSlot(RoomType roomType)
	{
		switch (roomType)
		{
		// An unoccupied slot uses the plain colours at 0.2 alpha and hides the suite icon.
		case RoomType.NONE:
			_imgBedIcon.color = UIColor.Brown400;
			_imgBackground.color = Color.white;
			_objSuiteIcon.SetActive(value: false);
			_imgBackground.alpha = 0.2f;
			_imgBedIcon.alpha = 0.2f;
			break;
		// A suite gets the unique colour on bed, background and icon, and its scale pulse is
		// enabled.
		case RoomType.SUITE:
			_imgBedIcon.color = UIColor.CharUnique;
			_imgBackground.color = UIColor.CharUnique;
			_objSuiteIcon.SetActive(value: true);
			_imgBackground.alpha = 0.85f;
			_imgBedIcon.alpha = 1f;
			_objSuiteIcon.GetComponent<TweenScale>().enabled = true;
			_objSuiteIcon.GetComponent<UISprite>().color = UIColor.CharUnique;
			break;
		default:
			// Only room types 0 to 2 get the ordinary occupied look; any other value leaves the
			// previous styling.
			if (roomType >= RoomType.STANDARD && roomType <= RoomType.SUITE)
			{
				_imgBedIcon.color = UIColor.Brown400;
				_imgBackground.color = Color.white;
				_objSuiteIcon.SetActive(value: false);
				_imgBackground.alpha = 0.65f;
				_imgBedIcon.alpha = 0.65f;
			}
			break;
		}
	}

	public void OnHover(bool state)
	{
		// Hovering and leaving do nothing while no character is set.
		if (!(refCharacter == null))
		{
			if (state)
			{
				VisitorToolTip.Instance.Show(refCharacter, _valueVars, new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y, base.gameObject.transform.position.z) + revisingPosition);
			}
			else
			{
				VisitorToolTip.Instance.Hide();
			}
		}
	}

	private void OnPress(bool isPressed)
	{
		if (isPressed && refCharacter != null)
		{
			CharacterInfoToolTip.Instance.Show(refCharacter, base.transform.position);
		}
	}

	private string GetRoomLog(CharacterInStage visitor)
	{
		string roomLog = "";
		// The guest must be a visitor of some room tile in its camp; otherwise roomTile is null
		// and the call below throws.
		RoomTile roomTile = ((visitor.Camp == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea).RoomTiles.Find((RoomTile x) => x.Visitors.Exists((CharacterInStage y) => y == visitor));
		for (PeriodOfDay periodOfDay = PeriodOfDay.MORNING; periodOfDay <= PeriodOfDay.NIGHT; periodOfDay = (PeriodOfDay)((int)periodOfDay + 1))
		{
			UsingInfoAtRoom? usingInfoAtRoom = roomTile.FindUsingInfoAtRoom(visitor.SpawnID, periodOfDay);
			if (!usingInfoAtRoom.HasValue)
			{
				continue;
			}
			UsingInfoAtRoom roomUse = usingInfoAtRoom.Value;
			int todayTurn = TodayTurn;
			// Only check-in records produce a line; other room records for the guest are skipped.
			if (!roomUse.isCheckIn)
			{
				continue;
			}
			// Turn shown is the day's first turn plus the period index.
			string checkInLine = string.Format(Localization.Get("STRSYS_UI_STAGE_TILELOG_CHECKINN"), todayTurn + (int)periodOfDay);
			roomLog += checkInLine;
			string goldLabel = Localization.Get("STRSYS_UI_STAGE_TODAYLOG_GOLD");
			string goldPart = $"{goldLabel}<color=#{ColorUtility.ToHtmlStringRGB(UIColor.Yellow)}>+{roomUse.totalCharge}</color> ";
			sbyte varFame = roomUse.varFame;
			string famePart = "";
			if (varFame != 0)
			{
				// The bracketed fame token carries M for the mountain camp and S otherwise, and
				// ReplaceToRichText converts it together with the gold part.
				famePart = famePart + " [FAME_" + ((visitor.Camp == CampType.MOUNTAIN) ? "M" : "S") + "] " + TextEffect.AddPlusSign(varFame);
			}
			// Room lines are appended without a newline, while facility lines below start with
			// one.
			roomLog = roomLog + " " + UITextReplacer.ReplaceToRichText(goldPart + famePart);
		}
		return roomLog;
	}

	private string GetFacilLog(CharacterInStage visitor)
	{
		string facilLog = "";
		// Reads only the first facility tile whose visitor list contains the guest.
		FacilTile facilTile = ((visitor.Camp == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea).FacilTiles.Find((FacilTile x) => x.Visitors.Exists((CharacterInStage y) => y == visitor));
		Debug.Log("-> 이 방식으로 하면, 한 사람이 여러 개 시설을 이용했을 때 값이 제대로 출력안됨(방문시설 중 List 제일 위에 있는 시설의 정보만 받아옴");
		if (facilTile == null)
		{
			// A guest with no facility tile gives an empty log.
			return facilLog;
		}
		// Outside the checkout popup the current period is skipped, so only completed periods are
		// listed.
		for (PeriodOfDay periodOfDay = PeriodOfDay.MORNING; periodOfDay <= CurPeriod; periodOfDay = (PeriodOfDay)((int)periodOfDay + 1))
		{
			if (!isOnCheckoutPopup && periodOfDay == CurPeriod)
			{
				break;
			}
			UsingInfoAtFacil? usingInfoAtFacil = facilTile.FindUsingInfoAtFacil(visitor.SpawnID, periodOfDay);
			if (!usingInfoAtFacil.HasValue)
			{
				continue;
			}
			UsingInfoAtFacil facilUse = usingInfoAtFacil.Value;
			int todayTurn = TodayTurn;
			// The facility's display name is looked up by the build ID stored in the usage record.
			string useFacilLine = string.Format(Localization.Get("STRSYS_UI_STAGE_TILELOG_USEFACIL"), todayTurn + (int)periodOfDay) + " <color=#" + ColorUtility.ToHtmlStringRGB(UIColor.SecondaryLight) + ">" + InnTileManager.Instance.FindFacilTileAtStage(facilUse.buildID).L10N_Name + "</color>";
			facilLog = facilLog + "\n" + useFacilLine;
			string goldLabel = Localization.Get("STRSYS_UI_STAGE_TODAYLOG_GOLD");
			facilLog = facilLog + " " + UITextReplacer.ReplaceToRichText($"{goldLabel}<color=#{ColorUtility.ToHtmlStringRGB(UIColor.Yellow)}>+{facilUse.totalCharge}</color>");
		}
		return facilLog;
	}

	/// <summary>
	/// Both overloads behave the same way: in the morning they clear isDoubleTip, and in other
	/// periods nothing changes.
	/// </summary>
	private void SetUsingInfoIcon(CharacterInStage character, RoomTile roomTile)
	{
		if (CurPeriod == PeriodOfDay.MORNING)
		{
			isDoubleTip = false;
		}
	}

	private void SetUsingInfoIcon(CharacterInStage character, FacilTile facilTile)
	{
		if (CurPeriod == PeriodOfDay.MORNING)
		{
			isDoubleTip = false;
		}
	}

	private void SetNameAndReviewText(CharacterInStage character, bool isInRoom)
	{
		// Cleared first, so each call rebuilds the text with the room log before the facility log.
		_tooltipDesc = "";
		_tooltipDesc += GetRoomLog(character);
		_tooltipDesc += GetFacilLog(character);
	}
}
