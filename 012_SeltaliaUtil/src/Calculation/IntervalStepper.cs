/*
 * Keeps three linked views of one point on an evenly spaced grid: a whole step index, a fractional
 * step and a position of type T. Each setter stores what it is given, asks the subclass to compute
 * the other views (passing interval and offset by ref), and returns the instance so calls can be
 * chained. Until a setter runs, all three views hold their default values.
 */
using System;

namespace Seltalia.Util.Calculation
{
    public abstract class IntervallStepper<T>
    {
        private Int32 step;
        private Single accurateStep;

        private T position;

        protected T intervall;
        private T offset;

        protected abstract void GetStep(T data, ref T intervall, ref T offset, out Int32 step, out Single accurateStep);

        protected abstract void GetData(Int32 step, ref T intervall, ref T offset, out T position);
        protected abstract void GetData(Single accurateStep, ref T intervall, ref T offset, out T position);

        public Int32 Step { get { return step; } }
        public Single AccurateStep { get { return accurateStep; } }
        public T Position { get { return position; } }
        public T Intervall { get { return intervall; } }
        public T Offset { get { return offset; } }


        protected IntervallStepper(T intervall, T offset) { this.intervall = intervall; this.offset = offset; }

        /// <summary>
        /// The whole step also becomes the fractional step, so Step 3 gives AccurateStep 3.0.
        /// </summary>
        public IntervallStepper<T> SetStep(Int32 step) { this.step = step; accurateStep = step; GetData(step, ref intervall, ref offset, out position); return this; }
        /// <summary>
        /// Math.Round rounds halves to even, so 2.5 gives Step 2 while the position is still
        /// computed from 2.5.
        /// </summary>
        public IntervallStepper<T> SetAccurateStep(Single accuateStep) { step = (Int32)Math.Round(accuateStep); accurateStep = accuateStep; GetData(accurateStep, ref intervall, ref offset, out position); return this; }
        public IntervallStepper<T> SetPosition(T position) { this.position = position; GetStep(position, ref intervall, ref offset, out step, out accurateStep); return this; }
    }



    public sealed class IntervallStepperSingle :
        IntervallStepper<Single>
    {
        public IntervallStepperSingle(Single intervall) : base(intervall, 0) { }
        public IntervallStepperSingle(Single intervall, Single offset) : base(intervall, offset) { }

        /// <summary>
        /// With interval 0.5 and offset 1, data 2.3 gives exactStep (2.3 - 1) / 0.5 = 2.6 and step
        /// 3.
        /// </summary>
        protected override void GetStep(Single data, ref Single intervall, ref Single offset, out Int32 step, out Single exactStep)
        {
            exactStep = (data - offset) / intervall;
            step = (Int32)Math.Round(exactStep);
        }

        /// <summary>
        /// Inverse of GetStep: step 3 with interval 0.5 and offset 1 gives position 1 + 0.5 * 3 =
        /// 2.5.
        /// </summary>
        protected override void GetData(Int32 step, ref Single intervall, ref Single offset, out Single position)
        {
            position = offset + intervall * step;
        }

        protected override void GetData(Single accurateStep, ref Single intervall, ref Single offset, out Single position)
        {
            position = offset + intervall * accurateStep;
        }
    }
}
