/*
 * Shows a double next to a tendency arrow. Assigning Number stores the value, writes it with the
 * default "{0}" formatting of string.Format, which follows the current culture, and sets the arrow
 * from its sign through TendencyLabel.SetArrow.
 */
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public class RealTendencyLabel : TendencyLabel
    {
        private double number;

        public RealTendencyLabel(string name, int width, TextAlignment textAlignment) : base(name, width, textAlignment)
        {
        }

        public double Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                numberLabel.Text = string.Format("{0}", number);
                SetArrow(number);
            }
        }
    }
}
