// Stand-in for the Mogre renderer (not the real library): an instanced object with custom data and an optional skeleton instance.
using System.Collections.Generic;
namespace Mogre.InstancedGeometry
{
    public class InstancedObject : MovableObject
    {
        readonly Dictionary<uint, Vector4> customData = new Dictionary<uint, Vector4>();
        public InstancedObject(string name, SkeletonInstance skeleton, AnimationStateSet animationStates) : base(name) { SkeletonInstance = skeleton; AnimationStates = animationStates; }
        public SkeletonInstance SkeletonInstance { get; private set; }
        public AnimationStateSet AnimationStates { get; private set; }
        public void SetCustomData(uint index, Vector4 value) { customData[index] = value; }
        public Vector4 GetCustomData(uint index) { Vector4 v; customData.TryGetValue(index, out v); return v; }
        public AnimationState GetAnimationState(string name) { return AnimationStates != null && AnimationStates.HasAnimationState(name) ? AnimationStates.GetAnimationState(name) : null; }
    }
}
