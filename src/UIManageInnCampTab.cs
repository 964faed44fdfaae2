using UnityEngine;

public class UIManageInnCampTab : UIButtonCallbackController
{
    [SerializeField] GameObject _imgSelected = null;

    public void SetSelected(bool isSelect)
    {
        // This toggles _imgSelected. A selected tab shows its selected image.
        _imgSelected.SetActive(isSelect);
    }
}
