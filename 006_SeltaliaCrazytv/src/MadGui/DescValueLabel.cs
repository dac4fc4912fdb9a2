/*
 * Keeps a number and a percentage flag and rewrites the right-hand label whenever either is set,
 * so the shown text always matches the latest values of both.
 */
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// A description with a formatted number on the right.
    /// </summary>
    public class DescValueLabel : DescLabel
    {
        private readonly Label valueLabel;
        private double number;
        private bool isPercentageValue;

        public DescValueLabel(string name, int width, int valueWidth)
            : this(name, width, new Label(name + "_ValueLabel", new Size(valueWidth, TendencyLabel.HEIGHT))
                                    {TextSchemeName = "mediumWhiteFont", TextElement = {Alignment = TextAlignment.MiddleRight}})
        {
        }

        private DescValueLabel(string name, int width, Label valueLabel) : base(name, width, TendencyLabel.HEIGHT, valueLabel)
        {
            this.valueLabel = valueLabel;
            // Runs once at construction, so the label already shows FormatNumber of 0 before any
            // Number is assigned.
            UpdateValue();
        }

        /// <summary>
        /// Money and counts show as numbers; with IsPercentageValue the number is a fraction (0.25 shows "25%").
        /// </summary>
        public double Number
        {
            get { return number; }
            set { number = value; UpdateValue(); }
        }

        public bool IsPercentageValue
        {
            get { return isPercentageValue; }
            set { isPercentageValue = value; UpdateValue(); }
        }

        private void UpdateValue()
        {
            // Non-percentage values are cast to int, which truncates toward zero: 12.9 shows as 12
            // and -3.7 as -3; percentage values are passed on as a float.
            valueLabel.Text = isPercentageValue ? NumberUtils.FormatPercentage((float)number) : NumberUtils.FormatNumber((int)number);
        }
    }
}
