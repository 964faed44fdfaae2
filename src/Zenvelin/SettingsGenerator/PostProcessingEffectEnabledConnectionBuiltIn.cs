using UnityEngine.Rendering.PostProcessing;

namespace Zenvelin.SettingsGenerator
{
    /// <summary>
    /// A connection that is linked to the enabled/disabled state of a PostProcessEffectSettings.
    /// When the connection is disabled the effect is active. E.g. if you want bloom off then enable this connection.
    /// </summary>
    public class PostProcessingEffectEnabledConnectionBuiltIn<TEffect> : Connection<bool>
        where TEffect : PostProcessEffectSettings
    {
        /// <summary>
        /// In the constructor we disable the effect by default.
        /// </summary>
        public PostProcessingEffectEnabledConnectionBuiltIn()
        {
            // Without a settings volume the constructor leaves the effect untouched, so the
            // connection starts with no default state.
            if (SettingsVolume.Instance != null)
            { 
                var setting = SettingsVolume.Instance.GetOrAddComponent<TEffect>();
                if (setting != null)
                {
                    setting.active = false;
                    // Overriding the enabled parameter makes this volume's false value win over
                    // other volumes, not only the active flag.
                    setting.enabled.Override(true);
                    setting.enabled.value = false;
                }
            }
        }

        /// <summary>
        /// Get returns TRUE if disabled!
        /// </summary>
        /// <returns></returns>
        public override bool Get()
        {
            if (SettingsVolume.Instance == null)
            {
                // With no volume the effect counts as not disabled.
                return false;
            }

            // Get the effect from the volume.
            var setting = SettingsVolume.Instance.GetOrAddComponent<TEffect>();

            // Check if the component was found.
            if (setting != null)
            {
                // Inverted on purpose: true means the effect is off, matching Set.
                return setting.active == false;
            }

            return false;
        }


        /// <summary>
        /// Set expects TRUE to disable the effect!
        /// </summary>
        /// <param name="enable"></param>
        public override void Set(bool enable)
        {
            if (SettingsVolume.Instance == null)
            {
                return;
            }

            var setting = SettingsVolume.Instance.GetOrAddComponent<TEffect>();
            if (setting != null)
            {
                // The active flag and the enabled override set in the constructor are
                // flipped together.
                setting.active = !enable;
                setting.enabled.value = !enable;
                // Keeps the volume on the main camera's layer so the change is picked up.
                SettingsVolume.Instance.MatchMainCameraLayer();
            }

            // Listeners are notified even when the effect component could not be found.
            NotifyListenersIfChanged(enable);
        }

    }
}
