/*
 * Shows a confirm/cancel popup from one shared prefab in several layouts: plain, with custom
 * button labels, with an extra sub-description line, with a negative-styled confirm button, or
 * with both confirm buttons hidden. Every Show variant loads the prefab through PopupBase, logs an
 * error and returns null on failure, then fills the labels through one of the Init overloads. The
 * overloads that set button text also lay out the text table and button grid again.
 */
using UnityEngine;

public class OkCancelPopup : PopupBase
{
    public UILabel titleText;
    public UILabel descText;
    public UILabel subDescText;
    public UILabel okText_default;
    public UILabel okText_negative;
    public UILabel cancelText;
    public UITable tableText;
    public GameObject okBtn_default;
    public GameObject okBtn_negative;
    public UIGrid gridBtns;
    public static OkCancelPopup Show(string title, string description, PopupCloseCallback callback = null)
    {
        OkCancelPopup popup = Show<OkCancelPopup>("Prefabs/UI/Popups/CommonOkCancelPopup", callback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        popup.Init(title, description);
        return popup;
    }

    public static OkCancelPopup Show(string title, string description, string ok, string cancel, PopupCloseCallback callback = null)
    {
        OkCancelPopup popup = Show<OkCancelPopup>("Prefabs/UI/Popups/CommonOkCancelPopup", callback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        popup.Init(title, description, ok, cancel);
        return popup;
    }

    public static OkCancelPopup ShowWithDescsub(string title, string description, string subDescription, string ok, string cancel, PopupCloseCallback callback = null)
    {
        OkCancelPopup popup = Show<OkCancelPopup>("Prefabs/UI/Popups/CommonOkCancelPopup", callback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        popup.Init(title, description, subDescription, ok, cancel);
        return popup;
    }

    public static OkCancelPopup ShowWithNegativeBtn(string title, string description, string ok, string cancel, PopupCloseCallback callback = null)
    {
        OkCancelPopup popup = Show<OkCancelPopup>("Prefabs/UI/Popups/CommonOkCancelPopup", callback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        // Swaps the default confirm button for the negative-styled one and labels it; Init then
        // also writes the same text into the hidden default label.
        popup.okBtn_default.SetActive(false);
        popup.okBtn_negative.SetActive(true);
        popup.okText_negative.text = ok;

        popup.Init(title, description, ok, cancel);
        return popup;
    }

    public static OkCancelPopup ShowOnlyConfirmBtn(string title, string description, string ok, PopupCloseCallback callback = null)
    {
        OkCancelPopup popup = Show<OkCancelPopup>("Prefabs/UI/Popups/CommonOkCancelPopup", callback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        // Both confirm buttons are hidden; passing ok as the cancel text too makes the cancel
        // label read the confirm wording.
        popup.okBtn_default.SetActive(false);
        popup.okBtn_negative.SetActive(false);

        popup.Init(title, description, ok, ok);
        return popup;
    }

    /// <summary>
    /// Leaves the sub-description, the button labels and the layout as the prefab defines them, and
    /// skips RepositionUI.
    /// </summary>
    private void Init(string title, string description)
    {
        titleText.text = title;
        descText.text = description;
    }

    private void Init(string title, string description, string ok, string cancel)
    {
        titleText.text = title;
        descText.text = description;
        subDescText.gameObject.SetActive(false);

        okText_default.text = ok;
        cancelText.text = cancel;

        RepositionUI();
    }

    private void Init(string title, string description, string subDescription, string ok, string cancel)
    {
        titleText.text = title;
        descText.text = description;
        // Only the exact empty string hides the line; null goes to the else branch and shows the
        // label.
        if (subDescription == "")
            subDescText.gameObject.SetActive(false);
        else
        {
            subDescText.gameObject.SetActive(true);
            subDescText.text = subDescription;
        }

        okText_default.text = ok;
        cancelText.text = cancel;

        // Runs after every text is set so the table and grid recompute their layout with the new
        // contents.
        RepositionUI();
    }

    public void RepositionUI()
    {
        // Either layout component may be unassigned on the prefab; each one is skipped when null.
        if (tableText != null)
            tableText.Reposition();
        if (gridBtns != null)
            gridBtns.Reposition();
    }

    public override void Cancel()
    {
        base.Cancel();
    }

    void OnDestroy()
    {
    }
}
