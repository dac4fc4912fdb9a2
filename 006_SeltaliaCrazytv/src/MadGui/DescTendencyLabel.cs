using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// A description with a money amount and an arrow showing its sign on the right.
    /// </summary>
    public class DescTendencyLabel : DescLabel
    {
        private readonly IntTendencyLabel tendencyLabel;

        public DescTendencyLabel(string name, int width, int valueWidth)
            : this(name, width, new IntTendencyLabel(name + "_TendencyLabel", valueWidth + TendencyLabel.HEIGHT, TextAlignment.MiddleRight))
        {
        }

        private DescTendencyLabel(string name, int width, IntTendencyLabel tendencyLabel) : base(name, width, TendencyLabel.HEIGHT, tendencyLabel)
        {
            this.tendencyLabel = tendencyLabel;
        }

        public int Number
        {
            get { return tendencyLabel.Number; }
            set { tendencyLabel.Number = value; }
        }
    }
}
