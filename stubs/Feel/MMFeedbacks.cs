// Stand-in for Feel (MoreMountains.Feedbacks, MoreMountains.FeedbacksForThirdParty): feedbacks play for their delay in frames and show nothing; the post-processing blender blends a weight over frames.
using UnityEngine;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : MonoBehaviour
    {
        public float InitialDelay;
        bool playing;
        float elapsed;

        public void PlayFeedbacks()
        {
            elapsed = 0f;
            playing = true;
        }

        void Update()
        {
            if (!playing) return;
            elapsed += Time.deltaTime;
            if (elapsed >= InitialDelay) playing = false;
        }
    }

    public class MMF_Player : MMFeedbacks
    {
        Vector3 initialPosition, initialScale;
        bool stored;

        void Awake()
        {
            initialPosition = transform.localPosition;
            initialScale = transform.localScale;
            stored = true;
        }

        public void RestoreInitialValues()
        {
            if (!stored) return;
            transform.localPosition = initialPosition;
            transform.localScale = initialScale;
        }
    }
}

namespace MoreMountains.FeedbacksForThirdParty
{
    public class MMGlobalPostProcessingVolumeAutoBlend_URP : MonoBehaviour
    {
        public float BlendDuration = 1f;
        // The volume's weight: 0 unblended, 1 fully blended.
        float weight;
        float target;
        bool blending;

        public void Blend() { target = 1f; blending = true; }
        public void BlendBack() { target = 0f; blending = true; }
        public void StopBlending() => blending = false;

        void Update()
        {
            if (!blending) return;
            weight = BlendDuration <= 0f ? target : Mathf.MoveTowards(weight, target, Time.deltaTime / BlendDuration);
            if (weight == target) blending = false;
        }
    }
}

namespace MoreMountains.Tools
{
    // Feel's tools namespace: the game names it but calls nothing in it.
    internal static class MMToolsNamespace { }
}
