/*
 * Extends SliderBar with a label to the right of the bar that shows the current value through a
 * formatter, money formatting by default. The constructors chain down to the full one, which
 * shrinks the base slider by the label's space and then widens the panel back, so the total width
 * stays at sliderWidth.
 */
using System;
using Miyagi.Core;
using Miyagi.Controls;

namespace Seltalia.Crazytv.MadGui
{
    public class LabeledSliderBar : SliderBar
    {
        private const int TEXT_WIDTH = 100;

        public const int TEXT_XOFFSET = 14;

        private Label label;

        public LabeledSliderBar(string name, string buttonMaterial) : this(name, buttonMaterial, 128) { }

        public LabeledSliderBar(string name, string buttonMaterial, int sliderWidth) : this(name, buttonMaterial, sliderWidth, TEXT_WIDTH) { }

        public LabeledSliderBar(string name, string buttonMaterial, int sliderWidth, int textWidth) : this(name, buttonMaterial, sliderWidth, textWidth, NumberUtils.FormatMoney) { }

        /// <summary>
        /// Example: sliderWidth 300 and textWidth 100 give the base 186 pixels; the constructor
        /// then adds 114, so the panel is 300 wide again.
        /// </summary>
        public LabeledSliderBar(string name, string buttonMaterial, int sliderWidth, int textWidth, Func<int, string> formatter)
            : base(name, buttonMaterial, sliderWidth - TEXT_XOFFSET - textWidth)
        {
            Width += TEXT_XOFFSET + textWidth;
            SuspendLayout();
            label = new Label(name + "_barValue", new Size(textWidth, SliderBar.HEIGHT))
            {
                Left = bar.Right + TEXT_XOFFSET,
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.Centre },
                Text = "0",
            };
            // Reformats on every Changed, which each SetValue raises; until the first change the
            // label reads "0".
            Changed += delegate { label.Text = formatter(Value); };

            Controls.Add(label);

            ResumeLayout();
        }

        public Label ValueLabel
        {
            get { return label; }
            set { label = value; }
        }
    }
}
