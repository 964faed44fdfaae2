// Stand-in for the Spine runtime's Unity component (Spine.Unity.SkeletonAnimation, SkeletonDataAsset): its state advances each frame; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        SkeletonData data;
        public SkeletonData GetSkeletonData(bool quiet) => data ??= new SkeletonData { Name = name };
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string AnimationName;
        public string initialSkinName;
        public SpriteMaskInteraction maskInteraction;
        public bool loop;
        public float timeScale = 1f;
        // Runtime state: an instantiated copy initializes its own from the fields above.
        [System.NonSerialized] Skeleton skeletonInstance;
        [System.NonSerialized] AnimationState stateInstance;

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;
        public Skeleton Skeleton { get { if (skeletonInstance == null) Initialize(false); return skeletonInstance; } }
        public Skeleton skeleton => Skeleton;
        public AnimationState AnimationState { get { if (stateInstance == null) Initialize(false); return stateInstance; } }
        public AnimationState state => AnimationState;

        public void Initialize(bool overwrite, bool quiet = false)
        {
            if (skeletonInstance != null && !overwrite) return;
            // With no asset assigned, a blank one is made and the component still initializes,
            // whereas Spine leaves the component uninitialized.
            if (skeletonDataAsset == null) skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            var data = skeletonDataAsset.GetSkeletonData(quiet);
            skeletonInstance = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && data.FindSkin(initialSkinName) != null) skeletonInstance.SetSkin(initialSkinName);
            stateInstance = new AnimationState(data);
            if (!string.IsNullOrEmpty(AnimationName)) stateInstance.SetAnimation(0, AnimationName, loop);
        }

        public void Update() => Update(Time.deltaTime);

        public void Update(float deltaTime) => AnimationState.Update(deltaTime * timeScale);
    }
}
