/*
 * Fills one weekly-reward shop card from a reward record and handles buying it. SetShopItem either
 * hides the card and sets IsEmpty, or writes the title, cost and camp visuals, resets the bought
 * look, and then hands off by reward type to one SetWrItemInfos_ method. That method decides which
 * of the effect icon, capacity badge and stat graphs are shown. The slot index stored by
 * SetShopItem is what ClickToBuy later passes to FM_StageManager, so SetShopItem must run before
 * the buy button is used. After a purchase the card takes the bought look and asks
 * GameResultPopup_FM to refresh its tokens and shop items.
 */
using TMPro;
using UnityEngine;

public class UIGameResultShopItem_FM : MonoBehaviour
{
	[SerializeField]
	private UILabel _labelType;

	[SerializeField]
	private UIButton _btnBuy;

	[SerializeField]
	private UILabel _labelCost;

	[SerializeField]
	private UISprite _imgCamp;

	[SerializeField]
	private UISprite _imgRibbon;

	[SerializeField]
	private UISprite _imgFooterBg;

	[SerializeField]
	private GameObject _objBought;

	[SerializeField]
	private UILabel _labelFamePointS;

	[SerializeField]
	private UILabel _labelFamePointM;

	[SerializeField]
	private GameObject _objFamePointS;

	[SerializeField]
	private GameObject _objFamePointM;

	[SerializeField]
	private UIGrid _gridFamePoints;

	[SerializeField]
	private UISprite _imgWrItem;

	[SerializeField]
	private UILabel _labelInnTileName;

	[SerializeField]
	private UILabel _labelCapacity;

	[SerializeField]
	private UISprite _imgEffectIcon;

	[SerializeField]
	private TMP_Text _labelEffectValue;

	[SerializeField]
	private GameObject _objCapacity;

	[SerializeField]
	private GameObject _objEffectIcon;

	[SerializeField]
	private GameObject _objTileStatGraph;

	[SerializeField]
	private UIGrid _gridWrEffects;

	[SerializeField]
	private BoardTileStatGraph _statGraphCur;

	[SerializeField]
	private BoardTileStatGraph _statGraphNext;

	/// <summary>
	/// Set on every SetShopItem call, including empty ones, because it is stored before the reward
	/// type is checked.
	/// </summary>
	private int _nIndex;

	/// <summary>
	/// True only while the last SetShopItem call received the ERROR reward type.
	/// </summary>
	private bool _isEmpty;

	public bool IsEmpty => _isEmpty;

