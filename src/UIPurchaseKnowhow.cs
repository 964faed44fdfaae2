/*
 * Drives the knowhow bonus purchase screen: a grid of item widgets filled for the selected camp, a
 * detail panel for the focused bonus, camp tabs and fame tier icons. UpdateUI rebuilds the grid
 * from the manager's bonus list and then refreshes the detail panel for the selected index.
 * RefreshDetailKhBonus also moves the selection highlight and records the new index. Buy and
 * refund go through KnowhowBonusManager and redraw everything on success. Update turns held
 * Execute/CancelExecute input into long presses on the claim and cancel buttons, and the SubTab
 * action switches camps while the object is enabled.
 */
using System;

using UnityEngine;

public class UIPurchaseKnowhow : MonoBehaviour
{
  /// <summary>
  /// Camp whose bonuses the grid shows; starts on seaside and changes only through the tab methods.
  /// </summary>
  CampType _selectedCamp = CampType.SEASIDE;
  /// <summary>
  /// Index into _listKnowhowItem of the focused widget; -1 until UpdateUI first sets it to 0.
  /// </summary>
  int _selectedItemIndex = -1;

  [SerializeField] UIPurchaseKnowhowItem[] _listKnowhowItem;
  [SerializeField] UIButton[] _campTab;
  [SerializeField] UILobbyMenuHeader _lobbyCommonHeader;
  [SerializeField] UIFameTierIcon[] _fameTiers;

  //Detail Khbonus
  [SerializeField] UISprite _imgIcon;
  [SerializeField] TMPro.TMP_Text _labelItemName;
  [SerializeField] UILabel _labelItemDesc;
  [SerializeField] TMPro.TMP_Text _labelKhStateDesc;
  [SerializeField] GameObject _priceObject;
  [SerializeField] UILabel[] _price;
  [SerializeField] UISprite[] _priceIcon;
  [SerializeField] UITable _tableToken;
  [SerializeField] UIFameTierIcon _fameTierCondition;
  [SerializeField] UIButton _btnClaim;
  [SerializeField] UIButton _btnCancelClaim;
  [SerializeField] UILongPressButton _claimLongPressBtn;
  [SerializeField] UILongPressButton _cancelLongPressBtn;

  /// <summary>
  /// Exit callback from ShowMenu, run once by QuitMenu and then cleared.
  /// </summary>
  System.Action _outAction;
  /// <summary>
  /// Cleared whenever Execute or CancelExecute is first pressed in a frame; Update starts a long
  /// press only while it is false.
  /// </summary>
  bool _hadLongPressExecuted;

  public void ShowMenu(Action outAction)
  {
    _lobbyCommonHeader.ShowMenuHeader(Localization.Get("STRSYS_UI_KNOWHOW_TITLE"));

    // The grid is filled before the object is activated, so the widgets already hold the current
    // camp's data when they appear.
    UpdateUI();

    _outAction = outAction;
    gameObject.SetActive(true);

    // Gives key navigation a starting widget: the last focused item, or the first one.
    if (_selectedItemIndex != -1)
    {
      UICamera.hoveredObject  = _listKnowhowItem[_selectedItemIndex].gameObject;
      UICamera.selectedObject = _listKnowhowItem[_selectedItemIndex].gameObject;
    } //if : 구매 포커싱 중
    else
    {
      UICamera.hoveredObject  = _listKnowhowItem[0].gameObject;
      UICamera.selectedObject = _listKnowhowItem[0].gameObject;
    } //if : 초기진입
  } //func : show

  public bool QuitMenu()
  {
    bool isActionSuccess = true;

    // The bonus state is recorded through the manager before the exit callback runs.
    KnowhowBonusManager.Instance.RecordKnowhowBonusInfosForStage();

    _outAction?.Invoke();
    _outAction = null;
    gameObject.SetActive(false);

    return isActionSuccess;
  } //func : quit

