// Stand-in for Unity's render pipeline types (UnityEngine.Rendering.Volume, Rendering.PostProcessing effect settings, Rendering.Universal): plain, they hold what the game sets and affect no image.
namespace UnityEngine.Rendering
{
    /// <summary>A post-processing volume in the scene.</summary>
    public class Volume : MonoBehaviour { }
}

namespace UnityEngine.Rendering.PostProcessing
{
    public class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;

        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }
    }

    public sealed class BoolParameter : ParameterOverride<bool> { }

    /// <summary>Settings of one post-processing effect; "active" switches it, "enabled" is its overridable on/off parameter.</summary>
    public class PostProcessEffectSettings : ScriptableObject
    {
        public bool active = true;
        public BoolParameter enabled = new BoolParameter { value = true };
    }
}

namespace UnityEngine.Rendering.Universal
{
    // The namespace of the Universal Render Pipeline; the game imports it without using a member.
    public class UniversalAdditionalCameraData : MonoBehaviour { }
}
