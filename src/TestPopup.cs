/*
 * Opens the popup prefab through PopupBase.Show, passing the close callback, and logs an error if
 * that returns null.
 */
using UnityEngine;

public class TestPopup : PopupBase
{
    public static void Show(PopupCloseCallback closeCallback = null)
    {
        TestPopup popupObj = PopupBase.Show<TestPopup>("Prefabs/UI/Popups/TestPopup", closeCallback);
        if (popupObj == null)
        {
            Debug.LogError("Failed To Load Popup");
        }
    }
}
