/*
 * A single field log entry: ShowLog fills in the icon, text and background and shows the entry.
 * OnFinish hands the entry to the stored callback once, then clears it, so repeated calls do
 * nothing.
 */
using System;
using TMPro;
using UnityEngine;

public class UIStageFieldLog : MonoBehaviour
{
    [SerializeField]
    private UISprite _imgIcon;

    [SerializeField]
    private UISprite _imgBg;

    [SerializeField]
    private TMP_Text _descText;

    private Action<UIStageFieldLog> _callbackFinish;

    public void ShowLog(string text, string iconName, Action<UIStageFieldLog> callback)
    {
        // An empty icon name hides the icon.
        if (iconName == "")
        {
            _imgIcon.gameObject.SetActive(false);
        }
        else
        {
            _imgIcon.gameObject.SetActive(true);
            _imgIcon.spriteName = iconName;
        }

        _descText.text = UITextReplacer.ReplaceToRichText(text);

        // The background is 40 wider than the text, e.g. a preferred width of 200 gives 240.
        _imgBg.width = (int)_descText.preferredWidth + 40;

        gameObject.SetActive(true);
        _callbackFinish = callback; 
    }

    public void OnFinish()
    {
        _callbackFinish?.Invoke(this);
        _callbackFinish = null;
    }
}