	/// <summary>
	/// Weekly reward card. nIndex is the reward's slot used for the token check and the purchase.
	/// </summary>
	public void SetShopItem(FmWeeeklyRewardInfos rewardInfos, int nIndex)
	{
		_nIndex = nIndex;
		// NONE hides the card and marks it empty, and no other fields are touched.
		if (rewardInfos.wrType == WrCompoType.ERROR)
		{
			Debug.Log("Empty Shop Item on Weekly Reward");
			base.gameObject.SetActive(value: false);
			_isEmpty = true;
			return;
		}
		base.gameObject.SetActive(value: true);
		_isEmpty = false;
		// For ROOM and FACIL the title is picked by whether the tile space is a room space,
		// matching the layout chosen later.
		_labelType.text = GetItemTitle(rewardInfos.wrType, rewardInfos.refValue1, rewardInfos.refValue2, rewardInfos.camp);
		_labelCost.text = rewardInfos.tokenCost.ToString();
		_imgCamp.spriteName = DICommonResourceNames.GetSpriteCampIconName(rewardInfos.camp);
		_imgWrItem.spriteName = rewardInfos.cardIllust;
		// Reused cards are reset to the unbought look before they are filled in.
		SetShopItemToBoughtState(isBought: false);
		// A camp other than the three cases below leaves the ribbon, footer and fame badges as the
		// card's previous contents left them.
		switch (rewardInfos.camp)
		{
		case CampType.MOUNTAIN:
			_imgRibbon.color = UIColor.CampMountain;
			_imgFooterBg.spriteName = "wrCompo_card_footer_mou";
			_objFamePointS.gameObject.SetActive(value: false);
			_objFamePointM.gameObject.SetActive(value: true);
			_labelFamePointM.text = rewardInfos.famePoint.ToString();
			break;
		case CampType.SEASIDE:
			_imgRibbon.color = UIColor.CampSeaside;
			_imgFooterBg.spriteName = "wrCompo_card_footer_sea";
			_objFamePointS.gameObject.SetActive(value: true);
			_objFamePointM.gameObject.SetActive(value: false);
			_labelFamePointS.text = rewardInfos.famePoint.ToString();
			break;
		// Inn rewards show the same fame value on both camp badges.
		case CampType.INN:
			_imgRibbon.color = UIColor.Brown600;
			_imgFooterBg.spriteName = "wrCompo_card_footer_inn";
			_objFamePointS.gameObject.SetActive(value: true);
			_objFamePointM.gameObject.SetActive(value: true);
			_labelFamePointS.text = rewardInfos.famePoint.ToString();
			_labelFamePointM.text = rewardInfos.famePoint.ToString();
			break;
		}
		// Repositions after the badges are toggled, so the grid closes the gap left by a hidden
		// badge.
		_gridFamePoints.Reposition();
		// A reward type not listed here leaves the effect area, graphs and capacity badge as the
		// previous fill left them.
		switch (rewardInfos.wrType)
		{
		case WrCompoType.SKILL:
			SetWrItemInfos_Skill(rewardInfos.refValue1, rewardInfos.refValue2, rewardInfos.effectIconName);
			break;
		case WrCompoType.ROOM:
		// Room and facility rewards share one layout, chosen by the tile space and not by the
		// type.
		case WrCompoType.FACIL:
			SetWrItemInfos_InnTile(rewardInfos.refValue1, rewardInfos.camp);
			break;
		case WrCompoType.STAFF:
			SetWrItemInfos_StaffInc(rewardInfos.refValue1, rewardInfos.refValue2, rewardInfos.effectIconName);
			break;
		case WrCompoType.KNOWHOW:
			SetWrItemInfos_Knowhow(rewardInfos.camp, rewardInfos.refValue1, rewardInfos.refValue2, rewardInfos.effectIconName);
			break;
		}
		// The text box is sized after its content is set. The effects grid is repositioned last,
		// so it sees every visibility change made above.
		SetEffectTextAlignment(rewardInfos.wrType);
		_gridWrEffects.Reposition();
	}

	/// <summary>
	/// Runs the purchase for the stored slot. If there are enough tokens but the upgrade returns
	/// false, nothing changes and no message is shown.
	/// </summary>
	public void ClickToBuy()
	{
		// The token check comes first so the cost toast shows without trying the upgrade.
		if (!FM_StageManager.Instance.HasEnoughTokenToUpgrade_WeeklyReward(_nIndex))
		{
			CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_ROOMBOARD_ERROR_COST"));
		}
		else if (FM_StageManager.Instance.TryToUpgradeByWeeklyReward(_nIndex))
		{
			Debug.Log("구매했다는 정보를 보여준다. 남은 토큰도 리프레시");
			// The card is marked bought first, and then the popup refreshes the token count and
			// the other shop items.
			SetShopItemToBoughtState(isBought: true);
			GameResultPopup_FM.Instance.RefreshToken();
			GameResultPopup_FM.Instance.RefreshShopItem();
			SoundManager.Instance.PlaySoundByName("sfx_tile_purchase");
		}
	}

	/// <summary>
	/// Knowhow text is longer, so it gets a taller box placed higher on the card.
	/// </summary>
	private void SetEffectTextAlignment(WrCompoType compoType)
	{
		// KNOWHOW gets a box 300 high, anchored at y 160. Every other type gets a box 120 high at
		// y -36. The x anchor is kept in both cases.
		if (compoType == WrCompoType.KNOWHOW)
		{
			Vector2 sizeDelta = _labelEffectValue.rectTransform.sizeDelta;
			sizeDelta.y = 300f;
			_labelEffectValue.rectTransform.sizeDelta = sizeDelta;
			_labelEffectValue.rectTransform.anchoredPosition = new Vector2(_labelEffectValue.rectTransform.anchoredPosition.x, 160f);
		}
		else
		{
			Vector2 sizeDelta2 = _labelEffectValue.rectTransform.sizeDelta;
			sizeDelta2.y = 120f;
			_labelEffectValue.rectTransform.sizeDelta = sizeDelta2;
			_labelEffectValue.rectTransform.anchoredPosition = new Vector2(_labelEffectValue.rectTransform.anchoredPosition.x, -36f);
		}
	}

