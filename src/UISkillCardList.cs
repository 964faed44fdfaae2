/*
 * Builds and arranges the skill dock. Move, battle and Sara skill cards are instantiated from
 * prefabs into three UIGrids and kept in lists in creation order. Those lists drive hover lookups,
 * controller key navigation and per-phase resizing. During resizing, the dock, its background and
 * StageView's UIHpnCardList are tweened together. The Sara grid is a pop-out panel: it is shown at
 * a skill's x position and hidden by moving it to y -480, and its buttons are enabled only while
 * it is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class UISkillCardList : MonoBehaviour {
	#region public data member
	public List<UIMoveSkillCard> MoveSkillCards { get { return _moveSkillCards; } }
	public List<UIBattleSkillCard> BattleSkillCards { get { return _battleSkillCards; } }
	public List<UIMoveSkillCard> SaraSkillCards { get { return _saraSkillCards;} }
	public bool IsOpenSaraSkillOption { get { return _isOpenSaraSkillOption; } }
	#endregion

	#region  protected data member
	[SerializeField]
	private GameObject moveSkillCardObj;
	[SerializeField]
	private GameObject battleSkillCardObj;

	[SerializeField]
	private GameObject _parentObj;
	[SerializeField]
	private UISprite _imgDockBg;
	[SerializeField]
	private GameObject _lockedPanelForDrawSkill;

	public UIGrid moveSkillGrid;
	public UIGrid battleSkillGrid;
	public UIGrid saraSkillGrid;
	
	private bool _isOpenSaraSkillOption;
	#endregion

	#region private data member
	private List<UIMoveSkillCard> _moveSkillCards = new List<UIMoveSkillCard>();
	private List<UIBattleSkillCard> _battleSkillCards = new List<UIBattleSkillCard>();
	private List<UIMoveSkillCard> _saraSkillCards = new List<UIMoveSkillCard>();
	#endregion

	#region public method
	/// <summary>
	/// Deactivates the children the move and battle grids hold at load, and starts with the Sara
	/// panel closed.
	/// </summary>
	private void Awake() {
		for (int i = 0; i < moveSkillGrid.transform.childCount; i++) {
			moveSkillGrid.transform.GetChild(i).gameObject.SetActive(false);
		}

		for (int i = 0; i < battleSkillGrid.transform.childCount; i++) {
			battleSkillGrid.transform.GetChild(i).gameObject.SetActive(false);
		}

		HideSaraSkillOption();
	}

	public UIMoveSkillCard CreateSkillCardObj() {
		GameObject skillCardObj = Instantiate(moveSkillCardObj);
		UIMoveSkillCard moveSkillCard = skillCardObj.GetComponent<UIMoveSkillCard>();
		skillCardObj.transform.SetParent(moveSkillGrid.transform);
		_moveSkillCards.Add(moveSkillCard);
		skillCardObj.transform.SetAsLastSibling();

		skillCardObj.transform.localScale = Vector3.one;
		skillCardObj.transform.localPosition = Vector3.zero;
		skillCardObj.transform.localRotation = Quaternion.identity;
		// The card is added to the list before it is numbered, so key numbers are 1-based: the
		// first card gets 1 and the third gets 3.
		moveSkillCard.SetSkillKeyInfo(_moveSkillCards.Count);

		return moveSkillCard;
	}

	public UIBattleSkillCard CreateBattleSkillCardObj() {
		GameObject skillCardObj = Instantiate(battleSkillCardObj);
		UIBattleSkillCard battleSkillCard = skillCardObj.GetComponent<UIBattleSkillCard>();
		skillCardObj.transform.SetParent(battleSkillGrid.transform);
		_battleSkillCards.Add(battleSkillCard);
		skillCardObj.transform.SetAsLastSibling();

		skillCardObj.transform.localScale = Vector3.one;
		skillCardObj.transform.localPosition = Vector3.zero;
		skillCardObj.transform.localRotation = Quaternion.identity;
		battleSkillCard.SetSkillKeyInfo(_battleSkillCards.Count);

		return battleSkillCard;
	}

	public UIMoveSkillCard CreateSaraSkillCardObj() {
		GameObject skillCardObj = Instantiate(moveSkillCardObj);
		UIMoveSkillCard moveSkillCard = skillCardObj.GetComponent<UIMoveSkillCard>();
		skillCardObj.transform.SetParent(saraSkillGrid.transform);
		_saraSkillCards.Add(moveSkillCard);

		skillCardObj.transform.localScale = Vector3.one;
		skillCardObj.transform.localPosition = Vector3.zero;
		skillCardObj.transform.localRotation = Quaternion.identity;
		moveSkillCard.SetSkillKeyInfoEmpty();

		return moveSkillCard;
	}

	/// <summary>
	/// Matches by reference, not by name, and returns null when no move card holds that skill.
	/// </summary>
	public UIMoveSkillCard GetUIMoveSkillCardBySkill(MoveSkill refMoveSkill) {
		foreach(UIMoveSkillCard uiMoveSkillCard in _moveSkillCards) {
			if(uiMoveSkillCard.RefSkill == refMoveSkill) {
				return uiMoveSkillCard;
			}
		}
		return null;
	}

	public void ShowSaraSkillOption(Vector3 skillPosition) {
		// Places the panel 300 units left of the given x, at a fixed y of 176: a skill at x 500
		// puts the grid at x 200.
		saraSkillGrid.transform.localPosition = new Vector3(skillPosition.x - 300f, 176, 0);
		saraSkillGrid.Reposition();
		if (saraSkillGrid.GetComponent<TweenRestartOnEnable>() != null) {
			saraSkillGrid.GetComponent<TweenRestartOnEnable>().Play(true);
		}
		_isOpenSaraSkillOption = true;

		if (_saraSkillCards.Count != 0) {
			foreach (var skillCard in _saraSkillCards) {
				skillCard.SetButtonActive(true);
			}

		}

		// With a controller, hovers the first Sara card when one exists.
		if (UICamera.currentScheme == UICamera.ControlScheme.Controller && _saraSkillCards.Count != 0) {
			UICamera.hoveredObject = _saraSkillCards[0].gameObject;
		}
	}

	public void HideSaraSkillOption(bool reselectParentButton = false) {
		saraSkillGrid.transform.localPosition = new Vector3(saraSkillGrid.transform.localPosition.x, -480, 0);
		_isOpenSaraSkillOption = false;

		if (_saraSkillCards.Count != 0) {
			foreach (var skillCard in _saraSkillCards) {
				skillCard.SetButtonActive(false);
			}

		}

		// The loop does not stop at a match, so with several COPYCAT cards the last one ends up
		// hovered.
		if (reselectParentButton) {
			foreach (var skillCard in _moveSkillCards) {
				if (skillCard.RefSkill.TargetType == MSkillTargetType.COPYCAT) {
					UICamera.hoveredObject = skillCard.gameObject;
				}
			}

		}
	}

	/// <summary>
	/// Closing through the toggle also deselects the move skill while StageView is in skill mode;
	/// calling HideSaraSkillOption alone does not.
	/// </summary>
	public void ToggleSaraSkillOption(Vector3 skillPosition) {
		if (_isOpenSaraSkillOption) {

			HideSaraSkillOption();
			if (StageView.Instance.IsOnSkillMode) {
				SkillManager.Instance.DeselectMoveSkill();
			}

		} else {

			ShowSaraSkillOption(skillPosition);
			
		}
	}

	/// <summary>
	/// Compares by UName and hovers the first match in creation order; nothing changes when no card
	/// matches.
	/// </summary>
	public void HoverMoveSkillButton(MoveSkill moveSkill) {
		foreach(UIMoveSkillCard uiMoveSkill in _moveSkillCards) {
			if(uiMoveSkill.RefSkill.UName == moveSkill.UName) {
				UICamera.hoveredObject = uiMoveSkill.gameObject;
				break;
			}
		}
	}

	public void HoverBattleSkillButton(BattleSkill battleSkill) {
		foreach(UIBattleSkillCard uiBattleSkill in _battleSkillCards) {
			if(uiBattleSkill.RefSkill.UName == battleSkill.UName) {
				UICamera.hoveredObject = uiBattleSkill.gameObject;
				break;
			}
		}
	}

	public void HoverMoveSkillButtonByIndex(int targetIndex) {
		if (targetIndex < _moveSkillCards.Count) {
			UICamera.hoveredObject = _moveSkillCards[targetIndex].gameObject;
		}
	}

	public void HoverBattleSkillButtonByIndex(int targetIndex) {
		if (targetIndex < _battleSkillCards.Count) {
			UICamera.hoveredObject = _battleSkillCards[targetIndex].gameObject;
		}
	}

	public void SetMoveSkillButtonsKeyNavigation() {
		// First pass: startIndex ends as the last non-Leader card and endIndex as the first Leader
		// card past index 0. For [N, N, L, L] this gives startIndex 1 and endIndex 2; with no
		// Leader card, endIndex stays 0.
		int startIndex = 0, endIndex = 0;
		for (int i = 0; i < _moveSkillCards.Count; i++) {
			if (_moveSkillCards[i].RefSkill.GeneratorType == SkillGeneratorType.Leader) {
				if (endIndex == 0) {
					endIndex = i;
				}
			} else {
				startIndex = i;
			}
		}

		for (int i = 0; i < _moveSkillCards.Count; i++) {
			var moveSkillCard = _moveSkillCards[i];
			if (moveSkillCard.RefSkill.GeneratorType == SkillGeneratorType.Leader) {
				// Leader cards link to the last non-Leader card and to the last card; in the
				// example, these are card 1 and card 3.
				moveSkillCard.SetKeyNavigation(_moveSkillCards[startIndex].gameObject, _moveSkillCards[_moveSkillCards.Count - 1].gameObject);
			} else {
				GameObject firstHpn = StageView.Instance.UIHpnCardList.GetFirstActivatedCardObj();
				// Other cards link to the first active HPN card (or card 0 when there is none) and
				// to the first Leader card (or to startIndex when endIndex is 0).
				moveSkillCard.SetKeyNavigation((firstHpn != null) ? firstHpn : _moveSkillCards[0].gameObject, _moveSkillCards[(endIndex != 0) ? endIndex : startIndex].gameObject);
			}
		}

		if (_saraSkillCards.Count != 0) {
			int lastSkillCardIndex = _saraSkillCards.Count - 1;
			for (int i = 0; i < _saraSkillCards.Count; i++) {
				// Sara cards link to the first, last, previous and next cards, clamped at the
				// ends. With three cards, card 0 gets previous 0 and next 1, and card 2 gets
				// previous 1 and next 2.
				_saraSkillCards[i].SetKeyNavigation(_saraSkillCards[0].gameObject, _saraSkillCards[lastSkillCardIndex].gameObject, _saraSkillCards[(i > 0) ? i - 1 : 0].gameObject, _saraSkillCards[(i < lastSkillCardIndex) ? i + 1 : lastSkillCardIndex].gameObject);
			}

		}

		// On a gamepad, focus starts on the first active HPN card, or else on move card 0 if one
		// exists.
		if (Managers.Instance.IsCurrentDeviceGamepad) {
			if (StageView.Instance.UIHpnCardList.GetFirstActivatedCardObj()) {

				UICamera.hoveredObject = StageView.Instance.UIHpnCardList.GetFirstActivatedCardObj();
			} else {
				HoverMoveSkillButtonByIndex(0);
			}
		}
	}

	public void SetBatleSkillButtonsKeyNavigation() {
		for (int i = 0; i < _battleSkillCards.Count; i++) {
			// Every battle card gets the first and last cards; the flag is true only for the final
			// card.
			_battleSkillCards[i].SetKeyNavigation(_battleSkillCards[0].gameObject, _battleSkillCards[_battleSkillCards.Count - 1].gameObject, (i == _battleSkillCards.Count - 1));
		}
	}

	public void RepositionGrids() {
		moveSkillGrid.Reposition();
		battleSkillGrid.Reposition();
	}

	/// <summary>
	/// Scales the active phase's card group to 1.02 and enables it, and scales the other group to
	/// 0.85 and disables it; any other phase shrinks and disables both. Widths use each grid's
	/// child count minus one, so inactive children count too.
	/// </summary>
	public void ResizeSkillsByPhase(PhaseType type) {
		float speed = 0.15f;
		float moveSkillScale = 1.02f;
		float battleSkillScale = 1f;

		float bigScale = 1.02f;
		float smallScale = 0.85f;

		bool moveSkillVisible = false, battleSkillVisible = false;

		switch (type) {
		case PhaseType.Move:
			moveSkillScale = bigScale;
			battleSkillScale = smallScale;

			moveSkillVisible = true;
			battleSkillVisible = false;

			break;
		case PhaseType.Battle:
			moveSkillScale = smallScale;
			battleSkillScale = bigScale;

			moveSkillVisible = false;
			battleSkillVisible = true;

			break;
		default:
			moveSkillScale = smallScale;
			battleSkillScale = smallScale;
			moveSkillVisible = false;
			battleSkillVisible = false;

			break;
		}

		float battleSkillWidth = battleSkillScale * (battleSkillGrid.transform.childCount - 1) * battleSkillGrid.cellWidth;
		float moveSkillWidth = moveSkillScale * (moveSkillGrid.transform.childCount - 1) * moveSkillGrid.cellWidth;
		float hpnCardWidth = StageView.Instance.UIHpnCardList.GetListWidthByPhase(moveSkillScale);

		float totalWidth = battleSkillWidth + moveSkillWidth + hpnCardWidth;

		// Shrinks everything when the dock gets wide: above 1800 the scale is 0.92, above 2000 it
		// is 0.85, and above 2200 it is 0.8.
		float totalScale = totalWidth > 1800 ? (totalWidth > 2000 ? (totalWidth > 2200 ? 0.8f : 0.85f) : 0.92f) : 1;

		// Example in Battle phase, with cellWidth 200, 3 battle and 5 move children, and HPN width
		// 700: battle width is 1.02×2×200 = 408 and move width is 0.85×4×200 = 680. The total is
		// 1788, so totalScale is 1, and posX = 680 − (408 + 680 − 700) / 2 = 486.
		float posX = moveSkillWidth - ((battleSkillWidth + moveSkillWidth - hpnCardWidth) / 2);
		
		Vector3 targetPos = new Vector3(posX * totalScale, transform.localPosition.y, transform.localPosition.z);
		TweenPosition.Begin(gameObject, speed, targetPos);

		// Puts the HPN list half a move cell left of the move grid's edge, minus 8; in the example
		// this is (486 − 680 − 100) × 1 − 8 = −302.
		float newHpnListXPos = (posX - moveSkillWidth - (moveSkillGrid.cellWidth / 2)) * totalScale - 8;
		StageView.Instance.UIHpnCardList.SetListScaleAndPos(moveSkillScale * totalScale, newHpnListXPos);

		TweenScale.Begin(moveSkillGrid.gameObject, speed, Vector3.one * moveSkillScale * totalScale);
		TweenScale.Begin(battleSkillGrid.gameObject, speed, Vector3.one * battleSkillScale * totalScale);

		foreach (var skillCard in _moveSkillCards) {
			skillCard.SetButtonActive(moveSkillVisible);
		}

		foreach (var skillCard in _battleSkillCards) {
			skillCard.SetButtonActive(battleSkillVisible);
		}

		// Draw cards are found among all children, inactive ones included, and follow the move
		// group.
		foreach (var drawCard in GetComponentsInChildren<UIDrawSkillCard>(true)) {
			drawCard.SetButtonActive(moveSkillVisible);
		}

		// The background width tweens in half the time of the other tweens.
		TweenWidth.Begin(_imgDockBg, speed * 0.5f, (int)(totalWidth * totalScale));

		// Any resize closes the Sara panel and clears focus, so controller focus must be set again
		// afterwards.
		HideSaraSkillOption();

		// selectedObject clean for KeyNavigation
		UICamera.selectedObject = null;

		// hoveredObject clean for KeyNavigation
		UICamera.hoveredObject = null;
	}

	public void UpdateSkillCardUI() {
		foreach (var moveSkill in _moveSkillCards) {
			if (moveSkill != null) {
				moveSkill.UpdateCardUI();
			}
		}

		foreach (var battleSkill in _battleSkillCards) {
			if (battleSkill != null) {
				battleSkill.UpdateCardUI();
			}
		}

		foreach (var saraSkill in _saraSkillCards) {
			if (saraSkill != null) {
				saraSkill.UpdateCardUI();
			}
		}
	}

	/// <summary>
	/// Returns the world position of the card named skillName in the group chosen by nType. The
	/// loop does not stop at a match, so the last match wins; the zero vector is returned when
	/// nothing matches or nType is neither type.
	/// </summary>
	public Vector3 GetSkillCardPos(int nType, string skillName) {
		Vector3 retVector = new Vector3(0, 0, 0);
		if (nType == (int)DoubleCardType.MOVE) { // 이동스킬
			foreach (var moveSkill in _moveSkillCards) {
				if (moveSkill == null) continue;
				if (moveSkill.RefSkill.UName == skillName) {
					retVector = moveSkill.transform.position;
				}
			}
		}
		else if (nType == (int)DoubleCardType.BATTLE) {  // 전투스킬
			foreach (var battleSkill in _battleSkillCards) {
				if (battleSkill == null) continue;
				if (battleSkill.RefSkill.UName == skillName) {
					retVector = battleSkill.transform.position;
				}
			}
		}

		return retVector;
	}
	#endregion
}
