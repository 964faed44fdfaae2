/*
 * Drives the balloons and markers above a character: the enter-inn balloon with its icons and
 * suite icon, the battle-ready mark, the can't-enter image, the quest mark and the
 * unique-character mark. InitIndicator positions these from the character's camp and the size
 * passed in by the HUD, picks the balloon background, then calls UpdateUI; later UpdateUI calls
 * refresh visibility, alpha and icons from the character's current state. While enabled, a
 * coroutine cycles the balloon icon through the list built by GetBalloonIconName.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using UnityEngine;

public class CharacterHUDIndicator : MonoBehaviour
{
	public UI2DSprite battleReady;

	public UISprite cantEnterImg;

	public UISprite enterInn;

	public UISprite enterInnIcon;

	public UISprite enterInnSuiteIcon;

	public GameObject questChar;

	[SerializeField]
	private float _yOfHpnCardMargin = 28f;

	public UISprite uniqueCharMark;

	private float _questMarkPosX;

	private float _questMarkPosY;

	private List<string> _enterInnIconList;

	[SerializeField]
	private MMFeedbacks _enterReadyFeedback;

	public void InitIndicator(CharacterInStage target, float targetWidth, float targetHeight)
	{
		enterInn.gameObject.SetActive(value: false);
		battleReady.gameObject.SetActive(value: false);
		// Seaside units get the quest mark on the right and others on the left, opposite the
		// balloon; with width 36 the x offset is 28 or −28.
		_questMarkPosX = ((target.Camp == CampType.SEASIDE) ? (targetWidth - 8f) : (0f - targetWidth + 8f));
		// The quest mark sits half a balloon height plus 4 above the indicator height, for example
		// 48 + 50/2 + 4 = 77 for a 50-high balloon.
		_questMarkPosY = targetHeight + enterInn.height / 2 + 4;
		switch (target.Camp)
		{
		// Mountain units show the balloon on the right, flipped horizontally, with the suite icon
		// at positive x; seaside units mirror all three to the left, and other camps keep whatever
		// positions they already had.
		case CampType.MOUNTAIN:
			battleReady.transform.localPosition = new Vector3(0f, targetHeight + 12f, 0f);
			enterInn.transform.localPosition = new Vector3(targetWidth, targetHeight, 0f);
			enterInn.flip = UIBasicSprite.Flip.Horizontally;
			enterInnSuiteIcon.transform.localPosition = new Vector3(Mathf.Abs(enterInnSuiteIcon.transform.localPosition.x), enterInnSuiteIcon.transform.localPosition.y, 0f);
			break;
		case CampType.SEASIDE:
			battleReady.transform.localPosition = new Vector3(0f, targetHeight + 12f, 0f);
			enterInn.transform.localPosition = new Vector3(0f - targetWidth, targetHeight, 0f);
			enterInn.flip = UIBasicSprite.Flip.Nothing;
			enterInnSuiteIcon.transform.localPosition = new Vector3(0f - Mathf.Abs(enterInnSuiteIcon.transform.localPosition.x), enterInnSuiteIcon.transform.localPosition.y, 0f);
			break;
		}
		if (target.IsInGroup)
		{
			enterInn.spriteName = "stage_unit_indicator_bg_group";
			enterInnIcon.color = UIColor.DarkBrown;
		}
		else if (target.ActionController.SupFXsOnUnit?.Exists((SupportEffect x) => x.SupType == SupportType.U_WANNABUY_AE) ?? false)
		{
			enterInn.spriteName = "stage_unit_indicator_bg_anise";
			enterInnIcon.color = UIColor.Anise800;
		}
		else
		{
			enterInn.spriteName = "stage_unit_indicator_bg";
			enterInnIcon.color = UIColor.DarkBrown;
		}
		if (target.ActionController.MarkedQuestsOnUnit.Count > 0)
		{
			questChar.transform.localPosition = new Vector3(_questMarkPosX, targetHeight, 0f);
		}
		else
		{
			questChar.SetActive(value: false);
		}
		if (target.Grade == CharacterGrade.UNIQUE && target.HasUniqueHpn)
		{
			float uniqueMarkPosX = ((target.Camp == CampType.SEASIDE) ? (targetWidth - 8f) : (0f - targetWidth + 8f));
			uniqueCharMark.transform.localPosition = new Vector3(uniqueMarkPosX, targetHeight + enterInn.height / 2, 0f);
		}
		else
		{
			uniqueCharMark.gameObject.SetActive(value: false);
		}
		UpdateUI(target);
	}

	public void UpdateUI(CharacterInStage target)
	{
		// The balloon follows WantToEnter and the battle-ready mark follows ReadyToBattle; the
		// branches below may override the balloon's visibility.
		enterInn.gameObject.SetActive(target.WantToEnter);
		battleReady.gameObject.SetActive(target.ReadyToBattle);
		if (target.WantToEnter)
		{
			_enterInnIconList = GetBalloonIconName(target);
			enterInnIcon.spriteName = _enterInnIconList[0];
			enterInnSuiteIcon.gameObject.SetActive(target.WantSuite);
			if (target.WantSuite)
			{
				CampStatOnStage campStatOnStage = ((target.Camp == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea);
				// The suite icon dims to 0.4 when the camp has no suite capacity at all or has no
				// suite vacancy, and is fully opaque otherwise.
				if (campStatOnStage.MaxCapacity_Suite == 0)
				{
					enterInnSuiteIcon.alpha = 0.4f;
				}
				else
				{
					enterInnSuiteIcon.alpha = ((!campStatOnStage.IsNoVacancy_Suite) ? 1f : 0.4f);
				}
			}
			if (target.ReadyToEnter)
			{
				// A unit that is both ready to enter and ready to battle hides the balloon; ready
				// to enter alone keeps it and plays the ready feedback.
				if (target.ReadyToBattle)
				{
					enterInn.gameObject.SetActive(value: false);
				}
				else
				{
					enterInn.gameObject.SetActive(value: true);
					_enterReadyFeedback.gameObject.SetActive(value: true);
					_enterReadyFeedback.PlayFeedbacks();
				}
			}
			else
			{
				_enterReadyFeedback.gameObject.SetActive(value: false);
				// When not yet ready, the balloon pops in from half size to full over 0.1 seconds
				// on every UpdateUI call, and the ready feedback is switched off.
				enterInn.transform.localScale = Vector3.one * 0.5f;
				enterInn.gameObject.LeanScale(new Vector3(1f, 1f), 0.1f);
				enterInn.gameObject.SetActive(value: true);
			}
		}
		UpdateQuestMarkerOnUnit(target);
		UpdateUniqueHpnMarkerOnUnit(target);
	}

	private IEnumerator PlayEnterInnIcon()
	{
		int i = 0;
		// Cycles icons every 0.8 seconds, for example 0, 1, 2, 0 for three icons; the loop ends,
		// and stays ended until the next enable, as soon as the list is null or has fewer than two
		// entries when it is checked.
		while (_enterInnIconList != null && _enterInnIconList.Count > 1)
		{
			enterInnIcon.spriteName = _enterInnIconList[i % _enterInnIconList.Count];
			i = (i + 1) % _enterInnIconList.Count;
			yield return new WaitForSeconds(0.8f);
		}
	}

	private void OnEnable()
	{
		StartCoroutine(PlayEnterInnIcon());
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	private void UpdateQuestMarkerOnUnit(CharacterInStage target)
	{
		questChar.SetActive(target.ActionController.MarkedQuestsOnUnit.Exists((Quest x) => x.State == QuestState.IN_PROGRESS));
		if (questChar.activeSelf)
		{
			questChar.transform.localPosition = new Vector3(_questMarkPosX, _questMarkPosY, 0f);
			// With the quest mark shown, the unique mark is moved below it by _yOfHpnCardMargin
			// (28 by default) so the two do not overlap.
			if (uniqueCharMark.gameObject.activeSelf)
			{
				uniqueCharMark.transform.localPosition = new Vector3(_questMarkPosX, _questMarkPosY - _yOfHpnCardMargin, 0f);
			}
		}
	}

	private void UpdateUniqueHpnMarkerOnUnit(CharacterInStage target)
	{
		if (target.Grade == CharacterGrade.UNIQUE && target.HasUniqueHpn)
		{
			uniqueCharMark.gameObject.SetActive(value: true);
			bool isDimmed = false;
			PeriodOfDay periodOfDay = ((!StageView.Instance.IsFreeMode) ? StageManager.Instance.CurPeriodOfDay : FM_StageManager.Instance.CurPeriod);
			// The unique mark dims to 0.25 when the unit doesn't want to enter, is passing by, or
			// is ready to enter at night; otherwise it is fully opaque.
			if (!target.WantToEnter)
			{
				isDimmed = true;
			}
			else if (target.BeGoPast || (periodOfDay == PeriodOfDay.NIGHT && target.ReadyToEnter))
			{
				isDimmed = true;
			}
			uniqueCharMark.alpha = (isDimmed ? 0.25f : 1f);
		}
	}

	public void SetBalloonAlpha(float toAlpha)
	{
		enterInn.alpha = toAlpha;
		battleReady.alpha = toAlpha;
	}

	private List<string> GetBalloonIconName(CharacterInStage target)
	{
		string[] promoSupFxNames = new string[4] { "sup_PromoteAttrUpSara", "sup_BuskerAttrUpBami", "sup_PioneerFestA", "sup_PioneerFestB" };
		List<string> iconNames = new List<string>();
		// Units of the JUST_NOSTAY type only get the check icon; all others get an optional
		// promotion icon, an optional facility icon, and always end with either the stock or the
		// bed icon, so the list holds one to three entries and UpdateUI shows its first entry
		// first.
		if (target.NoStayType == NoStayType.JUST_NOSTAY)
		{
			iconNames.Add("icon_check");
		}
		else
		{
			if (target.ActionController.SupFXsOnUnit?.Exists((SupportEffect x) => System.Array.Exists(promoSupFxNames, (string y) => y == x.UName)) ?? false)
			{
				iconNames.Add("icon_promotion");
			}
			if (!string.IsNullOrEmpty(target.FacilityIDToWant))
			{
				FacilTile facilTile = InnTileManager.Instance.FindFacilTileAtStage(target.FacilityIDToWant);
				if (facilTile != null)
				{
					// The facility icon is added only when the wanted facility is found on the
					// stage, and its name is "icon_" plus the table's icon image name.
					iconNames.Add("icon_" + TableDataManager.Instance.FindFacilTileData(facilTile.UName).iconImgName);
				}
			}
			if (target.ActionController.SupFXsOnUnit?.Exists((SupportEffect x) => x.SupType == SupportType.U_WANNABUY_AE) ?? false)
			{
				iconNames.Add("icon_stock");
			}
			else
			{
				iconNames.Add("common_icon_bed");
			}
		}
		return iconNames;
	}

	public void SetCantEnterImg(bool isTrue)
	{
		cantEnterImg.gameObject.SetActive(isTrue);
	}
}
