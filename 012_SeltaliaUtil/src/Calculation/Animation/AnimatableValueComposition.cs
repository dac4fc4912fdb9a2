/*
 * Combines a base IUpdatableValue with further animators into one float. Each Update refreshes
 * every animator in insertion order and folds its value into a running total according to its
 * combination mode, then applies an overall scale and shift. After construction or Clear the list
 * starts with one entry in Shift mode, and since the fold starts from zero, that entry passes its
 * value through unchanged. Value holds the result of the last Update and stays 0 until the first
 * one.
 */
using System.Collections.Generic;
using Seltalia.Util.Updater;

namespace Seltalia.Util.Calculation.Animation
{
    public class AnimatableValueComposition : IUpdatableValue, IUpdatable
    {
        /// <summary>
        /// Order matters: each entry's mode applies to the result of all entries before it.
        /// </summary>
        private List<KeyValuePair<IUpdatableValue, ValueCombinationMode>> animators = new List<KeyValuePair<IUpdatableValue, ValueCombinationMode>>();

        private float scale = 1.0f;
        private float shift = 0.0f;
        private float value;

        public float Value
        {
            get { return value; }
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public float Shift
        {
            get { return shift; }
            set { shift = value; }
        }

        public AnimatableValueComposition(IUpdatableValue baseAnimator)
        {
            // Shift on a starting total of 0 makes the result equal the base value.
            animators.Add(new KeyValuePair<IUpdatableValue, ValueCombinationMode>(baseAnimator, ValueCombinationMode.Shift));
        }

        public IUpdatableValue this[int index]
        {
            // Index 0 is the base entry unless it has been removed with TryRemove.
            get { return animators[index].Key; }
        }

        public void Add(IUpdatableValue animator, ValueCombinationMode combinationMode)
        {
            animators.Add(new KeyValuePair<IUpdatableValue, ValueCombinationMode>(animator, combinationMode));
        }

        public bool TryRemove(IUpdatableValue animator)
        {
            // Compares by reference and removes only the first match; the base entry can be
            // removed this way too.
            for (int i = 0; i < animators.Count; ++i)
            {
                if (animators[i].Key == animator)
                {
                    animators.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public void Clear(IUpdatableValue newBaseAnimator)
        {
            animators.Clear();
            Add(newBaseAnimator, ValueCombinationMode.Shift);
        }

        public void Update(long updateTimeFrame)
        {
            // Trace: base 2 (Shift) gives 2, then Combine with 4 gives 3, then Scale with 0.5
            // gives 1.5. With Scale 2 and Shift 1, the final Value is 4.
            value = 0.0f;
            foreach (var animator in animators)
            {
                // Each animator is updated before its value is read, so every entry reflects the
                // same time frame.
                animator.Key.Update(updateTimeFrame);
                switch (animator.Value)
                {
                    case ValueCombinationMode.Combine:
                        value = 0.5f * (value + animator.Key.Value);
                        break;
                    case ValueCombinationMode.Shift:
                        value = value + animator.Key.Value;
                        break;
                    case ValueCombinationMode.Scale:
                        value = value * animator.Key.Value;
                        break;
                    case ValueCombinationMode.Slowest:
                        // Keeps the larger value, so a falling value gives way to the other only
                        // once it has dropped below it.
                        value = System.Math.Max(value, animator.Key.Value);
                        break;
                    default:
                        // Any mode not handled above fails the whole update.
                        throw new System.NotImplementedException();
                }
            }
            // Scale and Shift apply once to the folded result, after all entries.
            value *= scale;
            value += shift;
        }

        /// <summary>
        /// Returns an unordered list that contains all animators,
        /// that need to be updated.
        /// </summary>
        /// <returns>Enumerable list of animators that should be updated.</returns>
        public IEnumerable<IUpdatableValue> UpdatableIterator()
        {
            // Lazy; adding or removing entries while enumerating makes the List enumerator throw
            // InvalidOperationException.
            foreach (KeyValuePair<IUpdatableValue, ValueCombinationMode> entry in animators)
            {
                yield return entry.Key;
            }
        }
        /// <summary>
        /// Returns an unordered list that contains all animators,
        /// that are ini type of <see cref="SingleAnimator" />
        /// </summary>
        /// <returns>
        /// Enumerable list of animator, that are ini type
        /// of <see cref="SingleAnimator" />.
        /// </returns>
        public IEnumerable<SingleAnimator> SingleUpdaterIterator()
        {
            foreach (KeyValuePair<IUpdatableValue, ValueCombinationMode> entry in animators)
            {
                if (entry.Key is SingleAnimator)
                {
                    yield return entry.Key as SingleAnimator;
                }
            }
        }

        /// <summary>
        /// Returns the value from the last Update; it does not update the animators.
        /// </summary>
        public static implicit operator float(AnimatableValueComposition a)
        {
            return a.Value;
        }
    }
}
