/*
 * Extends the capacity display so the stored value may exceed the bar's maximum; the label always
 * shows the true value.
 */
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    public class ArchiveCapacityDisplay : CapacityDisplay
    {
        private int logicValue;

        public int LogicValue
        {
            get { return logicValue; }
            set
            {
                logicValue = value;
                // Beyond Max, the bar keeps its last in-range value.
                if(value <= bar.Max)
                {
                    bar.Value = value;
                }
                currentLabel.Text = ShowsTime ? FormatTime(value) : value.ToString();
            }
        }

        public ArchiveCapacityDisplay(string name) : base(name)
        {
        }
    }
}
