// Stand-in for the Spine runtime (Spine): the animation state. It keeps one entry per track and
// advances them in Update; Start fires when an entry begins, Complete each time its animation's
// duration is passed (every loop for looping ones) and End when it is replaced or cleared. A
// non-looping entry stays on its last frame until then. Events are queued and raised after the
// state's own work, so handlers may set new animations. Mixing and posing are not computed.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationStateData
    {
        internal SkeletonData skeletonData;
        readonly Dictionary<(Animation, Animation), float> mixes = new Dictionary<(Animation, Animation), float>();

        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null) throw new ArgumentNullException("skeletonData");
            this.skeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get { return skeletonData; } }

        public float DefaultMix { get; set; }

        public void SetMix(string fromName, string toName, float duration)
        {
            Animation from = skeletonData.FindAnimation(fromName);
            if (from == null) throw new ArgumentException("Animation not found: " + fromName, "fromName");
            Animation to = skeletonData.FindAnimation(toName);
            if (to == null) throw new ArgumentException("Animation not found: " + toName, "toName");
            mixes[(from, to)] = duration;
        }

        public float GetMix(Animation from, Animation to)
        {
            float duration;
            return mixes.TryGetValue((from, to), out duration) ? duration : DefaultMix;
        }
    }

    public class TrackEntry
    {
        internal Animation animation;
        internal int trackIndex;
        internal bool loop, updated;
        internal float trackTime, timeScale = 1f;

        public event AnimationState.TrackEntryDelegate Start, End, Complete;

        public Animation Animation { get { return animation; } }

        public int TrackIndex { get { return trackIndex; } }

        public bool Loop { get { return loop; } set { loop = value; } }

        public float TimeScale { get { return timeScale; } set { timeScale = value; } }

        public float TrackTime { get { return trackTime; } set { trackTime = value; } }

        public bool IsComplete { get { return trackTime >= animation.duration; } }

        internal void Raise(int kind, AnimationState state)
        {
            AnimationState.TrackEntryDelegate own = kind == AnimationState.StartEvent ? Start : kind == AnimationState.EndEvent ? End : Complete;
            if (own != null) own(this);
            state.Raise(kind, this);
        }

        public override string ToString() { return animation == null ? "<none>" : animation.name; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        internal const int StartEvent = 0, EndEvent = 1, CompleteEvent = 2;

        internal AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly List<KeyValuePair<TrackEntry, int>> events = new List<KeyValuePair<TrackEntry, int>>();
        bool draining;

        public event TrackEntryDelegate Start, End, Complete;

        public AnimationState(AnimationStateData data)
        {
            if (data == null) throw new ArgumentNullException("data");
            this.data = data;
            TimeScale = 1f;
        }

        public AnimationStateData Data { get { return data; } }

        public float TimeScale { get; set; }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            foreach (TrackEntry entry in tracks)
            {
                if (entry == null) continue;
                float last = entry.trackTime;
                entry.trackTime += delta * entry.timeScale;
                float duration = entry.animation.duration;
                bool complete = entry.loop
                    ? duration == 0f || (int)(entry.trackTime / duration) > (int)(last / duration)
                    : entry.trackTime >= duration && (last < duration || !entry.updated);
                entry.updated = true;
                if (complete) events.Add(new KeyValuePair<TrackEntry, int>(entry, CompleteEvent));
            }
            Drain();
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
            if (tracks[trackIndex] != null) events.Add(new KeyValuePair<TrackEntry, int>(tracks[trackIndex], EndEvent));
            TrackEntry entry = new TrackEntry { animation = animation, trackIndex = trackIndex, loop = loop };
            tracks[trackIndex] = entry;
            events.Add(new KeyValuePair<TrackEntry, int>(entry, StartEvent));
            Drain();
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            events.Add(new KeyValuePair<TrackEntry, int>(current, EndEvent));
            Drain();
        }

        public void ClearTracks()
        {
            bool wasDraining = draining;
            draining = true;
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            tracks.Clear();
            draining = wasDraining;
            Drain();
        }

        // Handlers run after the state's own work; events they cause join the same pass.
        void Drain()
        {
            if (draining) return;
            draining = true;
            try
            {
                for (int i = 0; i < events.Count; i++) events[i].Key.Raise(events[i].Value, this);
            }
            finally
            {
                events.Clear();
                draining = false;
            }
        }

        internal void Raise(int kind, TrackEntry entry)
        {
            TrackEntryDelegate handler = kind == StartEvent ? Start : kind == EndEvent ? End : Complete;
            if (handler != null) handler(entry);
        }
    }
}
