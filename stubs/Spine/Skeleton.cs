// Stand-in for the Spine runtime's skeleton and its data (Spine.Skeleton, SkeletonData, Skin): holds skins, tint and scale; draws nothing.
using System.Collections.Generic;

namespace Spine
{
    public class Skin
    {
        public string Name { get; }
        public Skin(string name) { Name = name; }
    }

    public class SkeletonData
    {
        // The stand-in has no animation data: every animation a blank asset is asked for lasts this long.
        public const float DefaultAnimationDuration = 1f;
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        public string Name { get; set; }
        public List<Skin> Skins { get; } = new List<Skin> { new Skin("default") };

        // A blank asset holds every skin it is asked for, as it does animations.
        public Skin FindSkin(string skinName)
        {
            if (string.IsNullOrEmpty(skinName)) return null;
            var skin = Skins.Find(s => s.Name == skinName);
            if (skin == null) Skins.Add(skin = new Skin(skinName));
            return skin;
        }

        // A blank asset holds every animation it is asked for.
        public Animation FindAnimation(string name)
        {
            if (!animations.TryGetValue(name ?? "", out var a))
                animations[name ?? ""] = a = new Animation(name, DefaultAnimationDuration);
            return a;
        }
    }

    public class Skeleton
    {
        public SkeletonData Data { get; }
        public Skin Skin { get; private set; }
        public float ScaleX { get; set; } = 1f;
        public float R { get; set; } = 1f;
        public float G { get; set; } = 1f;
        public float B { get; set; } = 1f;
        public float A { get; set; } = 1f;

        public Skeleton(SkeletonData data) { Data = data; Skin = data.FindSkin("default"); }

        public void SetSkin(string skinName)
        {
            var skin = Data.FindSkin(skinName);
            if (skin == null) throw new System.ArgumentException("Skin not found: " + skinName, nameof(skinName));
            Skin = skin;
        }

        // Blank art has no attachments, so the bounds are empty.
        public void GetBounds(out float x, out float y, out float width, out float height, ref float[] vertexBuffer)
        {
            x = y = width = height = 0f;
            vertexBuffer ??= new float[0];
        }
    }
}
