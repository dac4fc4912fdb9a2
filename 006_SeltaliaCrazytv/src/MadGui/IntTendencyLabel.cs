/*
 * Shows an integer next to a tendency arrow. Assigning Number stores the value, writes it into the
 * inherited number label as formatted by NumberUtils.FormatMoney, and sets the arrow from its sign
 * through TendencyLabel.SetArrow.
 */
using Miyagi.Core;
using Seltalia.Crazytv.MadGui;

namespace Seltalia.Crazytv.MadGui
{
    public class IntTendencyLabel : TendencyLabel
    {
        private int number;

        public IntTendencyLabel(string name, int width, TextAlignment textAlignment) : base(name, width, textAlignment)
        {
        }

        public int Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
                numberLabel.Text = NumberUtils.FormatMoney(number);
                SetArrow(number);
            }
        }
    }
}