  public void UpdateUI()
  {
    for (int itemLoop = 0; itemLoop < _listKnowhowItem.Length; itemLoop++)
    {
      // Looks for the bonus whose camp matches the selected tab and whose category and order match
      // the widget's serialized values. A widget with no match keeps the bonus from its last
      // SetItem.
      KnowhowBonus knowhowBonus = KnowhowBonusManager.Instance.KnowhowBonus.Find((KnowhowBonus x) =>
      {
        return x.Camp == _selectedCamp && x.Category == _listKnowhowItem[itemLoop].KhCategory && x.OrderByCategory == _listKnowhowItem[itemLoop].OrderByCategory;
      });

      if (knowhowBonus != null)
        _listKnowhowItem[itemLoop].SetItem(knowhowBonus, itemLoop);
    } //loop : kh bonus table

    // Exactly one of the two tab buttons is active, chosen by the selected camp.
    if (_selectedCamp == CampType.SEASIDE)
    {
      _campTab[0].gameObject.SetActive(false);
      _campTab[1].gameObject.SetActive(true);
    } //if : 바닷가 캠프
    else
    {
      _campTab[0].gameObject.SetActive(true);
      _campTab[1].gameObject.SetActive(false);
    } //if : 산기슭 캠프

    UpdateTokenNumbers();

    // 공명도 표시 :
    int curFameRank = _selectedCamp == CampType.SEASIDE ?
    (int)LobbyManager.Instance.InnStatus.CampStatInLobby_Sea.CurFameTier : (int)LobbyManager.Instance.InnStatus.CampStatInLobby_Mou.CurFameTier;

    // Icons at index curFameRank and above get SetFameState(true), and lower ones get false; with
    // fame tier 2, indices 0 and 1 get false and 2 onward get true.
    for (int i = 0; i < _fameTiers.Length; i++)
    {
      if (i > curFameRank - 1)
        _fameTiers[i].SetFameState(true);
      else
        _fameTiers[i].SetFameState(false);

      _fameTiers[i].SetCampType(_selectedCamp);
    } //loop : all fame tier icons

    if (_selectedItemIndex == -1)
    { _selectedItemIndex = 0; }

    // Passing the selected widget's bonus keeps the detail panel and the highlight in step with
    // the rebuilt grid.
    RefreshDetailKhBonus(_listKnowhowItem[_selectedItemIndex].RefKhBonus);
  } //func : update ui

  public void UpdateTokenNumbers()
  {
    _lobbyCommonHeader.UpdateTokenNumbers();
  } //func : update token ui

