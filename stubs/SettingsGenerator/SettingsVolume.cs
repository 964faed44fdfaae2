// Stand-in for the Settings Generator asset's Zenvelin.SettingsGenerator.SettingsVolume (plain): the post-processing volume that holds the effect settings the settings change.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Zenvelin.SettingsGenerator
{
    public class SettingsVolume : MonoBehaviour
    {
        /// <summary>The active settings volume; null while none is in the scene.</summary>
        public static SettingsVolume Instance { get; private set; }

        private readonly List<PostProcessEffectSettings> _effects = new List<PostProcessEffectSettings>();

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }

        /// <summary>The volume's settings of effect type T, added (as a new, active effect) when it has none.</summary>
        public T GetOrAddComponent<T>() where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings effect in _effects)
                if (effect is T found)
                    return found;
            var added = (T)(object)ScriptableObject.CreateInstance(typeof(T));
            _effects.Add(added);
            return added;
        }

        /// <summary>Puts the volume on the main camera's layer, so that camera picks up its effects.</summary>
        public void MatchMainCameraLayer()
        {
            Camera main = Camera.main;
            if (main != null)
                gameObject.layer = main.gameObject.layer;
        }
    }
}
