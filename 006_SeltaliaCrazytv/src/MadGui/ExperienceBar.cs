using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// A little ProgressBar with a pre-defined style to display the experience.
    /// </summary>
    public class ExperienceBar : ProgressBar
    {
        /// <summary>
        /// The materials to display on an overlay
        /// </summary>
        private static Overlay overlay;


        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public static void Init()
        {
            // Must run before any ExperienceBar is created, since the constructor shares this
            // overlay with each bar's tooltip.
            overlay = OverlayUtils.InitializeDescriptionOverlay("ExperienceBar", "overlay_attributes_XP");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExperienceBar" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="width">The width.</param>
        public ExperienceBar(string name, int width) : base(name, "YellowBar", Constants.PROGRESSBAR_SIZE)
        {
            Width = width;
            Bar.Orientation = Orientation.Horizontal;
            Bar.Offset = Constants.PROGRESSBAR_FILLOFFSET;
            Border.Size = Constants.PROGRESSBAR_BORDERSIZE;
            // The cast assumes the default tooltip is an OverlayToolTip; the null check only
            // covers a missing tooltip.
            OverlayToolTip toolTip = (OverlayToolTip)Miyagi.Core.GuiManager.Singleton.DefaultGui.ToolTip;
            if (toolTip != null)
            {
                toolTip.SetSharedToolTip(this, overlay);
            }
        }

        /// <summary>
        /// Sets the experience.
        /// </summary>
        /// <param name="experience">The experience.</param>
        /// <param name="max">The max.</param>
        public void SetExperience(int experience, int max)
        {
            // Max is set before Value, so a value above the old maximum is compared against the
            // new one.
            Max = max;
            Value = experience;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the shared tooltip overlays from this bar; the static overlay itself is
                // only released by Cleanup.
                OverlayToolTip.RemoveOverlays(this);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cleans up this instance
        /// </summary>
        public static void Cleanup()
        {
            // Safe to call more than once or before Init; the field is nulled so a later Init
            // starts fresh.
            if (overlay != null)
            {
                overlay.Dispose();
            }
            overlay = null;
        }
    }
}