  public void RefreshDetailKhBonus(KnowhowBonus selectedKhBonus)
  {
    // A null bonus falls back to the bonus of the last selected widget; if nothing has been
    // selected yet, the panel is left unchanged.
    if (selectedKhBonus == null)
    {
      if (_selectedItemIndex != -1)
      {
        selectedKhBonus = _listKnowhowItem[_selectedItemIndex].RefKhBonus;
      } //if : 마지막으로 선택한 bonus 존재
      else
      {
        return;
      } //if : 한번도 선택 안함
    } //if : kh bonus 선택 해제

    _labelItemName.text = UITextReplacer.ReplaceToRichText(selectedKhBonus.L10N_Name);
    _labelItemDesc.text = selectedKhBonus.L10N_Desc;

    _imgIcon.spriteName = selectedKhBonus.IconImgName;

    UIkhbBuyState curBuyUiState = KnowhowBonusManager.Instance.GetPurchasableInfoForUI(selectedKhBonus);

    // The buy state decides which of the claim and cancel buttons, the state text and the price
    // block are shown.
    switch (curBuyUiState)
    {
      case UIkhbBuyState.OWNED:
        _btnClaim.gameObject.SetActive(false);
        _btnCancelClaim.gameObject.SetActive(false);

        _labelKhStateDesc.gameObject.SetActive(false);
        _priceObject.SetActive(false);
        break;

      // Both buttons show, but only cancel is enabled, which is the state where a refund is
      // offered.
      case UIkhbBuyState.BOUGHT:
        _btnClaim.gameObject.SetActive(true);
        _btnCancelClaim.gameObject.SetActive(true);

        _labelKhStateDesc.gameObject.SetActive(false);
        _priceObject.SetActive(false);

        _btnClaim.isEnabled = false;
        _btnCancelClaim.isEnabled = true;
        break;

      case UIkhbBuyState.PURCHASABLE:
        _btnClaim.gameObject.SetActive(true);
        _btnCancelClaim.gameObject.SetActive(true);

        _labelKhStateDesc.gameObject.SetActive(false);
        _priceObject.SetActive(true);

        int curCampToken = selectedKhBonus.Camp == CampType.SEASIDE ? LobbyManager.Instance.InnStatus.CurTokenSea : LobbyManager.Instance.InnStatus.CurTokenMou;
        // Claim is enabled only when the camp token cost is at most the camp's tokens and the gold
        // cost does not exceed CurTokenAll; a cost of 3 with 2 camp tokens leaves it disabled.
        bool isPurchasable = selectedKhBonus.CostCampToken <= curCampToken && !(selectedKhBonus.CostGoldToken > LobbyManager.Instance.InnStatus.CurTokenAll);

        _fameTierCondition.SetCampType(selectedKhBonus.Camp);
        _fameTierCondition.SetFameTier(selectedKhBonus.NeedFameTier, true);

        _btnClaim.isEnabled = isPurchasable;
        _btnCancelClaim.isEnabled = false;
        break;

      // Name and description are masked as "???", and the state text shows the fame tier
      // requirement message.
      case UIkhbBuyState.NEED_FTIER:
        _btnClaim.gameObject.SetActive(false);
        _btnCancelClaim.gameObject.SetActive(false);

        _labelKhStateDesc.gameObject.SetActive(true);
        _priceObject.SetActive(true);

        _labelKhStateDesc.text = UITextReplacer.ReplaceToRichText(string.Format(Localization.Get("STRSYS_UI_KNOWHOW_PURCHASE_BTN_NEEDTIER"), Localization.Get("STRSYS_UI_TERM_FAMETIER")));

        _fameTierCondition.SetCampType(selectedKhBonus.Camp);
        _fameTierCondition.SetFameTier(selectedKhBonus.NeedFameTier, false);

        _labelItemName.text = "???";
        _labelItemDesc.text = "???";
        break;

      // Name and description stay visible while the state text shows the previous-step requirement
      // message.
      case UIkhbBuyState.NEED_PREV:
        _btnClaim.gameObject.SetActive(false);
        _btnCancelClaim.gameObject.SetActive(false);

        _labelKhStateDesc.gameObject.SetActive(true);
        _priceObject.SetActive(true);

        _fameTierCondition.SetCampType(selectedKhBonus.Camp);
        _fameTierCondition.SetFameTier(selectedKhBonus.NeedFameTier, true);

        _labelKhStateDesc.text = Localization.Get("STRSYS_UI_KNOWHOW_PURCHASE_BTN_NEEDPREV");
        break;
    } //switch : 구매 가능상태

    // Costs are written for every state, even when the price block is hidden.
    SetCostsOnDetail(selectedKhBonus);

    // Highlights the widget whose bonus UID matches and stores its index as the selection. Widgets
    // without a bonus are left as they are.
    for (int itemLoop = 0; itemLoop < _listKnowhowItem.Length; itemLoop++)
    {
      if (_listKnowhowItem[itemLoop].RefKhBonus != null)
      {
        if (_listKnowhowItem[itemLoop].RefKhBonus.UID == selectedKhBonus.UID)
        {
          _listKnowhowItem[itemLoop].SetSelect(true);
          _selectedItemIndex = itemLoop;
        } //if : 구매 포커싱 중
        else
        {
          _listKnowhowItem[itemLoop].SetSelect(false);
        } //if : 구매 포커싱 빠짐
      } //if : valid info
    } //loop : kh bonus table
  } //func : update detail kh bonus

