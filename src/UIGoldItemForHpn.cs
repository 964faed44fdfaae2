/*
 * Shows a gold-cost badge on a happening card. The badge is hidden when the cost is zero or less;
 * otherwise it picks a normal, reserved or disabled sprite from the card's HappeningCase state.
 * Init hides the object, writes the cost label and caches the sprite prefix before reflecting the
 * state.
 */
using UnityEngine;

public class UIGoldItemForHpn : MonoBehaviour
{
    [SerializeField] protected UISprite _goldImg;
    protected string _namePrefix;

    public UILabel _txtHpnGoldCost;
    [SerializeField] private UIHappeningCard _uiHpnCard;

    private int goldCost;

    /// <summary>
    /// Subclasses override this to switch sprite sets. With the default, a RESERVED case gives
    /// "stage_gold_reserved".
    /// </summary>
    protected virtual string GoldImgNamePrefix() => "stage_gold";

    public virtual void Init()
    {
        gameObject.SetActive(false);
        _txtHpnGoldCost.text = goldCost.ToString();
        _txtHpnGoldCost.gameObject.SetActive(true);

        _namePrefix = GoldImgNamePrefix();

        ReflectRelatedHpnItemState();
    }

    public virtual void ReflectRelatedHpnItemState()
    {
        if (_goldImg == null) return;

        if (goldCost <= 0)
        {
            transform.gameObject.SetActive(false);
            return;
        }

        transform.gameObject.SetActive(true);

        HpnCaseState caseState = _uiHpnCard.transform.GetComponent<HappeningCase>().State;

        switch (caseState)
        {
            case HpnCaseState.NORMAL:
                _goldImg.spriteName = _namePrefix + "_normal";
                break;
            case HpnCaseState.RESERVED:
                _goldImg.spriteName = _namePrefix + "_reserved";
                break;
            // Every state other than NORMAL or RESERVED uses the disabled sprite.
            default:
                _goldImg.spriteName = _namePrefix + "_disabled";
                break;
        }
    }
}
