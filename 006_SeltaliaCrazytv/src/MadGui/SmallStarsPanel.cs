/*
 * Builds the small six-star rating strip: a 96 by 20 panel with stars 16 pixels apart, drawn at
 * Constants.SMALLSTAR_SIZE. Every star material is mapped to its small variant. The two factories
 * differ only in the full-star color, yellow or green; half stars are always grey and empty ones
 * blank.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public class SmallStarsPanel : StarsPanel
    {
        private const int WIDTH = 96;
        private const int HEIGHT = 20;

        private const int STAR_DISTANCE = 16;

        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);

        /// <summary>
        /// The name suffix is fixed, so two panels built from the same baseName get the same name
        /// whatever their color.
        /// </summary>
        public static SmallStarsPanel CreateYellowStarsPanel(string baseName)
        {
            return new SmallStarsPanel(baseName + "_SmallStarsPanel", StarColor.Yellow, StarColor.Grey, StarColor.Blank);
        }

        public static SmallStarsPanel CreateGreenStarsPanel(string baseName)
        {
            return new SmallStarsPanel(baseName + "_SmallStarsPanel", StarColor.Green, StarColor.Grey, StarColor.Blank);
        }

        protected SmallStarsPanel(string name, StarColor fullColor, StarColor halfColor, StarColor emptyColor)
            : base(name, fullColor, halfColor, emptyColor)
        {
        }

        protected override Size GetSize()
        {
            return SIZE;
        }

        protected override int GetStarDistance()
        {
            return STAR_DISTANCE;
        }

        protected override Size GetStarSize()
        {
            return Constants.SMALLSTAR_SIZE;
        }

        protected override string GetMaterialForColor(StarColor color)
        {
            return Constants.GetSmallVersion(base.GetMaterialForColor(color));
        }
    }
}
