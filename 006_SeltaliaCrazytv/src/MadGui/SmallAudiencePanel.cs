/*
 * Sizes an AudiencePanel as a 36 by 12 strip and passes 3 to the base constructor, where the
 * single-audience panels pass 1. Each audience is drawn at Constants.RIDICULOUSICON_SIZE. Empty
 * slots get an empty material name, and category materials are mapped to their small variants
 * through Constants.GetSmallVersion.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public class SmallAudiencePanel : AudiencePanel
    {
        public const int WIDTH = 36;
        public const int HEIGHT = 12;

        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);

        public SmallAudiencePanel(string name) : base(name, 3)
        {
        }

        protected override Size GetSize()
        {
            return SIZE;
        }

        protected override Size GetSingleAudienceSize()
        {
            return Constants.RIDICULOUSICON_SIZE;
        }

        protected override string GetBlankMaterial()
        {
            return string.Empty;
        }

        protected override string GetMaterial(AudienceCategory audienceType)
        {
            return Constants.GetSmallVersion(base.GetMaterial(audienceType));
        }
    }
}