  /// <summary>
  /// Slot 0 shows the camp token cost, dark red when the camp holds fewer tokens than it costs.
  /// Slot 1 shows the gold cost only when it is non-zero.
  /// </summary>
  private void SetCostsOnDetail(KnowhowBonus knowhowBonus)
  {
    _priceIcon[0].spriteName = DICommonResourceNames.GetSpriteName_TokenIcon((int)knowhowBonus.Camp);
    _price[0].text = knowhowBonus.CostCampToken.ToString();

    int curCampToken = knowhowBonus.Camp == CampType.SEASIDE ? LobbyManager.Instance.InnStatus.CurTokenSea : LobbyManager.Instance.InnStatus.CurTokenMou;
    _price[0].color = knowhowBonus.CostCampToken > curCampToken ? UIColor.DarkRed : UIColor.DarkBrown;

    if (knowhowBonus.CostGoldToken != 0)
    {
      _priceIcon[1].spriteName = DICommonResourceNames.GetSpriteName_TokenIcon(2);

      _price[1].text = knowhowBonus.CostGoldToken.ToString();
      _price[1].color = knowhowBonus.CostGoldToken > LobbyManager.Instance.InnStatus.CurTokenAll ? UIColor.DarkRed : UIColor.DarkBrown;

      _priceIcon[1].gameObject.SetActive(true);
    } //if : 코인 가격 존재
    else
    {
      _priceIcon[1].gameObject.SetActive(false);
    } //if : 금토큰 가격 없음

    _tableToken.Reposition();
  } //func : set cost

  public void ClickToBuy()
  {
    // On a successful buy the whole screen redraws so every widget's state and the header's token
    // counts update, and then the bought widget plays its scale effect.
    if (KnowhowBonusManager.Instance.BuyKnowhowBonus(_listKnowhowItem[_selectedItemIndex].RefKhBonus))
    {
      UpdateUI();
      SoundManager.Instance.PlaySoundByName("sfx_tile_purchase");

      _listKnowhowItem[_selectedItemIndex].ShowPurchaseEffect();
      return;
    } //if : 구매 성공
  } //func : click to buy

  public void ClickToRefund()
  {
    // Refund also redraws the whole screen, since refunding can change other widgets' buy states
    // and the token counts.
    if (KnowhowBonusManager.Instance.RefundKnowhowBonus(_listKnowhowItem[_selectedItemIndex].RefKhBonus))
    {
      UpdateUI();
      SoundManager.Instance.PlaySoundByName("sfx_tile_refund");
      return;
    } //if : 취소 성공
  } //func : refund

  public void ClickToSeasideTab()
  {
    // Ignored when that camp is already shown, so the grid is not rebuilt needlessly.
    if (_selectedCamp == CampType.SEASIDE)
      return;

    _selectedCamp = CampType.SEASIDE;
    UpdateUI();
  }

  public void ClickToMountainTab()
  {
    if (_selectedCamp == CampType.MOUNTAIN)
      return;

    _selectedCamp = CampType.MOUNTAIN;
    UpdateUI();
  }