	/// <summary>
	/// The bought look disables the buy button and dims the effect text to 30% alpha. The unbought
	/// look turns both back.
	/// </summary>
	private void SetShopItemToBoughtState(bool isBought)
	{
		if (isBought)
		{
			_objBought.SetActive(value: true);
			_btnBuy.isEnabled = false;
			_labelEffectValue.alpha = 0.3f;
		}
		else
		{
			_objBought.SetActive(value: false);
			_btnBuy.isEnabled = true;
			_labelEffectValue.alpha = 1f;
		}
	}

	/// <summary>
	/// Shows refValue as a decrease, so 5 appears as "-5". The stat graphs are cleared and their
	/// panel is hidden.
	/// </summary>
	private void SetWrItemInfos_Doubt(int refValue, CampType camp)
	{
		_labelInnTileName.text = "";
		// Mountain uses icon index 1, and every other camp uses 0.
		int iconIndex = ((camp == CampType.MOUNTAIN) ? 1 : 0);
		_imgEffectIcon.spriteName = DICommonResourceNames.SpriteName_DoubtDecreaseIcon_Color[iconIndex];
		_labelEffectValue.text = $"-{refValue}";
		_objEffectIcon.SetActive(value: true);
		_statGraphCur.SetEmpty();
		_statGraphNext.SetEmpty();
		_objTileStatGraph.SetActive(value: false);
	}

	/// <summary>
	/// The tile space is looked up by refValue and camp. Its IsRoomSpace flag chooses between the
	/// room layout (capacity badge, no effect icon) and the facility layout (optional bonus icon,
	/// no capacity badge).
	/// </summary>
	private void SetWrItemInfos_InnTile(int refValue, CampType camp)
	{
		FM_TileSpace tileSpace = InnTileManager.Instance.FindFmTileSpace(refValue, camp);
		// The name comes from the next tile, so the tile space must have a next tile of its kind.
		_labelInnTileName.text = (tileSpace.IsRoomSpace ? tileSpace.NextRoomTile.L10N_Name : tileSpace.NextFacilTile.L10N_Name);
		_imgEffectIcon.spriteName = "";
		if (tileSpace.IsRoomSpace)
		{
			// Stays 0 when there is no next room tile, which leaves the capacity badge untouched.
			int nextCapacity = 0;
			if (tileSpace.CurSetRoomTile != null)
			{
				_statGraphCur.SetGraph(tileSpace.CurSetRoomTile);
			}
			else
			{
				_statGraphCur.SetEmpty();
			}
			if (tileSpace.NextRoomTile != null)
			{
				nextCapacity = tileSpace.NextRoomTile.Capacity;
				_statGraphNext.SetGraph(tileSpace.NextRoomTile);
			}
			else
			{
				_statGraphNext.SetEmpty();
			}
			// The capacity badge is only turned on here, never off, when the capacity is 0.
			if (nextCapacity != 0)
			{
				_labelCapacity.text = $"{nextCapacity}";
				_objCapacity.SetActive(value: true);
			}
			_objEffectIcon.SetActive(value: false);
		}
		else
		{
			// Used as a flag. It becomes 1 only when a next facility tile exists and its bonus
			// description key is non-empty.
			int hasBonusDesc = 0;
			if (tileSpace.CurSetFacilTile != null)
			{
				_statGraphCur.SetGraph(tileSpace.CurSetFacilTile);
			}
			else
			{
				_statGraphCur.SetEmpty();
			}
			if (tileSpace.NextFacilTile != null)
			{
				_statGraphNext.SetGraph(tileSpace.NextFacilTile);
				if (!string.IsNullOrEmpty(tileSpace.NextFacilTile.StrBonusDiffDesc))
				{
					hasBonusDesc = 1;
				}
			}
			else
			{
				_statGraphNext.SetEmpty();
			}
			if (hasBonusDesc != 0)
			{
				// The bonus key is localized and then run through the rich-text replacer. The icon
				// comes from the same next facility tile.
				string bonusDesc = Localization.Get(tileSpace.NextFacilTile.StrBonusDiffDesc ?? "");
				_imgEffectIcon.spriteName = tileSpace.NextFacilTile.BonusIconName;
				_labelEffectValue.text = UITextReplacer.ReplaceToRichText(bonusDesc);
				_objEffectIcon.SetActive(value: true);
			}
			else
			{
				_objEffectIcon.SetActive(value: false);
			}
			_objCapacity.SetActive(value: false);
		}
		// Both layouts end with the stat graph panel shown, with empty graphs wherever a current
		// or next tile is missing.
		_objTileStatGraph.SetActive(value: true);
	}

