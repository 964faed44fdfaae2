/*
 * Renders one cell of the knowhow purchase grid. Its serialized category and order let
 * UIPurchaseKnowhow find the matching bonus. SetItem then styles the cell by that bonus's buy
 * state and stores the bonus and its index. A press hands the stored bonus to the lobby's purchase
 * screen to refresh its detail panel.
 */
using UnityEngine;

public class UIPurchaseKnowhowItem : MonoBehaviour
{
  //KhCategoryType : for categoring widgets from same type
  enum KhCategoryType
  {
    /// <summary>
    /// Exposed as a byte through KhCategory and compared with each bonus's Category, so the values
    /// must match the data's category numbers.
    /// </summary>
    TRUST = 0x1,
    PROMO = 0x2,
    TIP  = 0x3,
    FACIL = 0x4,
    SUPBT = 0x5
  }

  [SerializeField] UISprite _imgIcon;
  [SerializeField] UISprite _imgSelected;
  [SerializeField] UISprite _imgBg;
  [SerializeField] GameObject _priceTagObj;
  [SerializeField] UILabel[] _price;
  [SerializeField] UISprite[] _priceIcon;
  [SerializeField] UIGrid _priceGrid;
  [SerializeField] UISprite _imgPriceTagBg;
  [SerializeField] UISprite _imgActiveLine;
  [SerializeField] UISprite _imgRefundable;

  [SerializeField] KhCategoryType _khCategoryType;
  /// <summary>
  /// Position of this cell within its category, compared with each bonus's OrderByCategory.
  /// </summary>
  [SerializeField] byte _orderByCategory;

  KnowhowBonus _refKhBonus;
  public byte KhCategory { get { return (byte)_khCategoryType; } }
  public byte OrderByCategory { get { return _orderByCategory; } }
  /// <summary>
  /// Null until the first SetItem call.
  /// </summary>
  public KnowhowBonus RefKhBonus { get { return _refKhBonus; } }

  int _nIndex;
  public int Index { get { return _nIndex; } }

  public void SetItem(KnowhowBonus knowhowBonus, int nIndex)
  {
    //state 설정
    switch (KnowhowBonusManager.Instance.GetPurchasableInfoForUI(knowhowBonus))
    {
      // OWNED and BOUGHT tint the icon in the camp colour at full alpha on the camp background.
      // OWNED shows the light active line unless IsLastStepKhBonus returns true.
      case UIkhbBuyState.OWNED:
        _imgIcon.color = knowhowBonus.Camp == CampType.SEASIDE ? UIColor.CampSeaside : UIColor.CampMountain;
        _imgIcon.alpha = 1;

        _imgBg.spriteName = knowhowBonus.Camp == CampType.SEASIDE ? "knowhow_bg_s" : "knowhow_bg_m";

        _priceTagObj.SetActive(false);

        if (KnowhowBonusManager.Instance.IsLastStepKhBonus(knowhowBonus) == false)
        {
          _imgActiveLine.gameObject.SetActive(true);

          _imgActiveLine.color = knowhowBonus.Camp == CampType.SEASIDE ?
          UIColor.CampSeasideLight : UIColor.CampMountainLight;
        }
        else
          _imgActiveLine.gameObject.SetActive(false);

        _imgRefundable.gameObject.SetActive(false);
        break;

      // BOUGHT shows the refundable marker instead of the active line.
      case UIkhbBuyState.BOUGHT:
        _imgIcon.color = knowhowBonus.Camp == CampType.SEASIDE ? UIColor.CampSeaside : UIColor.CampMountain;
        _imgIcon.alpha = 1;

        _imgBg.spriteName = knowhowBonus.Camp == CampType.SEASIDE ? "knowhow_bg_s" : "knowhow_bg_m";

        _priceTagObj.SetActive(false);
        _imgActiveLine.gameObject.SetActive(false);
        _imgRefundable.gameObject.SetActive(true);
        break;

      // This is the only state that shows the price tag; the icon is dimmed to half alpha.
      case UIkhbBuyState.PURCHASABLE:
        _imgIcon.color = UIColor.Brown;
        _imgIcon.alpha = .5f;

        _imgBg.spriteName = "knowhow_bg_default";

        _priceTagObj.SetActive(true);
        _imgActiveLine.gameObject.SetActive(false);
        _imgRefundable.gameObject.SetActive(false);

        SetCosts(knowhowBonus);
        break;

      // NEED_PREV and every other state, including NEED_FTIER, use a white half-alpha icon with no
      // price tag.
      case UIkhbBuyState.NEED_PREV:
      default:
        _imgIcon.color = UIColor.White;
        _imgIcon.alpha = .5f;

        _imgBg.spriteName = "knowhow_bg_default";

        _priceTagObj.SetActive(false);
        _imgActiveLine.gameObject.SetActive(false);
        _imgRefundable.gameObject.SetActive(false);
        break;
    } //switch : 헨재 kh bonus 구매 가능여부

    _imgIcon.spriteName = knowhowBonus.IconImgName;
    // Stored after styling, so RefKhBonus and Index reflect the latest SetItem call.
    _refKhBonus = knowhowBonus;
    _nIndex = nIndex;
  } //func : set

  void SetCosts(KnowhowBonus knowhowBonus)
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

    _priceGrid.Reposition();
    // The tag background is sized to the grid: child count times cell width plus 10, so two
    // children in 40-wide cells give 90.
    _imgPriceTagBg.width = _priceGrid.GetChildList().Count * (int)_priceGrid.cellWidth + 10;
  } //func : set cost

  public void SetSelect(bool beSelect)
  {
    _imgSelected.gameObject.SetActive(beSelect);
  } //func : selected status

  public void ShowPurchaseEffect()
  {
    // The background jumps to 1.3 scale and tweens back to 1 over 0.15 seconds.
    _imgBg.transform.localScale = Vector3.one * 1.3f;
    TweenScale.Begin(_imgBg.gameObject, .15f, Vector3.one);
  }

  void ClickKhItem()
  {
    InnLobbyView.Instance.purchaseKnowhow.RefreshDetailKhBonus(_refKhBonus);
  } //func : clik menu

  /// <summary>
  /// Any press calls ClickKhItem. If this cell has no bonus yet, RefreshDetailKhBonus falls back to
  /// the last selection.
  /// </summary>
  void OnPress()
  {
    ClickKhItem();
  }
}
