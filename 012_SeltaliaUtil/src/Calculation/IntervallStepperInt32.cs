using System;

namespace Seltalia.Util.Calculation
{
    /// <summary>
    /// Int32 version of an IntervallStepper
    /// </summary>
    public sealed class IntervallStepperInt32 : IntervallStepper<int>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntervallStepperInt32"/> class.
        /// </summary>
        /// <param name="intervall">The intervall.</param>
        public IntervallStepperInt32(int intervall)
            : this(intervall, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntervallStepperInt32"/> class.
        /// </summary>
        /// <param name="intervall">The intervall.</param>
        /// <param name="offset">The offset.</param>
        public IntervallStepperInt32(int intervall, int offset)
            : base(intervall, offset)
        {
            // A zero interval becomes 1, because GetStep divides by the interval.
            if (this.intervall == 0) this.intervall = 1;
        }

        /// <summary>
        /// Gets a step from a data value and an approximation of the step
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="intervall">The intervall.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="step">The approximated step.</param>
        /// <param name="exactStep">The accurate step</param>
        protected override void GetStep(int data, ref int intervall, ref int offset, out int step, out float exactStep)
        {
            // The result is in step units from the offset. With interval 10 and offset 3, data 28
            // gives 2.5.
            exactStep = (float)(data - offset) / intervall;
            // Math.Round defaults to round-half-to-even, so 2.5 becomes step 2 and 3.5 becomes
            // step 4.
            step = (int)Math.Round(exactStep);
        }

        /// <summary>
        /// Gets the data from an approximated step
        /// </summary>
        /// <param name="step">The step.</param>
        /// <param name="intervall">The intervall.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="position">The data.</param>
        protected override void GetData(int step, ref int intervall, ref int offset, out int position)
        {
            // This is the inverse of GetStep for whole steps. Step 2 with interval 10 and offset 3
            // gives 23.
            position = offset + intervall * step;
        }

        /// <summary>
        /// Gets the data from an accurate step
        /// </summary>
        /// <param name="accurateStep">The accurate step.</param>
        /// <param name="intervall">The intervall.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="position">The data.</param>
        protected override void GetData(float accurateStep, ref int intervall, ref int offset, out int position)
        {
            position = offset + (int)Math.Round(intervall * accurateStep);
        }
    }
}
