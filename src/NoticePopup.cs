/*
 * Shows a notice popup with a title and description from a shared prefab, logging and returning
 * null when the prefab fails to load; Init can also refill the labels of a popup that is already
 * open.
 */
using UnityEngine;

public class NoticePopup : PopupBase
{
    public UILabel titleText;
    public UILabel descText;

    public static NoticePopup Show(string title, string description, PopupCloseCallback closeCallback = null)
    {
        NoticePopup popup = Show<NoticePopup>("Prefabs/UI/Popups/CommonNoticePopup", closeCallback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        popup.Init(title, description);
        return popup;
    }

    public void Init(string title, string description)
    {
        titleText.text = title;
        descText.text = description;
    }
}
