// Stand-in for the Spine runtime's animation state (Spine.AnimationState, TrackEntry): plays nothing, but tracks advance with the stand-in's frames and fire Complete.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; }
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class TrackEntry
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public event TrackEntryDelegate Start, End, Complete;

        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float TrackTime { get; set; }
        public float TimeScale { get; set; } = 1f;
        /// <summary>
        /// Stored only: entries are never mixed, whereas Spine crossfades from the previous
        /// animation over this time.
        /// </summary>
        public float MixDuration { get; set; }
        public bool IsComplete => TrackTime >= Animation.Duration;

        internal void OnStart() => Start?.Invoke(this);
        internal void OnEnd() => End?.Invoke(this);

        internal void Advance(float delta)
        {
            float before = TrackTime;
            TrackTime += delta * TimeScale;
            float duration = Animation.Duration;
            if (duration <= 0f) { if (before == 0f) Complete?.Invoke(this); return; }
            // Complete fires at the end of each loop, once for a non-looping entry.
            int loopsBefore = (int)(before / duration), loopsAfter = (int)(TrackTime / duration);
            if (!Loop) { if (before < duration && TrackTime >= duration) Complete?.Invoke(this); return; }
            for (int i = loopsBefore; i < loopsAfter; i++) Complete?.Invoke(this);
        }

        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }

    public class AnimationState
    {
        readonly SkeletonData data;
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        public float TimeScale { get; set; } = 1f;

        public AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            if (tracks.TryGetValue(trackIndex, out var old)) old.OnEnd();
            var entry = new TrackEntry { TrackIndex = trackIndex, Animation = data.FindAnimation(animationName), Loop = loop };
            tracks[trackIndex] = entry;
            entry.OnStart();
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;


        public void Update(float delta)
        {
            foreach (var entry in new List<TrackEntry>(tracks.Values)) entry.Advance(delta * TimeScale);
        }
    }
}
