/*
 * Stores a replay as a list of timed frames, each mapping string keys to a position, rotation and
 * scale, and turns a playback time into a frame. Recording code appends frames with Expose, and
 * playback reads them by index with GetFrame or EvaluateInt, or by time with Evaluate. Evaluate
 * binary-searches the list by time through FrameComparer, finds the two frames around the
 * requested time and either blends their transforms or picks the nearer frame. Because of that
 * search, frames must be exposed in increasing time order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Film plays a role of storage of cinematographic data (sequence of frames).
/// </summary>
[Serializable]
public class Film
{
    /// <summary>
    /// FrameInfo structure has time of frame and transforms which have changes on it.
    /// </summary>
    [Serializable]
    public struct FrameInfo : IComparable<FrameInfo>
    {
        /// <summary>
        /// Time of frame.
        /// </summary>
        public float time;

        /// <summary>
        /// Changed transforms at this frame.
        /// </summary>
        public Dictionary<string, TransformInfo> changedTransforms;

        /// <summary>
        /// Comparison to other FrameInfo (IComparable implementation).
        /// </summary>
        /// <param name="other">other frame</param>
        /// <returns></returns>
        public int CompareTo(FrameInfo other)
        {
            // Ordering by time alone lets Evaluate find a frame with a probe that carries only a
            // time; the transform dictionary plays no part in the comparison.
            return time.CompareTo(other.time);
        }
    }

    /// <summary>
    /// TransformInfo structure has position, rotation and local scale of frame for one transform.
    /// </summary>
    [Serializable]
    public struct TransformInfo
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale;

        /// <summary>
        /// All three members are compared with Unity's own operators, which for Vector3 and
        /// Quaternion accept tiny differences instead of testing exact bits.
        /// </summary>
        public static bool operator ==(TransformInfo a, TransformInfo b)
        {
            return a.position == b.position && a.rotation == b.rotation && a.localScale == b.localScale;
        }

        public static bool operator !=(TransformInfo a, TransformInfo b)
        {
            return a.position != b.position || a.rotation != b.rotation || a.localScale != b.localScale;
        }

        public override bool Equals(object obj)
        {
            return (TransformInfo)obj == this;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Wraps FrameInfo.CompareTo so that the BinarySearch overload of List that takes an IComparer
    /// can be used.
    /// </summary>
    public class FrameComparer : IComparer<FrameInfo>
    {
        public int Compare (FrameInfo x, FrameInfo y)
        {
            return x.CompareTo(y);
        }
    }


    /// <summary>
    /// Frames stay in the order they were exposed, and Evaluate's binary search relies on that
    /// order rising by time.
    /// </summary>
    private List<FrameInfo> frames = new List<FrameInfo>();

    private FrameComparer frameComparer = new FrameComparer();

    /// <summary>
    /// Count of frames.
    /// </summary>
    public int FrameCount
    {
        get { return frames.Count; }
    }

    /// <summary>
    /// Lenght of film in seconds.
    /// </summary>
    public float Duration
    {
        // Read from the last frame's time, so it counts from time zero rather than from the first
        // frame; an empty film reports 0.
        get { return frames.Count > 0 ? frames[frames.Count - 1].time : 0; }
    }

    /// <summary>
    /// Get frame i out.
    /// </summary>
    /// <param name="i">Frame index.</param>
    /// <returns></returns>
    public FrameInfo GetFrame (int i)
    {
        // Out-of-range indices are clamped, so -3 gives frame 0 and an index past the end gives
        // the final frame.
        int clampedIndex = Mathf.Clamp(i, 0, FrameCount - 1);
        return frames[clampedIndex];
    }

    /// <summary>
    /// Include frame to collection that uses Evaluate function.
    /// </summary>
    /// <param name="frame">Frame that contains a new frame.</param>
    public void Expose(FrameInfo frame)
    {
        if (frames == null)
        {
            frames = new List<FrameInfo>();
        }
        // Frames are appended without sorting, so callers must expose them in increasing time
        // order for Evaluate to find the right neighbours.
        frames.Add(frame);
    }

    /// <summary>
    /// Get frame by index without interpolation.
    /// </summary>
    /// <param name="index">Frame index.</param>
    /// <returns></returns>
    public FrameInfo EvaluateInt(int index)
    {
        // The index is clamped the same way as in GetFrame.
        return frames[Mathf.Clamp(index, 0, frames.Count - 1)];
    }

    /// <summary>
    /// Get frane that exposed before certain time.
    /// Interpolates two transforms of frames if lerp eqauls to true.
    /// </summary>
    /// <param name="time">time of certain frame.</param>
    /// <param name="lerp">should transforms be interpolated?</param>
    /// <returns></returns>
    public FrameInfo Evaluate(float time, bool lerp = true)
    {
        // An empty film yields a default frame with time 0 and a null transform dictionary.
        if (frames.Count == 0)
        {
            return new FrameInfo();
        }

        // get frame just on the end of the collection
        if (time >= frames[frames.Count - 1].time)
        {
            // A time at or past either end returns that boundary frame unchanged, which also makes
            // the search below land strictly between two existing frames.
            return frames[frames.Count - 1];
        }

        // get frame just in the begining of the collection
        if (time <= frames[0].time)
        {
            return frames[0];
        }

        // The probe carries only the time; when lerp is on, the same struct is filled in and
        // returned as the blended frame, keeping the requested time.
        FrameInfo search = new FrameInfo();
        search.time = time;

        // search for frame
        int index = frames.BinarySearch(search, frameComparer);
        // A miss returns the complement of the first larger element's index, so one less is the
        // earlier neighbour. With frame times 0, 0.5 and 1.0 and time 0.7, the search gives ~2,
        // prevFrameIndex is 1 and delta is 0.2 / 0.5 = 0.4. Without lerp the earlier frame is
        // returned, because 0.4 < 0.5.
        int prevFrameIndex = index < 0 ? ~index - 1 : index; // for not finded searches
        FrameInfo prevFrame = frames[prevFrameIndex];
        FrameInfo nextFrame = frames[prevFrameIndex + 1];

        // calculate time rate between neigted frames
        float delta = (time - prevFrame.time) / (nextFrame.time - prevFrame.time);

        // interpolate frames
        if (lerp)
        {
            // Capacity is twice the earlier frame's entry count, so the dictionary has room to
            // fill without resizing.
            search.changedTransforms = new Dictionary<string, TransformInfo>(prevFrame.changedTransforms.Count << 1);

            foreach (KeyValuePair<string, TransformInfo> prevTransformInfoPair in prevFrame.changedTransforms)
            {
                TransformInfo nextTransformInfo;
                // A key present in both frames is blended: position and scale linearly, rotation
                // by spherical interpolation. A key found only in the earlier frame is copied
                // unchanged, and a key found only in the later frame is left out of the result.
                if (nextFrame.changedTransforms.TryGetValue(prevTransformInfoPair.Key, out nextTransformInfo))
                {
                    TransformInfo interpolatedTransform = new TransformInfo();
                    interpolatedTransform.position = Vector3.Lerp(prevTransformInfoPair.Value.position, nextTransformInfo.position, delta);
                    interpolatedTransform.rotation = Quaternion.Slerp(prevTransformInfoPair.Value.rotation, nextTransformInfo.rotation, delta);
                    interpolatedTransform.localScale = Vector3.Lerp(prevTransformInfoPair.Value.localScale, nextTransformInfo.localScale, delta);
                    search.changedTransforms.Add(prevTransformInfoPair.Key, interpolatedTransform);
                }
                else
                {
                    search.changedTransforms.Add(prevTransformInfoPair.Key, prevTransformInfoPair.Value);
                }
            }

            return search;
        }

        // select best of two frames
        return delta < 0.5f ? prevFrame : nextFrame;
    }
}
