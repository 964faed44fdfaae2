// Stand-in for Unity's audio types (AudioSource, AudioClip, UnityEngine.Audio.AudioMixer/AudioMixerGroup): plain, they hold what the game sets and play nothing; a source plays for its clip's length in real time.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Length in seconds; 0 for a blank clip (which then plays until stopped).</summary>
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        private AudioMixerGroup m_OutputAudioMixerGroup;
        private bool m_GroupFilled;
        private bool m_Playing;
        private bool m_Paused;
        private float m_StartedAt;
        private float m_PlayedBeforePause;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        /// <summary>On a blank scene/prefab object (blank art) the source is routed to a blank mixer group, as the game's scenes route theirs.</summary>
        public AudioMixerGroup outputAudioMixerGroup
        {
            get
            {
                if (!m_GroupFilled)
                {
                    m_GroupFilled = true;
                    if (m_OutputAudioMixerGroup == null && m_GameObject != null && m_GameObject.m_BlankDepth >= 0)
                        m_OutputAudioMixerGroup = new AudioMixerGroup { name = "Master" };
                }
                return m_OutputAudioMixerGroup;
            }
            set { m_GroupFilled = true; m_OutputAudioMixerGroup = value; }
        }

        private float Elapsed => m_PlayedBeforePause + (m_Paused ? 0f : Time.unscaledTime - m_StartedAt);

        /// <summary>Playing is a state only; it ends by itself once a non-looping clip's length has passed.</summary>
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused) return false;
                if (!loop && clip != null && clip.length > 0f && Elapsed >= clip.length) m_Playing = false;
                return m_Playing;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_PlayedBeforePause = 0f;
            m_StartedAt = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_PlayedBeforePause = 0f;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PlayedBeforePause = Elapsed;
            m_Paused = true;
        }

        /// <summary>A one-shot plays alongside and changes no state here.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Values[name] = value;
            return true;
        }

        /// <summary>An exposed parameter not yet set reads 0 (dB).</summary>
        public bool GetFloat(string name, out float value)
        {
            m_Values.TryGetValue(name, out value);
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
        private AudioMixer m_AudioMixer;
        /// <summary>A group always belongs to a mixer; a blank group gets a blank mixer.</summary>
        public AudioMixer audioMixer => m_AudioMixer ??= new AudioMixer { name = name };
    }
}
