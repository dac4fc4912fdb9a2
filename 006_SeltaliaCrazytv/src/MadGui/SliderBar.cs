/*
 * A horizontal slider built from a progress bar and a draggable button, holding an integer value
 * in [Min, Max] that moves in multiples of Step. The bar stores values divided by Step with
 * integer division, and Value multiplies them back, so values round down to a multiple of Step.
 * Dragging the button or clicking the bar maps the mouse's x offset to a bar value, sets it, moves
 * the button and may play a tick sound; releasing either control raises ChangesFinished. Changed
 * fires on every SetValue, whether it comes from input or from the Value setter.
 */
using System;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.Client;

namespace Seltalia.Crazytv.MadGui
{
    public class SliderBar : Panel
    {
        public const int HEIGHT = 28;
        protected const int BAR_XOFFSET = 14;
        protected const int BAR_YOFFSET = 8;
        protected const int ICON_WIDTH = 28;
        protected const int ICON_HEIGHT = 28;
        /// <summary>
        /// Used both as the bar's pixel height and as the number of equal segments PlayAudioEffect
        /// splits the range into.
        /// </summary>
        protected const int MAX_AUDIO_EFFECT = 12;

        protected static readonly Position BAR_POSITION = new Position(BAR_XOFFSET, BAR_YOFFSET);
        protected static readonly Size ICON_SIZE = new Size(ICON_WIDTH, ICON_HEIGHT);

        protected ProgressBar bar;
        protected Button button;

        private int min;
        private int max;
        private int step;

        public SliderBar(string name, string buttonMaterial, int sliderWidth) : base (name, String.Empty, new Size(sliderWidth, HEIGHT))
        {
            SuspendLayout();

            // The bar is HEIGHT pixels narrower than the panel, leaving room for the button at the
            // ends.
            bar = new ProgressBar(name + "_ProgressBar", "ClockBar", new Size(sliderWidth - HEIGHT, MAX_AUDIO_EFFECT), BAR_POSITION);
            bar.Bar.Orientation = Miyagi.Core.Orientation.Horizontal;
            bar.Bar.Offset = Constants.PROGRESSBAR_FILLOFFSET;
            bar.Border.Size = Constants.PROGRESSBAR_BORDERSIZE;

            button = new Button(name + "_Slider", buttonMaterial, ICON_SIZE);

            Controls.Add(bar);
            Controls.Add(button);

            ResumeLayout();

            button.Dragged += SetValueFromMousePosition;
            bar.MouseClick += SetValueFromMousePosition;
            bar.MouseReleased += OnChangesFinished;
            button.MouseReleased += OnChangesFinished;

            // Field defaults only; bar.Min and bar.Max are written when Min, Max or Step are set.
            step = 1;
            min = 1;
            max = 100;
        }

        public event Action Changed;
        public event Action ChangesFinished;

        public ProgressBar Bar
        {
            get { return bar; }
        }

        public Button Button
        {
            get { return button; }
        }

        public int Min
        {
            get { return min; }
            set
            {
                min = value;

                // Integer division by Step: Min 5 with Step 10 gives bar.Min 0. A Step of 0 would
                // throw DivideByZeroException here.
                bar.Min = min / Step;
            }
        }

        public int Max
        {
            get { return max; }
            set
            {
                max = value;

                bar.Max = max / Step;
            }
        }

        public string SliderMaterial
        {
            get { return button.MaterialSchemeName; }
            set { button.MaterialSchemeName = value; }
        }

        public int Step
        {
            get
            {
                return step;
            }

            set
            {
                step = value;

                // Rescales both bounds from the stored min and max, so Step may be set before or
                // after them; bar.Value is not rescaled.
                bar.Min = min / Step;
                bar.Max = max / Step;
            }
        }

        public int Value
        {
            // Example: bar value 7 with Step 5 reads as 35.
            get { return bar.Value * Step; }
            set 
            {
                // Clamps first, then scales: with Min 0, Max 100 and Step 10, setting 47 stores 4
                // and reads back as 40.
                if (value < Min)
                    value = Min;

                if (value > Max)
                    value = Max;

                SetValue(value / Step);
            }
        }        
        /// <summary>
        /// Maps a pixel offset from the bar's left edge to a bar value; with bar range 0 to 100 and
        /// width 200 the factor is 0.5, so x 50 gives 50.
        /// </summary>
        private int ValueFromPosition(int x)
        {
            float resolutionFactor = (float)(bar.Max - bar.Min) / bar.Width;

            int value = bar.Min + (int)(x * resolutionFactor);

            return value;
        }

        /// <summary>
        /// Centres the button on the fill point: Left 14, width 200 and scalar 0.5 give 114, minus
        /// half of a 28-pixel button gives 100.
        /// </summary>
        private int GetPosition()
        {
            int width = bar.Right - bar.Left;
            float valueFromPos = GetValueScalar();

            int barPos = bar.Left + (int)(width * valueFromPos);

            return barPos - (button.Width / 2);
        }

        private void SetValue(int scaledValue)
        {
            Bar.Value = scaledValue;

            button.Left = GetPosition();

            if (Changed != null)
                Changed();
        }

        /// <summary>
        /// Fraction of the bar range that is filled. When Max equals Min and Value equals Min the
        /// division is 0/0, giving NaN, which is replaced by 0.
        /// </summary>
        public float GetValueScalar()
        {
            float result = (float)(Bar.Value - Bar.Min) / (float)(Bar.Max - Bar.Min);

            if (float.IsNaN(result))
                result = 0;

            return result;
        }

        /// <summary>
        /// Splits the range into 12 segments, giving 13 marks at i = 0..12, and plays the sound for
        /// the first mark crossed. With range 0 to 120, moving from 25 to 47 first meets mark 30,
        /// so "slider_3" plays; moving back from 47 to 25 also hits 30 first. With no movement, or
        /// no mark crossed, nothing plays, and at most one sound plays per call.
        /// </summary>
        private void PlayAudioEffect(int prevValue, int currentValue)
        {
            float stepValue = (Bar.Max - Bar.Min) / (float)MAX_AUDIO_EFFECT;
            for (int i = 0; i <= MAX_AUDIO_EFFECT; ++i)
            {
                float value = Bar.Min + (i * stepValue);
                if ((prevValue < currentValue && value > prevValue && value <= currentValue) ||
                    (prevValue >= currentValue && value < prevValue && value >= currentValue))
                {
                    AudioManager.PlayEffect("slider_" + i.ToString());

                    break;
                }
            }
        }

        private void SetValueFromMousePosition(object sender, EventArgs e)
        {
            int prev = Bar.Value;
            // Mouse x relative to the bar's on-screen position, which ValueFromPosition expects.
            int movement = GuiMgr.InputManager.MouseX - bar.DerivedPosition.X;
            SetValue(ValueFromPosition(movement));
            // prev is read before SetValue so the sound reflects the distance just moved.
            PlayAudioEffect(prev, Bar.Value);
        }

        private void OnChangesFinished(object sender, EventArgs e)
        {
            if (ChangesFinished != null)
                ChangesFinished();
        }
    }
}
