// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip): plain, it shows nothing; a clip "plays" for its length in frames of game time and then stops.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>Length in seconds; 0 for a blank clip (which then plays until stopped).</summary>
        public double length { get; internal set; }
    }

    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public event EventHandler prepareCompleted;

        private bool m_Preparing;
        private bool m_Prepared;
        private bool m_Playing;

        private VideoClip m_Clip;
        private double m_Time;

        public VideoClip clip { get => m_Clip; set { m_Clip = value; m_Prepared = false; m_Playing = false; m_Time = 0; } }
        public bool isPlaying => m_Playing;

        /// <summary>Preparation finishes on the next frame, firing prepareCompleted.</summary>
        public void Prepare()
        {
            if (m_Prepared) { prepareCompleted?.Invoke(this); return; }
            m_Preparing = true;
        }

        public void Play()
        {
            m_Prepared = true;
            m_Preparing = false;
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Prepared = false;
            m_Time = 0;
        }

        private void Update()
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                m_Prepared = true;
                prepareCompleted?.Invoke(this);
            }
            if (!m_Playing) return;
            m_Time += Time.deltaTime;
            if (m_Clip != null && m_Clip.length > 0 && m_Time >= m_Clip.length)
            {
                m_Playing = false;
                m_Time = 0;
            }
        }
    }
}
