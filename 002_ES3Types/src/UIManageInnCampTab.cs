using UnityEngine;

public class UIManageInnCampTab : UIButtonCallbackController
{
    [SerializeField] GameObject _imgSelected = null;

    public void SetSelected(bool isSelect)
    {
        // This toggles the tab itself rather than _imgSelected. A selected tab is hidden.
        gameObject.SetActive(!isSelect);
    }
}
