/*
 * Shows a purchase confirmation from a shared prefab: title, description, optional
 * sub-description, price text with a price icon, and confirm/cancel labels. Both Show variants
 * load the prefab through PopupBase, log an error and return null on failure, and fill every label
 * in one Init call.
 */
using UnityEngine;

public class PurchasePopup : PopupBase
{
    public UILabel titleText;
    public UILabel descText;
    public UILabel subDescText;
    public UILabel priceText;
    public UISprite priceIcon;
    public UILabel okText_default;
    public UILabel cancelText;
    public GameObject okBtn_default;
    public UIGrid gridBtns;
    public static PurchasePopup Show(string title, string description, string textPrice, string textPriceIcon, string ok, string cancel, PopupCloseCallback callback = null)
    {
        PurchasePopup popup= Show<PurchasePopup>("Prefabs/UI/Popups/CommonPurchasePopup", callback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        // An empty sub-description sets the label to empty text; unlike OkCancelPopup, the label
        // is not hidden.
        popup.Init(title, description, "", textPrice, textPriceIcon, ok, cancel);
        return popup;
    }

    public static PurchasePopup Show(string title, string description, string subdescription, string textPrice, string textPriceIcon, string ok, string cancel, PopupCloseCallback callback = null)
    {
        PurchasePopup popup = Show<PurchasePopup>("Prefabs/UI/Popups/CommonPurchasePopup", callback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        popup.Init(title, description, subdescription, textPrice, textPriceIcon, ok, cancel);
        return popup;
    }

    void Start()
    {
    }

    private void Init(string title, string description, string subdescription, string textPrice, string textPriceIcon, string ok, string cancel)
    {
        //초기화
        titleText.text = title;
        descText.text = description;
        subDescText.text = subdescription;
        priceText.text = textPrice;
        okText_default.text = ok;
        cancelText.text = cancel;
        // The icon string is used as a sprite name inside the UISprite's atlas.
        priceIcon.spriteName = textPriceIcon;
    }

    public override void Cancel()
    {
        base.Cancel();
    }

    void OnDestroy()
    {
    }
}
