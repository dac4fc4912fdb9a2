/*
 * Builds an overlay that describes one job type. It shows a localized headline and description,
 * then a bottom panel with three rows: quality, speed-up and speed-down. Each row pairs a factor
 * icon with the icon of the employee attribute that the job's role data assigns to that factor.
 * CreateOverlay constructs the overlay and then calls InitializeOverlay, which sets the text
 * before sizing so the description height is known. The static CreateBottomPanel takes its target
 * arrays and materials as arguments, so callers outside this class can build the same three-row
 * layout.
 */
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;

using Miyagi.Collections;
using Miyagi.Core;
using Miyagi.Controls;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class JobOverlay : Overlay
    {
        private const int MIN_WIDTH = 220;
        private const int MIN_HEIGHT = 290;
        public const int BOTTOMPANEL_HEIGHT = 100;
        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);
        /// <summary>
        /// Set once in the constructor; it selects both the localization keys and the attribute
        /// icons shown.
        /// </summary>
        private JobType jobType;

        // UI Controls
        private Label[] FactorLabel = new Label[3];
        /// <summary>
        /// Filled by the static CreateBottomPanel; slot i belongs to row i, together with
        /// FactorLabel[i] and matchingFactorIcon[i].
        /// </summary>
        private BaseTexturedControl[] FactorIcon = new BaseTexturedControl[3];
        private BaseTexturedControl[] matchingFactorIcon = new BaseTexturedControl[3];

        public static JobOverlay CreateOverlay(string name, JobType jobType)
        {
            JobOverlay overlay = new JobOverlay(name, MIN_SIZE, jobType);

            overlay.InitializeOverlay();

            return overlay;
        }

        /// <summary>
        /// The initial size of 220x290 from MIN_SIZE is replaced in InitializeOverlay once the
        /// description has been measured.
        /// </summary>
        private JobOverlay(string name, Size size, JobType jobType)
            : base(name, string.Empty, size)
        {
            this.jobType = jobType;
        }

        protected override void InitializeOverlay()
        {
            SuspendLayout();
            // Must run before the size calculation below, because SetDescription fills
            // descriptionSize from the localized text.
            SetOverlayContent();

            // Width stays at 220, and height is measured text plus vertical border plus the 100 px
            // bottom panel plus 20. For example, an 80 px description with a 4 px border gives 80
            // + 4 + 100 + 20 = 204.
            Size overlaySize = new Size(MIN_WIDTH, descriptionSize.Height + ItemPanel.BORDERSIZE.Vertical + BOTTOMPANEL_HEIGHT + 10 * 2);
            MinSize = Size = overlaySize;

            Panel centerPanel = CreateCenterPanel();
            Panel topPanel = CreateTopPanel(MIN_WIDTH);
            Panel bottomPanel = CreateBottomPanel();

            Controls.Add(centerPanel);
            Controls.Add(topPanel);
            Controls.Add(bottomPanel);

            ResumeLayout();
        }

        protected override Panel CreateCenterPanel()
        {
            Panel centerPanel = new Panel(Name + "_mainPanel", string.Empty)
            {
                Dock = DockStyle.Fill
            };

            Label descriptionLabel = CreateDescriptionLabel();

            centerPanel.Controls.Add(descriptionLabel);

            return centerPanel;
        }

        protected Panel CreateBottomPanel()
        {
            // The three arrays are parallel, and index i describes row i. Each must have at least
            // three entries because CreateBottomPanel loops over indices 0 to 2.
            string[] factorKeys = new string[3] { "attribute_Quality", "attribute_Speedup", "attribute_Speeddown" };
            string[] factorIconMaterials = new string[3] { Constants.SINGLESTAR_MATERIALS[2],
                    Constants.SPEEDGAUGE_FAST_MATERIAL,
                    Constants.SPEEDGAUGE_SLOW_MATERIAL };
            // Each attribute enum value of the job's role data is used as an index into
            // ATTRIBUTES_SINGLE_MATERIALS, so the icon follows whichever attribute the job maps to
            // each factor.
            string[] matchingFactorIconMaterials = new string[3]{
                    Constants.ATTRIBUTES_SINGLE_MATERIALS[(int)GameData.Instance.ProductionAttributes.GetJobRoleData(this.jobType).QualityAttribute],
                    Constants.ATTRIBUTES_SINGLE_MATERIALS[(int)GameData.Instance.ProductionAttributes.GetJobRoleData(this.jobType).SpeedUpAttribute],
                    Constants.ATTRIBUTES_SINGLE_MATERIALS[(int)GameData.Instance.ProductionAttributes.GetJobRoleData(this.jobType).SpeedDownAttribute]
                };

            return CreateBottomPanel(Name, MIN_WIDTH, FactorLabel, FactorIcon, matchingFactorIcon, factorKeys, factorIconMaterials, matchingFactorIconMaterials);
        }

        #region Methods

        private void SetOverlayContent()
        {
            // The job enum's name is put into the key pattern, so each JobType needs its own name
            // and description entries.
            this.headline = Loc.ConstructedLocaleText("overlay_jobs_{0}_name", jobType.ToString());

            string formattedDescription = Loc.ConstructedLocaleText("overlay_jobs_{0}_description", jobType.ToString());
            SetDescription(formattedDescription, MIN_WIDTH);
        }

        /// <summary>
        /// Lays out rows right to left from width. With width 220, the matching icon sits at 188,
        /// the factor icon at 188 - 10 - 24 = 154, and the label runs from 0 to 144 px wide. The
        /// three control arrays are overwritten, and every array needs at least three elements.
        /// </summary>
        public static Panel CreateBottomPanel(string baseName, int width, Label[] factorLabels, BaseTexturedControl[] factorIcons, BaseTexturedControl[] matchingFactorIcons, string[] factorKeys, string[] factorIconMaterials, string[] matchingFactorIconMaterials)
        {
            Panel bottomPanel = new Panel(baseName + "_bottomPanel")
            {
                Height = BOTTOMPANEL_HEIGHT,
                Dock = DockStyle.Bottom
            };

            for (int i = 0; i < 3; i++)
            {
                // Rows start at 0, 32 and 64, so the last 32 px row ends at 96, inside the 100 px
                // panel.
                int topPosition = 32 * i;

                matchingFactorIcons[i] = new BaseTexturedControl(baseName + "_matchingfactorIcons" + i, matchingFactorIconMaterials[i], Constants.SMALLICON_SIZE)
                {
                    Position = new Position(width - 32, topPosition)
                };

                factorIcons[i] = new BaseTexturedControl(baseName + "_factorIcons" + i, factorIconMaterials[i], Constants.STAR_SIZE)
                {
                    Position = new Position(matchingFactorIcons[i].Left - 10 - 24, topPosition)
                };

                factorLabels[i] = new Label(baseName + "_factorLabels" + i, new Size(factorIcons[i].Left - 10, 32))
                {
                    Top = topPosition,
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = { Alignment = TextAlignment.Left },
                    Text = GuiMgr.Loc[factorKeys[i]]
                };

                bottomPanel.Controls.Add(factorLabels[i]);
                bottomPanel.Controls.Add(factorIcons[i]);
                bottomPanel.Controls.Add(matchingFactorIcons[i]);
            }

            return bottomPanel;
        }

        #endregion
    }
}
