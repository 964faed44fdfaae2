/*
 * A replay entry for one inn event dialogue: SetDiagItem fills the title and stores the event so a
 * click can replay it, while SetDisabled clears the event and disables the button.
 */
using UnityEngine;

public class UICollectionDiagItem : MonoBehaviour
{
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UIButton _btnStartDiag;

    private InnEventData _refEventData;

    public void SetDiagItem(string strTitle, InnEventData eventData)
    {
        _labelTitle.text = strTitle;
        _refEventData = eventData;
        _btnStartDiag.isEnabled = true;
        gameObject.SetActive(true);
    }

    public void ClickToStartDialogue()
    {
        // Disabled items hold null, so a click on them starts nothing.
        if (_refEventData != null)
        {
            DialoguePortraitPopup.Instance.BeginForReplay(_refEventData.dialogueName, _refEventData.eventLocation, null, null);
        }
    }

    public void SetDisabled()
    {
        _refEventData = null;
        _btnStartDiag.isEnabled = false;
    }
}
