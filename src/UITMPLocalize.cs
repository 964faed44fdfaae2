/*
 * Fills a TextMeshPro text from the localization table using key. It refreshes on Start, on each
 * re-enable after Start, and on every onLocalize event. An empty key takes the text already in the
 * component as the key and keeps it for later language changes.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class UITMPLocalize : MonoBehaviour
{
    private bool mStarted = false;
    
    public string key;

    private void OnEnable()
    {
        if (mStarted)
            OnLocalize();
    }

    private void Start()
    {
        mStarted = true;
        OnLocalize();
        Localization.onLocalize += OnLocalize;
    }

    private void OnDestroy()
    {
        Localization.onLocalize -= OnLocalize;
    }

    private void OnLocalize()
    {
        if (string.IsNullOrEmpty(key))
        {
            var tmpText = GetComponent<TMP_Text>();
            if (tmpText != null)
                key = tmpText.text;
        }

        if (!string.IsNullOrEmpty(key))
        {
            string localized = Localization.Get(key);
            GetComponent<TMP_Text>().text = localized;
        }
    }
}
