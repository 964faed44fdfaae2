/*
 * Shows a camp's income with a plus sign. The restart tween replays and the label goes back to
 * full opacity only when the formatted text changes. HideIncome shows a dash at 0.6 alpha instead.
 */
using UnityEngine;

public class UICampStatusIncome : MonoBehaviour
{
    [SerializeField] private UILabel _labelIncome;
    [SerializeField] private UISprite _imgRefresh;

    public void SetLabelIncome(float fIncome)
    {
        if (TextEffect.AddPlusSign(fIncome) != this._labelIncome.text)
        {
            var tweenCom = GetComponent<TweenRestartOnEnable>();
            if (tweenCom != null)
            {
                tweenCom.Play();
            }

            this._labelIncome.text = TextEffect.AddPlusSign(fIncome);
            GetComponent<UIWidget>().alpha = 1f;
        }
    }

    public void HideIncome()
    {
        this._labelIncome.text = "-";
        GetComponent<UIWidget>().alpha = 0.6f;
    }
}
