/*
 * Shows one research technology as a fixed 320 by 140 panel: an icon, a title wrapped over two
 * labels, the price and build time of the next level, and a level indicator with a "level/max"
 * label. Assigning Tech fills every display from the tech and from the entry TechData returns as
 * its next one. The constructor builds all children first and only then assigns Tech once. The
 * static Init must run before any panel is built, because each constructor attaches the two shared
 * tooltip overlays that Init creates; Cleanup disposes them.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Size = Miyagi.Core.Size;
using Point = Miyagi.Core.Position;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class ResearchPanel : Miyagi.Controls.Panel
    {
        public static readonly int WIDTH = 320;
        private const int HEIGHT = 140;
        private static readonly Size MIN_SIZE = new Size(WIDTH, HEIGHT);
        internal static readonly Padding MARGIN = new Padding(5, 0, 5, 0);

        private BaseTexturedControl mask;
        private BaseTexturedControl icon;
        private BaseTexturedControl billIcon;
        private BaseTexturedControl durationIcon;
        private BaseTexturedControl levelIndicator;

        private Label title;
        private Label secondTitle;

        internal static readonly Position BILLPOSITION = new Position(20, 100);
        internal static readonly Position DURATIONICON_POSITION = new Position(173, 88);

        private Label priceLabel;
        private TimePanel duration;
        private Label levelLabel;

        public const int TITLELABEL_WIDTH = 170;
        public const int PRICELABEL_WIDTH = 60;
        public const int LEVELLABEL_WIDTH = 25;

        internal static readonly Position PRICELABEL_POSITION = new Position(50, 103);
        internal static readonly Position DURATION_POSITION = new Position(210, 103);

        /// <summary>
        /// Shared by every panel instance: each constructor attaches these same two overlays to
        /// several children, so they are created once in Init and disposed in Cleanup, not by a
        /// panel's own Dispose.
        /// </summary>
        private static Overlay durationOverlay;
        private static Overlay stepOverlay;

        public string LogoMaterial
        {
            get { return icon.MaterialSchemeName; }
            set { icon.MaterialSchemeName = value; }
        }

        public BaseTexturedControl Icon
        {
            get { return icon; }
        }

        private int price;

        public int Price
        {
            get { return price; }
            set
            {
                price = value;
                priceLabel.Text = NumberUtils.FormatMoney(value);
            }
        }

        public TimeData Duration
        {
            get { return duration.Time; }
            set { duration.Time = value; }
        }

        public string Level
        {
            get { return levelIndicator.MaterialSchemeName; }
            set { levelIndicator.MaterialSchemeName = value; }
        }

        public string MaskMaterial
        {
            get { return mask.MaterialSchemeName; }
            set { mask.MaterialSchemeName = value; }
        }

        public BaseTexturedControl Mask
        {
            get { return mask; }
        }

        private Tech tech;
        private Tech nextTech;

        /// <summary>
        /// Setting this refreshes every display. Price and duration describe the tech returned by
        /// getNextTech, not the current one; when that returns null, both show zero. Level material
        /// and label come from the current tech, e.g. Level 3 of MaxLevel 5 gives material
        /// "Research_Level_5_3" and text "3/5".
        /// </summary>
        public Tech Tech
        {
            get { return tech; }
            set
            {
                tech = value;
                nextTech = Game.Instance.TechData.getNextTech(tech);

                icon.MaterialSchemeName = tech.IconMaterial;
                RefreshTitle();

                if (nextTech != null)
                {
                    Price = nextTech.Price;
                    duration.Time = new TimeData(0, nextTech.BuildTimeInMinutes);
                }
                else
                {
                    Price = 0;
                    duration.Time = new TimeData(0, 0);
                }

                levelIndicator.MaterialSchemeName = GetTechlevelMaterial(tech.MaxLevel, tech.Level);
                levelLabel.Text = tech.Level.ToString() + "/" + tech.MaxLevel;
            }
        }

        public static void Init()
        {
            durationOverlay = OverlayUtils.InitializeSingleLineOverlay("ResearchPanel_duration", "overlay_research_duration");
            stepOverlay = OverlayUtils.InitializeSingleLineOverlay("ResearchPanel_step", "overlay_research_step");
        }

        public ResearchPanel(string name, string material, Tech tech)
            : base(name, material)
        {
            // Layout stays suspended while the children are created and added, and it is resumed
            // before Tech is assigned.
            SuspendLayout();

            // Size is set first so that Width is already 320 when the level indicator's X is
            // computed below (320 minus the indicator width minus 2).
            Size = MIN_SIZE;
            mask = new BaseTexturedControl(name + "_bgMask", "Research_Mask_Blank", Constants.RESEARCH_MASK_SIZE);
            icon = new BaseTexturedControl(name + "_researchIcon", "Blank_Icon_Blue", Constants.ICON_SIZE) { Position = new Point(16, 16) };

            title = new Label(name + "_titleLabel")
            {
                Size = new Size(TITLELABEL_WIDTH, Constants.BIGFONT_HEIGHT),
                TextSchemeName = "bigWhiteFont",
                TextElement = { Alignment = TextAlignment.Left },
                Position = new Point(icon.Right + 8, 16)
            };

            // Copies the title's size, font and alignment and sits directly under it, so
            // RefreshTitle can split a long title across the two labels.
            secondTitle = new Label(name + "_secondTitleLabel")
            {
                Size = title.Size,
                TextSchemeName = title.TextSchemeName,
                TextElement = { Alignment = title.TextElement.Alignment },
                Position = new Point(title.Left, title.Bottom),
            };

            billIcon = new BaseTexturedControl(name + "_billIcon", "Employee_Money", Constants.MONEY_SIZE) { Position = BILLPOSITION };
            durationIcon = new BaseTexturedControl(name + "_durationIcon", "AdPanel_Hourglass", Constants.SMALLICON_SIZE) { Position = DURATIONICON_POSITION };
            // Starts with the level-5-of-5 material; the Tech assignment at the end of the
            // constructor replaces it.
            levelIndicator = new BaseTexturedControl(name + "_levelSymbol", GetTechlevelMaterial(5, 5), Constants.RESEARCHLEVEL_SIZE) { Position = new Point(Width - Constants.RESEARCHLEVEL_SIZE.Width - 2, 20) };

            priceLabel = new Label(name + "_priceLabel")
            {
                Size = new Size(PRICELABEL_WIDTH, Constants.MEDIUMFONT_HEIGHT),
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.Right },
                Position = PRICELABEL_POSITION
            };
            duration = new TimePanel(name + "_durationLabel", string.Empty)
            {
                TextSchemeName = "mediumWhiteFont",
                Position = DURATION_POSITION,
                Time = new TimeData(0, 0)
            };
            // Placed at the level indicator's X and the duration's Y, so the "level/max" text sits
            // under the indicator on the bottom row.
            levelLabel = new Label(name + "_levelLabel")
            {
                Size = new Size(LEVELLABEL_WIDTH, Constants.MEDIUMFONT_HEIGHT),
                TextSchemeName = "mediumWhiteFont",
                Position = new Position(levelIndicator.Position.X, duration.Position.Y)
            };

            Controls.Add(mask);
            Controls.Add(icon);
            Controls.Add(billIcon);
            Controls.Add(durationIcon);
            Controls.Add(levelIndicator);

            Controls.Add(title);
            Controls.Add(secondTitle);

            Controls.Add(priceLabel);
            Controls.Add(duration);
            Controls.Add(levelLabel);
            ResumeLayout();

            // Must come after all children exist, since the setter writes to the icon, the title
            // labels, the price, the duration and the level controls.
            Tech = tech;

            var overlayToolTip = GuiMgr.DefaultGui.ToolTip as OverlayToolTip;
            // The overlay is built only when the tooltip is needed. Its name uses the tech passed
            // to the constructor, while its content reads the current Tech property at that
            // moment.
            overlayToolTip.SetLazyToolTip(Icon, () => TechOverlay.CreateOverlay(tech.Name + "_Overlay", Tech));

            // The hourglass icon and the time share one overlay, and the level indicator and level
            // label share another, both created in Init.
            overlayToolTip.SetSharedToolTip(durationIcon, durationOverlay);
            overlayToolTip.SetSharedToolTip(duration, durationOverlay);
            overlayToolTip.SetSharedToolTip(levelIndicator, stepOverlay);
            overlayToolTip.SetSharedToolTip(levelLabel, stepOverlay);

            // Passes the panel's Active state to the icon each time it changes.
            ActiveChanged += (sender, e) => LayoutUtils.ModifyActive(Active, icon);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only on explicit disposal: removes the tooltips from the five children that got
                // one and clears drag data on the icon, before the base class disposes the
                // controls.
                OverlayToolTip.RemoveOverlays(icon, durationIcon, duration, levelIndicator, levelLabel);
                DragDropData.ClearDrag(icon);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// With no tech, both labels are emptied. Otherwise SetTitle splits tech.Title into a first
        /// and a second line, using the font and the two label widths.
        /// </summary>
        public void RefreshTitle()
        {
            if (tech == null)
            {
                title.Text = string.Empty;
                secondTitle.Text = string.Empty;
                return;
            }

            string firstLine, secondLine;
            ViewableContentPanel.SetTitle(title.TextSchemeName, tech.Title, title.Width, secondTitle.Width, out firstLine, out secondLine);

            title.Text = firstLine;
            secondTitle.Text = secondLine;
        }

        /// <summary>
        /// Disposes and nulls the shared overlays; the null checks let it run twice, or before
        /// Init, without effect.
        /// </summary>
        public static void Cleanup()
        {
            if (durationOverlay != null)
                durationOverlay.Dispose();

            durationOverlay = null;

            if (stepOverlay != null)
                stepOverlay.Dispose();

            stepOverlay = null;
        }

        /// <summary>
        /// Builds the material name from both numbers, e.g. (5, 2) gives "Research_Level_5_2".
        /// </summary>
        public static string GetTechlevelMaterial(int maxLevel, int level)
        {
            return String.Format("Research_Level_{0}_{1}", maxLevel, level);
        }
    }
}
