/*
 * Stand-in for the Spine runtime (spine-csharp and spine-unity): the types src/Spine names and the
 * members the game calls, as plain holders of state. AnimationState keeps the current entry and a
 * queue per track; a non-looping entry gives way to the next queued one after its duration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class AtlasPage
    {
        public string name;
    }

    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }

        public string name => Name;

        public float Duration { get; }
    }

    public class SkeletonData
    {
        public const float DefaultDuration = 0.5f;

        /// <summary>
        /// Any name gives a new 0.5-second animation in this stub, unlike spine-csharp, which
        /// returns null for a name the skeleton data lacks and takes each duration from the data.
        /// </summary>
        public Animation FindAnimation(string animationName) { return new Animation(animationName, DefaultDuration); }
    }

    public class Skeleton
    {
        public SkeletonData data { get; } = new SkeletonData();

        public string PosedAnimation { get; internal set; }

        public void SetToSetupPose() { PosedAnimation = null; }

        /// <summary>
        /// Does nothing here, while in spine-csharp it computes every bone's world transform.
        /// </summary>
        public void UpdateWorldTransform() { }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }

        public bool Loop { get; internal set; }

        public float TrackTime { get; internal set; }
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> _current = new Dictionary<int, TrackEntry>();
        private readonly Dictionary<int, Queue<TrackEntry>> _queued = new Dictionary<int, Queue<TrackEntry>>();

        private static TrackEntry Entry(string name, bool loop)
        {
            return new TrackEntry { Animation = new Animation(name, SkeletonData.DefaultDuration), Loop = loop };
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = Entry(animationName, loop);
            _current[trackIndex] = entry;
            _queued.Remove(trackIndex);
            return entry;
        }

        /// <summary>
        /// The delay is ignored in this stub: a queued entry starts once the current non-looping
        /// entry has run its duration, while Spine uses the delay to schedule it.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = Entry(animationName, loop);
            if (!_current.ContainsKey(trackIndex))
                _current[trackIndex] = entry;
            else
            {
                if (!_queued.ContainsKey(trackIndex))
                    _queued[trackIndex] = new Queue<TrackEntry>();
                _queued[trackIndex].Enqueue(entry);
            }
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex) { return _current.TryGetValue(trackIndex, out var e) ? e : null; }

        public void ClearTracks()
        {
            _current.Clear();
            _queued.Clear();
        }

        public void Update(float delta)
        {
            foreach (var track in new List<int>(_current.Keys))
            {
                var entry = _current[track];
                entry.TrackTime += delta;
                if (!entry.Loop && entry.TrackTime >= entry.Animation.Duration && _queued.TryGetValue(track, out var queue) && queue.Count > 0)
                    _current[track] = queue.Dequeue();
            }
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : Object
    {
    }

    public class MeshGenerator
    {
    }

    public class SkeletonRenderer : MonoBehaviour
    {
        // Runtime state, not serialized (as in Unity): each clone keeps its own.
        [System.NonSerialized] public Skeleton skeleton = new Skeleton();
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        [System.NonSerialized] public AnimationState state = new AnimationState();

        private void Update() { state.Update(Time.deltaTime); }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public float timeScale = 1f;

        public AnimationState AnimationState { get; } = new AnimationState();

        private void Update() { AnimationState.Update(Time.deltaTime * timeScale); }
    }

    public static class SkeletonExtensions
    {
        public static void PoseWithAnimation(this Skeleton skeleton, string animationName, float time, bool loop)
        {
            skeleton.PosedAnimation = animationName;
        }
    }
}
