/*
 * Supplies the small sizing for a Logo through its overrides. The control takes
 * Constants.SMALLICON_SIZE, a Padding built from ALLPADING (6), and the small variant of the
 * "LogoFrame" material.
 */
using Miyagi;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameState;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui
{
    public class SmallLogo : Logo
    {
        private const int ALLPADING = 6;

        public static readonly Size SIZE = Constants.SMALLICON_SIZE;
        private static readonly Padding PADDING = new Padding(ALLPADING);

        public SmallLogo(string name) : base(name)
        {
        }

        protected override string GetFrameMaterial()
        {
            return Constants.GetSmallVersion("LogoFrame");
        }

        protected override Size GetSize()
        {
            return SIZE;
        }

        protected override Padding GetPadding()
        {
            return PADDING;
        }
    }
}
