/*
 * Shows the month's gold earnings as a slider. The fill is earned gold divided by a maximum or
 * goal. Thumb 0 marks a threshold along the bar's foreground width, and the tooltip components
 * list the threshold amounts. SetSliderInfo shows two thresholds, a minimum and a maximum.
 * SetSliderInfo_FM shows one goal and hides the second tooltip. SetValue only moves the fill.
 */
using System.Collections.Generic;
using UnityEngine;

//이달의 수입 슬라이더
public class UIMonthIncomeSlider : MonoBehaviour
{
    // UISlider taegat
    [SerializeField] private UISlider _earnGoldSlider;
    [SerializeField] private List<GameObject> _earnGoldThumbs = new List<GameObject>();
    [SerializeField] private List<GameObject> _earnGoldThumbFxs = new List<GameObject>();
    [SerializeField] private List<UIShowToolip> _earnGoldTooltip = new List<UIShowToolip>();

    [SerializeField] private UILabel _textGoldEarn;

    public void SetSliderInfo(int goldEarn, int monthGoldMin, int monthGoldMax)
    {
        // Float division gives the fill fraction, e.g. 300 earned of 1000 gives 0.3. A zero
        // monthGoldMax does not throw but yields infinity or NaN.
        _earnGoldSlider.value = (float)goldEarn / (float)monthGoldMax;

        //최소치 표시
        float minPos = (float)monthGoldMin / (float)monthGoldMax;
        // The minimum marker sits at the minimum's share of the foreground width. With min 400,
        // max 1000 and a 200-wide foreground, x = 0.4 × 200 = 80 in local space.
        _earnGoldThumbs[0].transform.localPosition =
            new Vector3((_earnGoldSlider.foregroundWidget.width) * minPos, 0.0f, 0.0f);

        // Both tooltips are re-enabled because SetSliderInfo_FM may have hidden the second one.
        _earnGoldTooltip[0].gameObject.SetActive(true);
        _earnGoldTooltip[1].gameObject.SetActive(true);
        _earnGoldTooltip[0].tooltipDesc =
            UITextReplacer.ReplaceToRichText(
                Localization.Get("tooltip_fineGoal1st") + ":\n" + "[GOLD] " + monthGoldMin);
        _earnGoldTooltip[1].tooltipDesc =
            UITextReplacer.ReplaceToRichText(
                Localization.Get("tooltip_fineGoal2nd") + ":\n" + "[GOLD] " + monthGoldMax);

        // The earned-gold label is optional, so it is written only when assigned.
        if (_textGoldEarn != null)
        {
            _textGoldEarn.text = goldEarn.ToString();
        }
    }

    public void SetSliderInfo_FM(int goldEarn, int goldGoal)
    {
        // With a single goal, the thumb goes at the full foreground width so that it marks the
        // goal at the bar's end.
        _earnGoldSlider.value = (float)goldEarn / (float)goldGoal;

        //최소치 표시
        _earnGoldThumbs[0].transform.localPosition =
            new Vector3((float)_earnGoldSlider.foregroundWidget.width, 0.0f, 0.0f);

        _earnGoldTooltip[0].tooltipDesc = UITextReplacer.ReplaceToRichText(Localization.Get("tooltip_fineGoal1st") + ":\n" + "[GOLD] " + goldGoal);
        // There is only one threshold in this mode, so the second tooltip is hidden until
        // SetSliderInfo runs again.
        _earnGoldTooltip[1].gameObject.SetActive(false);

		if (_textGoldEarn != null)
		{
			_textGoldEarn.text = goldEarn.ToString();
		}
	}
    /// <summary>
    /// This sets the fill only and leaves the thumb, tooltips and label unchanged.
    /// </summary>
    public void SetValue(float fValue)
    {
        _earnGoldSlider.value = fValue;
    }
}
