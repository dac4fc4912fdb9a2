/*
 * Sizes an AudiencePanel that shows one audience icon at full size. The panel and its single slot
 * both use Constants.ICON_SIZE, and an empty slot shows "Blank_Icon". Each category material from
 * the base class is mapped to its big variant through Constants.GetBigVersion.
 */
using Miyagi.Core;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    public class BigSingleAudiencePanel : AudiencePanel
    {
        public BigSingleAudiencePanel(string name) : base(name, 1)
        {
        }

        protected override Size GetSize()
        {
            return Constants.ICON_SIZE;
        }

        protected override Size GetSingleAudienceSize()
        {
            return Constants.ICON_SIZE;
        }

        protected override string GetBlankMaterial()
        {
            return "Blank_Icon";
        }

        protected override string GetMaterial(AudienceCategory audienceType)
        {
            return Constants.GetBigVersion(base.GetMaterial(audienceType));
        }
    }
}
