// Stand-in for the Settings Generator asset's Zenvelin.SettingsGenerator.SettingsProvider (plain): the asset that hands out the settings store.
using UnityEngine;

namespace Zenvelin.SettingsGenerator
{
    public class SettingsProvider : ScriptableObject
    {
        private SettingsStore _settings;

        /// <summary>The settings store, loaded from its file under persistentDataPath on first use.</summary>
        public SettingsStore Settings => _settings ??= SettingsStore.Load();
    }
}
