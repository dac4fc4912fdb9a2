using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// A description with an icon on the right, e.g. the audience in focus.
    /// </summary>
    public class DescIconLabel : DescLabel
    {
        private readonly BaseTexturedControl icon;

        public DescIconLabel(string name, int width, Size iconSize) : this(name, width, new BaseTexturedControl(name + "_Icon", string.Empty, iconSize))
        {
        }

        private DescIconLabel(string name, int width, BaseTexturedControl icon) : base(name, width, icon.Height, icon)
        {
            this.icon = icon;
        }

        public string IconMaterial
        {
            get { return icon.MaterialSchemeName; }
            set { icon.MaterialSchemeName = value; }
        }
    }
}
