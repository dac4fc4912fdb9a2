// Stand-in for the Mogre renderer (not the real library): keyframe animations with node tracks; transform keys interpolate for real.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public enum SkeletonAnimationBlendMode { ANIMBLEND_AVERAGE = 0, ANIMBLEND_CUMULATIVE = 1 }
    public partial struct TimeIndex
    {
        public TimeIndex(float timePos) { TimePos = timePos; }
        public float TimePos { get; private set; }
    }
    public partial class KeyFrame
    {
        public KeyFrame(float time) { Time = time; }
        public float Time { get; internal set; }
    }
    public partial class TransformKeyFrame : KeyFrame
    {
        public TransformKeyFrame(float time) : base(time) { Translate = Vector3.ZERO; Rotation = Quaternion.IDENTITY; Scale = Vector3.UNIT_SCALE; }
        public Vector3 Translate { get; set; }
        public Quaternion Rotation { get; set; }
        public Vector3 Scale { get; set; }
    }
    public partial class NodeAnimationTrack
    {
        readonly List<TransformKeyFrame> keys = new List<TransformKeyFrame>();
        public NodeAnimationTrack(Animation parent, ushort handle) { Parent = parent; Handle = handle; }
        public Animation Parent { get; private set; }
        public ushort Handle { get; private set; }
        public Node AssociatedNode { get; set; }
        public bool UseShortestRotationPath { get; set; }
        public KeyFrame CreateKeyFrame(float timePos)
        {
            var k = new TransformKeyFrame(timePos);
            int i = keys.FindIndex(x => x.Time > timePos);
            if (i < 0) keys.Add(k); else keys.Insert(i, k);
            return k;
        }
        public void GetInterpolatedKeyFrame(TimeIndex timeIndex, KeyFrame kf)
        {
            var r = (TransformKeyFrame)kf;
            if (keys.Count == 0) { r.Translate = Vector3.ZERO; r.Rotation = Quaternion.IDENTITY; r.Scale = Vector3.UNIT_SCALE; return; }
            float t = timeIndex.TimePos;
            int i = keys.FindIndex(x => x.Time > t);
            TransformKeyFrame a, b;
            if (i < 0) a = b = keys[keys.Count - 1];
            else if (i == 0) a = b = keys[0];
            else { a = keys[i - 1]; b = keys[i]; }
            // Translate and scale are always blended linearly here, even when
            // DefaultInterpolationMode is IM_SPLINE, a mode in which Ogre uses spline
            // interpolation; for example, at t=1.5 between keys at 1 and 2, f is 0.5.
            float f = b.Time > a.Time ? (t - a.Time) / (b.Time - a.Time) : 0;
            r.Translate = a.Translate + (b.Translate - a.Translate) * f;
            r.Scale = a.Scale + (b.Scale - a.Scale) * f;
            r.Rotation = Animation.DefaultRotationInterpolationMode == Animation.RotationInterpolationMode.RIM_SPHERICAL
                ? Quaternion.Slerp(f, a.Rotation, b.Rotation, UseShortestRotationPath) : Quaternion.Nlerp(f, a.Rotation, b.Rotation, UseShortestRotationPath);
        }
    }
    public partial class Animation
    {
        public enum InterpolationMode { IM_LINEAR, IM_SPLINE }
        public enum RotationInterpolationMode { RIM_LINEAR, RIM_SPHERICAL }
        public static InterpolationMode DefaultInterpolationMode { get; set; }
        public static RotationInterpolationMode DefaultRotationInterpolationMode { get; set; }
        readonly SortedDictionary<ushort, NodeAnimationTrack> tracks = new SortedDictionary<ushort, NodeAnimationTrack>();
        public Animation(string name, float length) { Name = name; Length = length; }
        public string Name { get; private set; }
        public float Length { get; set; }
        /// <summary>
        /// A repeated handle silently replaces the earlier track here, whereas Ogre throws a
        /// duplicate-item exception.
        /// </summary>
        public NodeAnimationTrack CreateNodeTrack(ushort handle) { var t = new NodeAnimationTrack(this, handle); tracks[handle] = t; return t; }
        public NodeAnimationTrack CreateNodeTrack(ushort handle, Node node) { var t = CreateNodeTrack(handle); t.AssociatedNode = node; return t; }
        public NodeAnimationTrack GetNodeTrack(ushort handle) { NodeAnimationTrack t; if (!tracks.TryGetValue(handle, out t)) throw new OgreException("Cannot find node track with the specified handle " + handle); return t; }
        public NodeTrackIterator GetNodeTrackIterator() { return new NodeTrackIterator(tracks.Values); }
        public partial class NodeTrackIterator : MapIterator<NodeAnimationTrack> { internal NodeTrackIterator(IEnumerable<NodeAnimationTrack> s) : base(s) { } }
    }
}
