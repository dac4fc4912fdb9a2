// Stand-in for the Mogre renderer (not the real library): animation states keep time, weight, loop and enabled flags.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class AnimationState : IDisposable
    {
        float time;
        public AnimationState(string name, AnimationStateSet parent, float timePos, float length, float weight = 1, bool enabled = false)
        { AnimationName = name; Parent = parent; Length = length; time = timePos; Weight = weight; Enabled = enabled; Loop = true; }
        public string AnimationName { get; private set; }
        public AnimationStateSet Parent { get; private set; }
        public float Length { get; set; }
        public float Weight { get; set; }
        /// <summary>
        /// Enabled only stores the flag here; in Ogre, setting it also adds or removes the state in
        /// its parent set's enabled list.
        /// </summary>
        public bool Enabled { get; set; }
        public bool Loop { get; set; }
        public float TimePosition
        {
            get { return time; }
            set
            {
                time = value;
                if (Loop && Length > 0) { time = time % Length; if (time < 0) time += Length; }
                else if (time < 0) time = 0; else if (time > Length) time = Length;
            }
        }
        public void AddTime(float offset) { TimePosition = time + offset; }
        public void SetTimePosition(float t) { TimePosition = t; }
        public void SetWeight(float w) { Weight = w; }
        public void Dispose() { }
    }
    public partial class AnimationStateSet
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationState CreateAnimationState(string name, float timePos, float length, float weight = 1, bool enabled = false)
        { var s = new AnimationState(name, this, timePos, length, weight, enabled); states[name] = s; return s; }
        public AnimationState GetAnimationState(string name) { AnimationState s; if (!states.TryGetValue(name, out s)) throw new OgreException("No animation entry found named " + name); return s; }
        public bool HasAnimationState(string name) { return states.ContainsKey(name); }
        public AnimationStateIterator GetAnimationStateIterator() { return new AnimationStateIterator(states.Values); }
        public partial class AnimationStateIterator : MapIterator<AnimationState> { internal AnimationStateIterator(IEnumerable<AnimationState> s) : base(s) { } }
        public partial class EnabledAnimationStateIterator : MapIterator<AnimationState> { internal EnabledAnimationStateIterator(IEnumerable<AnimationState> s) : base(s) { } }
    }
}
