/*
 * While hovered, shows the shared CommonToolTip at this object's world position plus
 * revisingPosition, translating the text through Localization when IsStringKey is set; hides it
 * when hover ends.
 */
using UnityEngine;

public class UIShowToolip : MonoBehaviour
{
    public string tooltipDesc;
    public Vector3 revisingPosition = Vector3.zero;
    public bool IsStringKey = false;

    public void OnHover(bool state)
    {
        // A null text skips both showing and hiding; an empty string is still shown.
        if (tooltipDesc == null)
            return;
        if (state)
        {
            string desc = IsStringKey ? Localization.Get(tooltipDesc) : tooltipDesc;
            CommonToolTip.Instance.Show(desc, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z) + revisingPosition);
        }
        else
        {
            CommonToolTip.Instance.Hide();
        }
    }
}