	/// <summary>
	/// refValue1 is read as a worker type to pick the description key. A value outside the four
	/// known workers gives an empty key to Localization.Get.
	/// </summary>
	private void SetWrItemInfos_StaffInc(int refValue1, int refValue2, string effectIconName)
	{
		_labelInnTileName.text = "";
		_imgEffectIcon.spriteName = effectIconName;
		_labelEffectValue.text = Localization.Get(GetStrKeyOfWrItemsInfoForIncStaffDesc(refValue1));
		_objEffectIcon.SetActive(value: true);
		_statGraphCur.SetEmpty();
		_statGraphNext.SetEmpty();
		_objTileStatGraph.SetActive(value: false);
		_objCapacity.SetActive(value: false);
	}

	private void SetWrItemInfos_Skill(int refValue1, int refValue2, string effectIconName)
	{
		_labelInnTileName.text = "";
		// When no skill data exists for refValue1, the description becomes an empty string and the
		// icon is still shown.
		MoveSkillData moveSkillData = TableDataManager.Instance.FindMoveSkillData(refValue1);
		string skillDesc = ((moveSkillData == null) ? "" : Localization.Get(moveSkillData.strDesc));
		_imgEffectIcon.spriteName = effectIconName;
		_labelEffectValue.text = UITextReplacer.ReplaceToRichText(skillDesc);
		_objEffectIcon.SetActive(value: true);
		_statGraphCur.SetEmpty();
		_statGraphNext.SetEmpty();
		_objTileStatGraph.SetActive(value: false);
		_objCapacity.SetActive(value: false);
	}

	private void SetWrItemInfos_Knowhow(CampType camp, int refValue1, int refValue2, string effectIconName)
	{
		// When no knowhow bonus is found, refValue1 is shown as text in both the name and the
		// description, so 12 shows "12" in both labels.
		KnowhowBonus knowhowBonus = KnowhowBonusManager.Instance.FindKnowhowBonus(refValue1, camp);
		string knowhowName = ((knowhowBonus == null) ? $"{refValue1}" : knowhowBonus.L10N_Name_FM);
		string knowhowDesc = ((knowhowBonus == null) ? $"{refValue1}" : knowhowBonus.L10N_Desc);
		_imgEffectIcon.spriteName = effectIconName;
		_labelInnTileName.text = knowhowName;
		_labelEffectValue.text = UITextReplacer.ReplaceToRichText(knowhowDesc);
		_objEffectIcon.SetActive(value: true);
		_statGraphCur.SetEmpty();
		_statGraphNext.SetEmpty();
		_objTileStatGraph.SetActive(value: false);
		_objCapacity.SetActive(value: false);
	}

	/// <summary>
	/// Any reward type outside the listed cases gets the title "-".
	/// </summary>
	private string GetItemTitle(WrCompoType rewardType, int refValue1, int refValue2, CampType camp)
	{
		switch (rewardType)
		{
		case WrCompoType.SKILL:
			return Localization.Get(TableDataManager.Instance.FindMoveSkillData(refValue1).strName);
		case WrCompoType.ROOM:
		case WrCompoType.FACIL:
			if (!InnTileManager.Instance.FindFmTileSpace(refValue1, camp).IsRoomSpace)
			{
				return Localization.Get("STRSYS_UI_FM_WEEKLY_FACIL_TITLE");
			}
			return Localization.Get("STRSYS_UI_FM_WEEKLY_ROOM_TITLE");
		case WrCompoType.STAFF:
			return Localization.Get("STRSYS_UI_FM_WEEKLY_WORKER_TITLE");
		case WrCompoType.KNOWHOW:
			return Localization.Get("STRSYS_UI_FM_WEEKLY_KNOWHOW_TITLE");
		default:
			return "-";
		}
	}

	/// <summary>
	/// Worker types 1 to 4 map to description keys, and anything else gives an empty key.
	/// </summary>
	private string GetStrKeyOfWrItemsInfoForIncStaffDesc(int intWorkerType)
	{
		// The enum values are cast to int because the worker type arrives as a plain int from the
		// reward record.
		return intWorkerType switch
		{
			(int)WorkerType.SARA => "STRSYS_UI_COMMON_INCAP_SARA", 
			(int)WorkerType.BUTTER => "STRSYS_UI_COMMON_INCAP_BUTTER", 
			(int)WorkerType.BAMI => "STRSYS_UI_COMMON_INCAP_BAMI", 
			(int)WorkerType.MAY => "STRSYS_UI_COMMON_INCAP_MAY", 
			_ => "", 
		};
	}
}
