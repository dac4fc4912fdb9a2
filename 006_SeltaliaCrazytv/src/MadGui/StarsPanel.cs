/*
 * Shows a row of STARS_NUMBER star controls that display a rating as full, half and empty stars,
 * each drawn with the material of its color. A concrete subclass supplies the panel size, star
 * size and spacing, which the constructor reads while laying out the row. SetStars is the only
 * method that changes the rating, and FullStars and HalfStars forward to it. Init builds a static
 * dictionary of tooltip overlays per color, and Cleanup disposes it; while the dictionary is null,
 * stars still get their colors but no tooltip.
 */
using System;
using System.Collections.Generic;

using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui
{
    public abstract class StarsPanel : Panel
    {
        public const int STARS_NUMBER = 6;
        /// <summary>
        /// Holds the star controls in left-to-right order, so star i sits at x = i times the star
        /// distance.
        /// </summary>
        private readonly List<BaseTexturedControl> stars;
        /// <summary>
        /// Index 0 holds the empty color, index 1 the half color and index 2 the full color; the
        /// constructor fills them in this order and SetStars reads them by index.
        /// </summary>
        private readonly StarColor[] colors;
        /// <summary>
        /// Init fills this dictionary and Cleanup sets it to null; SetStars checks it for null
        /// before attaching tooltips.
        /// </summary>
        internal static Dictionary<StarColor, SimpleOverlay> Overlays;

        public static void Init()
        {
            // The factory builds one overlay per color from that color's star material,
            // Constants.STAR_SIZE for every panel size, and the localized texts stored under the
            // color's key prefix followed by "name" and "description".
            Func<string, StarColor, SimpleOverlay> create = (name, color) => SimpleOverlay.CreateOverlay(name,
                                                                                                          Constants.SINGLESTAR_MATERIALS[
                                                                                                              (int)
                                                                                                              color],
                                                                                                          Constants.
                                                                                                              STAR_SIZE,
                                                                                                          GuiManager.Singleton.Loc
                                                                                                              [
                                                                                                                  GetTextKeyBaseForColor(color) +
                                                                                                                  "name"],
                                                                                                          GuiManager.Singleton.Loc
                                                                                                              [
                                                                                                                  GetTextKeyBaseForColor(color) +
                                                                                                                  "description"]);
            // OverlaysFromEnum receives the prefix "StarsPanel", the bounds 1 and the StarColor
            // value count minus one, and the factory above.
            Overlays = OverlayUtils.OverlaysFromEnum<StarColor, SimpleOverlay>("StarsPanel",
                                                                               1, Enum<StarColor>.GetNumberOfValues() - 1,
                                                                               create);
        }

        protected StarsPanel(string name, StarColor fullColor, StarColor halfColor, StarColor emptyColor) : base(name)
        {
            SuspendLayout();
            // Setting MinSize and MaxSize to the same value fixes the panel at the size the
            // subclass gives.
            Size = MinSize = MaxSize = GetSize();
            colors = new[] {emptyColor, halfColor, fullColor};
            stars = new List<BaseTexturedControl>();
            // RegularStarsPanel's distance of 21 places the six stars at x = 0, 21, 42, 63, 84 and
            // 105; the small panel's distance of 16 places them from 0 to 80.
            for (int i = 0; i < STARS_NUMBER; i++)
            {
                BaseTexturedControl face = new BaseTexturedControl(name + "_Star" + i,
                                                                   GetMaterialForColor(colors[(int) emptyColor]),
                                                                   GetStarSize(),
                                                                   new Position(i*
                                                                                GetStarDistance(), 0));
                stars.Add(face);
                Controls.Add(face);
            }
            ResumeLayout();
        }

        protected abstract Size GetSize();

        protected abstract int GetStarDistance();

        protected abstract Size GetStarSize();

        private int fullStars;

        public int FullStars
        {
            get
            {
                return fullStars;
            }
            set
            {
                // Assigning the current value does nothing. Any other value goes through SetStars
                // together with the current half count and is checked against it, so FullStars = 5
                // while HalfStars is 2 throws, because 7 exceeds six stars.
                if (value != fullStars)
                {
                    SetStars(value, HalfStars);
                }
            }
        }

        private int halfStars;

        public int HalfStars
        {
            get
            {
                return halfStars;
            }
            set
            {
                if (value != halfStars)
                {
                    SetStars(FullStars, value);
                }
            }
        }

        public int BlankStars
        {
            get
            {
                // The count is derived rather than stored, so 3 full and 1 half give 2.
                return STARS_NUMBER - FullStars - HalfStars;
            }
        }

        protected virtual string GetMaterialForColor(StarColor color)
        {
            return Constants.SINGLESTAR_MATERIALS[(int) color];
        }

        /// <summary>
        /// Recolors every star in one pass: the first fullNumber stars get the full color, the next
        /// halfNumber the half color, and the rest the empty color. For example, SetStars(2, 1)
        /// shows stars 0 and 1 full, star 2 half, and stars 3 to 5 empty.
        /// </summary>
        public void SetStars(int fullNumber, int halfNumber)
        {
            // Nothing to do
            if (fullNumber == FullStars && halfNumber == HalfStars)
            {
                return;
            }

            // Both checks run before any control is touched, so a rejected call leaves the
            // materials, tooltips and stored counts as they were.
            if (fullNumber < 0 || halfNumber < 0)
            {
                throw new ArgumentOutOfRangeException("No negative numbers allowed");
            }
            if (fullNumber + halfNumber > stars.Count)
            {
                throw new ArgumentOutOfRangeException("There are not enough stars to set");
            }

            var ttip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            // Tooltips are cleared from all stars first, because only full and half stars get one
            // back below; empty stars end up with none.
            OverlayToolTip.RemoveOverlays(stars.ToArray());

            for (int i = 0; i < fullNumber; i++)
            {
                StarColor color = colors[2];
                stars[i].MaterialSchemeName = GetMaterialForColor(color);
                if (Overlays != null)
                    ttip.SetSharedToolTip(stars[i], Overlays[color]);
            }
            for (int i = fullNumber; i < halfNumber + fullNumber; i++)
            {
                StarColor color = colors[1];
                stars[i].MaterialSchemeName = GetMaterialForColor(color);
                if (Overlays != null)
                    ttip.SetSharedToolTip(stars[i], Overlays[color]);
            }
            for (int i = fullNumber + halfNumber; i < stars.Count; i++)
            {
                StarColor color = colors[0];
                stars[i].MaterialSchemeName = GetMaterialForColor(color);
            }

            fullStars = fullNumber;
            halfStars = halfNumber;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the shared tooltips from this panel's stars before the base class
                // disposes it; the overlays stay in the static dictionary for other panels.
                OverlayToolTip.RemoveOverlays(stars.ToArray());
            }
            base.Dispose(disposing);
        }

        public static void Cleanup()
        {
            // After the overlays are disposed the dictionary becomes null, so later SetStars calls
            // skip tooltips until Init runs again.
            if (Overlays != null)
                OverlayUtils.CleanupOverlayDict(Overlays);
            Overlays = null;
        }

        #region Helper functions

        /// <summary>
        /// Maps a color to the prefix of its localization keys. Any other color, such as Blank,
        /// gets an empty prefix, which leaves the keys as plain "name" and "description".
        /// </summary>
        private static string GetTextKeyBaseForColor(StarColor color)
        {
            switch (color)
            {
                case StarColor.Yellow:
                    return "overlay_quality_";
                case StarColor.Green:
                    return "overlay_conceptquality_";
                case StarColor.Grey:
                    return "overlay_uptodateness_";
                default:
                    return string.Empty;
            }
        }

        #endregion
    }

    /// <summary>
    /// The larger layout: a 129 by 24 panel with stars 21 pixels apart, drawn at
    /// Constants.STAR_SIZE, using the base materials unchanged. Its factories pick colors the same
    /// way as those of SmallStarsPanel.
    /// </summary>
    public class RegularStarsPanel : StarsPanel
    {
        public const int WIDTH = 129;
        public const int HEIGHT = 24;

        private const int STAR_DISTANCE = 21;

        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);

        public static RegularStarsPanel CreateYellowStarsPanel(string baseName)
        {
            return new RegularStarsPanel(baseName + "_RegularStarsPanel", StarColor.Yellow, StarColor.Grey, StarColor.Blank);
        }

        public static RegularStarsPanel CreateGreenStarsPanel(string baseName)
        {
            return new RegularStarsPanel(baseName + "_RegularStarsPanel", StarColor.Green, StarColor.Grey, StarColor.Blank);
        }

        protected RegularStarsPanel(string name, StarColor fullColor, StarColor halfColor, StarColor emptyColor)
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
            return Constants.STAR_SIZE;
        }
    }
}
