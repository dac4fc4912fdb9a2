/*
 * Sizes an AudiencePanel that holds one audience in a 32 by 32 panel, with the slot drawn at
 * Constants.SMALLICON_SIZE. An empty slot shows the small variant of "Blank_Icon". Category
 * materials come from the base class unchanged, since GetMaterial is not overridden here.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public class RegularSingleAudiencePanel : AudiencePanel
    {
        public const int WIDTH = 32;
        public const int HEIGHT = 32;

        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);

        public RegularSingleAudiencePanel(string name) : base(name, 1)
        {
        }

        protected override Size GetSize()
        {
            return SIZE;
        }

        protected override Size GetSingleAudienceSize()
        {
            return Constants.SMALLICON_SIZE;
        }

        protected override string GetBlankMaterial()
        {
            return Constants.GetSmallVersion("Blank_Icon");
        }
    }
}
