// Stand-in for the Spine runtime (Spine): the animation state. It keeps one entry per track and
// advances them in Update; Complete fires each time an entry's animation duration is passed (every
// loop for looping ones). A non-looping entry stays on its last frame until replaced or cleared.
// Complete handlers run after the state's own work, so they may set new animations. Mixing and
// posing are not computed.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationStateData
    {
        internal SkeletonData skeletonData;

        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null) throw new ArgumentNullException("skeletonData");
            this.skeletonData = skeletonData;
        }

        public float DefaultMix { get; set; }

        public void SetMix(string fromName, string toName, float duration)
        {
            Animation from = skeletonData.FindAnimation(fromName);
            if (from == null) throw new ArgumentException("Animation not found: " + fromName, "fromName");
            Animation to = skeletonData.FindAnimation(toName);
            if (to == null) throw new ArgumentException("Animation not found: " + toName, "toName");
        }
    }

    public class TrackEntry
    {
        internal Animation animation;
        internal bool loop, updated;
        internal float trackTime;

        public Animation Animation { get { return animation; } }

        public bool Loop { get { return loop; } }

        public override string ToString() { return animation == null ? "<none>" : animation.name; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        internal AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event TrackEntryDelegate Complete;

        public AnimationState(AnimationStateData data)
        {
            if (data == null) throw new ArgumentNullException("data");
            this.data = data;
        }

        public AnimationStateData Data { get { return data; } }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void Update(float delta)
        {
            List<TrackEntry> completed = new List<TrackEntry>();
            foreach (TrackEntry entry in tracks)
            {
                if (entry == null) continue;
                float last = entry.trackTime;
                entry.trackTime += delta;
                float duration = entry.animation.duration;
                bool complete = entry.loop
                    ? duration == 0f || (int)(entry.trackTime / duration) > (int)(last / duration)
                    : entry.trackTime >= duration && (last < duration || !entry.updated);
                entry.updated = true;
                if (complete) completed.Add(entry);
            }
            foreach (TrackEntry entry in completed)
                if (Complete != null) Complete(entry);
        }

        // Posing the skeleton from the timelines is rendering; nothing to apply here.
        public bool Apply(Skeleton skeleton)
        {
            if (skeleton == null) throw new ArgumentNullException("skeleton");
            return tracks.Exists(t => t != null);
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.skeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return SetAnimation(trackIndex, animation, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException("animation");
            while (tracks.Count <= trackIndex) tracks.Add(null);
            TrackEntry entry = new TrackEntry { animation = animation, loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < tracks.Count) tracks[trackIndex] = null;
        }
    }
}
