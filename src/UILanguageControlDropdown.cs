/*
 * Keeps a uGUI dropdown and the current localization language in step in both directions. Start
 * subscribes to selection changes and to localization changes, then calls Refresh. Refresh
 * rebuilds the options from Localization.knownLanguages and selects the current language.
 * stopPropagation keeps its own updates from being treated as a user choice. A user selection sets
 * Localization.language and runs onChange.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenvelin.UGUIComponentsForSettings;

public class UILanguageControlDropdown : MonoBehaviour
{
    /// <summary>
    /// Notification triggered when the language changes.
    /// </summary>

    public List<EventDelegate> onChange = new List<EventDelegate>();

    protected DropDownUGUI dropDownUGUI;

    protected bool stopPropagation = false;

    public DropDownUGUI DropDownUGUI
    {
        get
        {
            // Looked up once on first use and cached.
            if( dropDownUGUI == null)
            {
                dropDownUGUI = GetComponent<DropDownUGUI>();
            }
            return dropDownUGUI;
        }
    }

    public void Start()
    {
        DropDownUGUI.OnSelectionChanged += onSelectionChanged;
        Localization.onLocalize += Refresh;
        Refresh();
    }

    public void OnDestroy()
    {
        if(DropDownUGUI != null)
        { 
            DropDownUGUI.OnSelectionChanged -= onSelectionChanged;
        }
        Localization.onLocalize -= Refresh;
    }

    protected void onSelectionChanged(int selectedIndex)
    {
        if (stopPropagation)
            return;

        ChangeLanguage(selectedIndex);
    }

    public void Refresh()
    {
        try
        {
            // Set before the options and index change, so onSelectionChanged ignores anything
            // raised meanwhile. It is cleared in finally, so an exception cannot leave it stuck.
            stopPropagation = true;

            int langIdx = -1;
            for (int i = 0, imax = Localization.knownLanguages.Length; i < imax; ++i)
            {
                if (Localization.knownLanguages[i] == Localization.language)
                {
                    langIdx = i;
                    break;
                }
            }

            refreshOptions();

            // If the current language is not known, the selection is left as it was.
            if (langIdx != -1)
            {
                DropDownUGUI.SelectedIndex = langIdx;
            }
        }
        finally
        {
            stopPropagation = false;
        }
    }

    protected void refreshOptions()
    {
        List<string> langList = new List<string>();
        for (var i = 0; i < Localization.knownLanguages.Length; i++)
        {
            langList.Add(Localization.knownLanguages[i]);
        }

        // With no known languages, the options that are already there are kept.
        if (langList.Count == 0)
            return;

        DropDownUGUI.SetOptions(langList);
    }

    private void ChangeLanguage(int selectedIndex)
    {
        // The option index maps straight to knownLanguages because refreshOptions adds the options
        // in that same order.
        Localization.language = Localization.knownLanguages[selectedIndex];
        EventDelegate.Execute(onChange);
    }
}
