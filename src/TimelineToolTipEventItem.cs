/*
 * Fills one tooltip row with an event name and icon sprite, showing the cost label only for a
 * non-empty cost, and activates the row so one hidden by a previous Show reappears.
 */
using UnityEngine;

public class TimelineToolTipEventItem : MonoBehaviour
{
    public UILabel _eventText;
    public UISprite _iconImg;

    public UILabel _wispCost;

    public void Init(string eventName, string iconName, string wispCost)
    {
        _eventText.text = eventName;
        _iconImg.spriteName = iconName;
        if(string.IsNullOrEmpty(wispCost))
        {
            _wispCost.gameObject.SetActive(false);
        }
        else
        {
            _wispCost.text = wispCost;
            _wispCost.gameObject.SetActive(true);
        }

        this.gameObject.SetActive(true);
    }
}