  // Btn Helper Forward [A]
  bool _isAvailableToBuy
  {
    // Repeats the detail panel's claim check so Update can gate the long press: it is true only in
    // PURCHASABLE with enough camp and gold tokens.
    get
    {
      bool isPurchasable = false;
      KnowhowBonus knowhowBonus = _listKnowhowItem[_selectedItemIndex].RefKhBonus;
      UIkhbBuyState curBuyUiState = KnowhowBonusManager.Instance.GetPurchasableInfoForUI(knowhowBonus);

      switch (curBuyUiState)
      {
        case UIkhbBuyState.PURCHASABLE:

          int curCampToken = knowhowBonus.Camp == CampType.SEASIDE ? LobbyManager.Instance.InnStatus.CurTokenSea : LobbyManager.Instance.InnStatus.CurTokenMou;
          isPurchasable = knowhowBonus.CostCampToken <= curCampToken && !(knowhowBonus.CostGoldToken > LobbyManager.Instance.InnStatus.CurTokenAll);
          break;
      } //switch : 구매 가능상태

      return isPurchasable;
    } //getter : is purchased kh bonus
  }

  bool _isAvailableToRefund
  {
    get
    {
      // True only in BOUGHT, the same state in which the cancel button is enabled.
      KnowhowBonus knowhowBonus = _listKnowhowItem[_selectedItemIndex].RefKhBonus;
      UIkhbBuyState curBuyUiState = KnowhowBonusManager.Instance.GetPurchasableInfoForUI(knowhowBonus);

      switch (curBuyUiState)
      {
        case UIkhbBuyState.BOUGHT:
          return true;
      } //switch : 구매 가능상태

      return false;
    } //getter : is purchased kh bonus
  }
  // Btn Helper Forward [A]

  void Update()
  {
    // Held-button handling pauses while a dialogue is running or any popup is open.
    if (DialoguePortraitPopup.Instance.isEnd == false)
      return;
    else if (PopupBase.Popups.Count != 0)
      return;

    // A fresh press of either action clears _hadLongPressExecuted so a new hold can start.
    if ((Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").WasPressedThisFrame() == true)
     || (Managers.Instance.InputActions.FindActionMap("UI").FindAction("CancelExecute").WasPressedThisFrame() == true))
      _hadLongPressExecuted = false;

    // Holding Execute on a buyable bonus starts the auto-repeating claim press. The return skips
    // the refund branch, so in that frame the cancel press is neither started nor stopped.
    if ((Managers.Instance.InputActions.FindActionMap("UI").FindAction("Execute").IsPressed() == true)
     && (_isAvailableToBuy == true)
     && (_hadLongPressExecuted == false))
    {
      _claimLongPressBtn.StartPress(withAutoRepeat: true);
      return;
    } //if : 구매 조작운영
    else
      _claimLongPressBtn.StopPress();

    // Holding CancelExecute on a refundable bonus starts the auto-repeating cancel press;
    // otherwise it is stopped every frame.
    if ((Managers.Instance.InputActions.FindActionMap("UI").FindAction("CancelExecute").IsPressed() == true)
     && (_isAvailableToRefund == true)
     && (_hadLongPressExecuted == false))
    {
      _cancelLongPressBtn.StartPress(withAutoRepeat: true);
    }
    else
      _cancelLongPressBtn.StopPress();
  }

  void OnEnable()
  {
    // Subscribed only while enabled, so SubTab does nothing while the screen is hidden; OnDisable
    // removes the same handler.
    Managers.Instance.InputActions.FindActionMap("UI").FindAction("SubTab").performed += OnChangeSubTab;
  } //func : when this objected enabled.

  void OnDisable()
  {
    Managers.Instance.InputActions.FindActionMap("UI").FindAction("SubTab").performed -= OnChangeSubTab;
  } //func : when this objected disabled.

  void OnChangeSubTab(UnityEngine.InputSystem.InputAction.CallbackContext context)
  {
    if (PopupBase.Popups.Count > 0)
      return;
    else if (DialoguePortraitPopup.Instance.isEnd == false)
      return;

    // A positive axis value selects the mountain tab and a negative one the seaside tab; zero
    // changes nothing.
    if (context.ReadValue<float>() > 0)
      ClickToMountainTab();
    else if (context.ReadValue<float>() < 0)
      ClickToSeasideTab();
    //if : 키보드 브로컬리 입력
  } //func : hotkey
}
