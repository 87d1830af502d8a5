// Stand-in for the Spine runtime: the skeleton's bones, the keyframe search and curve timeline that
// the game's own RotateTimeline builds on, the types its mesh-generator interfaces name, and
// SkeletonAnimation whose state keeps the animations set and queued per track.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[0];
        public int Count;
        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Math.Max(4, Count * 2));
            Items[Count++] = item;
        }
    }

    public class BoneData
    {
        public float rotation;
    }

    public class Bone
    {
        public BoneData data;
        public float rotation;
        public Bone(BoneData data) { this.data = data; rotation = data.rotation; }
    }

    public class Skeleton
    {
        public ExposedList<Bone> bones = new ExposedList<Bone>();
    }

    public class Event { }
    public class Slot { }
    public class AtlasPage { }

    public class Animation
    {
        /// <summary>Index of the first key (keys are <paramref name="step"/> values apart) whose time is past the target; the last key if none is.</summary>
        public static int binarySearch(float[] values, float target, int step)
        {
            int low = 0, high = values.Length / step - 1;
            while (low < high)
            {
                int mid = (low + high) / 2;
                if (values[mid * step] > target) high = mid;
                else low = mid + 1;
            }
            return low * step;
        }
    }

    /// <summary>A timeline whose keys ease into the next one linearly, stepped, or along a cubic bezier.</summary>
    public abstract class CurveTimeline
    {
        const int STEPPED = 1, BEZIER = 2;
        readonly float[] curves;

        public CurveTimeline(int frameCount) { curves = new float[Math.Max(0, frameCount - 1) * 5]; }

        public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);

        public void SetStepped(int frameIndex) { curves[frameIndex * 5] = STEPPED; }
        /// <summary>A bezier from (0,0) to (1,1) with control points (cx1,cy1) and (cx2,cy2).</summary>
        public void SetCurve(int frameIndex, float cx1, float cy1, float cx2, float cy2)
        {
            int i = frameIndex * 5;
            curves[i] = BEZIER; curves[i + 1] = cx1; curves[i + 2] = cy1; curves[i + 3] = cx2; curves[i + 4] = cy2;
        }

        public float GetCurvePercent(int frameIndex, float percent)
        {
            int i = frameIndex * 5;
            if (curves[i] == STEPPED) return 0;
            if (curves[i] != BEZIER) return percent;
            // Finds the curve parameter whose x is the percent, then returns its y.
            float lo = 0, hi = 1, t = percent;
            for (int n = 0; n < 30; n++)
            {
                t = (lo + hi) / 2;
                if (Bezier(t, curves[i + 1], curves[i + 3]) < percent) lo = t; else hi = t;
            }
            return Bezier(t, curves[i + 2], curves[i + 4]);
        }
        static float Bezier(float t, float c1, float c2)
        {
            float u = 1 - t;
            return 3 * u * u * t * c1 + 3 * u * t * t * c2 + t * t * t;
        }
    }

    public class TrackEntry
    {
        public string Animation;
        public bool Loop;
        public float Delay;
        public TrackEntry Next;
    }

    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry GetCurrent(int trackIndex) { TrackEntry e; return tracks.TryGetValue(trackIndex, out e) ? e : null; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry e = new TrackEntry { Animation = animationName, Loop = loop };
            tracks[trackIndex] = e;
            return e;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry e = new TrackEntry { Animation = animationName, Loop = loop, Delay = delay };
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null) { tracks[trackIndex] = e; return e; }
            while (last.Next != null) last = last.Next;
            last.Next = e;
            return e;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public Spine.AnimationState state = new Spine.AnimationState();
    }
}

namespace Spine.Unity.MeshGeneration
{
    public class SubmeshInstruction { }
    public class SubmeshedMeshInstruction { }
    public class MeshAndMaterials { }
}
