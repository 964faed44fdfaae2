// Stand-in for the Settings Generator asset's Zenvelin.UGUIComponentsForSettings.ToggleUGUI (plain): a settings menu's toggle of a bool setting, found by its id in the settings provider; a click switches the setting, its connection with it. Draws nothing.
using UnityEngine;
using Zenvelin.SettingsGenerator;

namespace Zenvelin.UGUIComponentsForSettings
{
    public class ToggleUGUI : MonoBehaviour
    {
        public SettingsProvider SettingsProvider;
        public string SettingID;

        private Setting<bool> Setting => SettingsProvider.Settings.GetBool(SettingID);

        public bool IsOn => Setting.GetValue();

        public void OnClick()
        {
            Setting.SetValue(!IsOn, true);
        }
    }
}
