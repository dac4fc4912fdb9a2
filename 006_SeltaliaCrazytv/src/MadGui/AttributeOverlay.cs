using System;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Overlay that describes an employee attribute
    /// </summary>
    public class AttributeOverlay:DoubleColumnedOverlay
    {
        #region Static data

        /// <summary>
        /// The minimum width of the attribute overlay
        /// </summary>
        private const int MIN_WIDTH = 360;
        /// <summary>
        /// The minimum height of the attribute overlay
        /// </summary>
        private const int MIN_HEIGHT = 235;

        /// <summary>
        /// The minimum size of the attribute overlay
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(360, 235);

        /// <summary>
        /// Indices into the material choice arrays for JobOverlay.
        /// Tells which job type is the best for a higher effect of an attribute
        /// </summary>
        private enum QalityAttribute
        {
            /// <summary>
            /// The values are indices into Popup.JOBTYPE_MATERIALS, not ordinals. Each enum maps
            /// every attribute to a different job type.
            /// </summary>
            Creatitvity = 7,
            Intellect = 3,
            Ego = 4,
            Charisma = 0,
            Humor = 6,
            Respectability = 5
        };

        /// <summary>
        /// Indices into the material choice arrays for JobOverlay.
        /// Tells which job type is the best for a faster work match
        /// </summary>
        private enum SpeedPlusAttribute
        {
            Creatitvity = 3,
            Intellect = 4,
            Ego = 0,
            Charisma = 5,
            Humor = 7,
            Respectability = 6
        };

        /// <summary>
        /// Indices into the material choice arrays for JobOverlay.
        /// Tells which job type is the worst for a faster work match
        /// </summary>
        private enum SpeedMinusAttribute
        {
            Creatitvity = 6,
            Intellect = 0,
            Ego = 7,
            Charisma = 4,
            Humor = 5,
            Respectability = 3
        };

        #endregion

        /// <summary>
        /// The attribute this overlay describes
        /// </summary>
        private EmployeeAttribute attrType;

        /// <summary>
        /// Creates and inizitalizes an AttributeOverlay object
        /// </summary>
        /// <param name="name">Name of the new overlay</param>
        /// <param name="type">Attribute this overlay should describe</param>
        public static AttributeOverlay CreateOverlay(string name, EmployeeAttribute type)
        {
            AttributeOverlay overlay = new AttributeOverlay(name, type, AttributeOverlay.MIN_SIZE);
            overlay.InitializeOverlay();
            return overlay;
        }

        /// <summary>
        /// Creates the AttrbuteOverlay but does not initialize it. Overwriting the
        /// constructor of this class to setup the GUI is not a good idea a different
        /// object that derives from AttributeOverlay will usually have the overlay area
        /// different set up
        /// </summary>
        /// <param name="name">Name of the overlay</param>
        /// <param name="type">The attribute this overlay should describe</param>
        /// <param name="size">The size of the new overlay</param>
        private AttributeOverlay(string name, EmployeeAttribute type, Size size)
            : base(name, string.Empty, size)
        {
            attrType = type;
        }

        /// <summary>
        /// Contains representing labels for the benefits of having this attribute as best,
        /// second best and worst skill
        /// </summary>
        private Label[] FactorLabel = new Label[3];

        /// <summary>
        /// Contains the icons representing the benefit factors
        /// </summary>
        private BaseTexturedControl[] FactorIcon = new BaseTexturedControl[3];

        private BaseTexturedControl[] matchingFactorIcon = new BaseTexturedControl[3];

        /// <summary>
        /// Called when the actual initialization of the GUI-Element is done.
        /// All controls should be added in this function.
        /// </summary>
        protected override void InitializeOverlay()
        {
            this.SuspendLayout();

            this.SetOverlayContent();
            Panel mainPanel = new Panel(this.Name + "_mainPanel", string.Empty);
            mainPanel.Dock = DockStyle.Fill;
            // Center is added before top, so top docks above it.
            Panel center = this.CreateCenterPanel();
            Panel bottom = this.CreateBottomPanel();
            Panel top = this.CreateTopPanel(276);
            mainPanel.Controls.Add(center);
            mainPanel.Controls.Add(top);
            mainPanel.Controls.Add(bottom);

            Panel statisticsPanel = this.CreateLeftArea(this.Name, false);
            statisticsPanel.Dock = DockStyle.Left;

            // The width is the fixed minimum, and the height is the sum of the three panels.
            // MIN_SIZE only matters for the size used at construction.
            this.MinSize = new Size(AttributeOverlay.MIN_WIDTH,
                                              top.Height +
                                              center.Height +
                                              bottom.Height);
            this.Size = this.MinSize;

            this.Controls.Add(mainPanel);
            this.Controls.Add(statisticsPanel);
            this.ResumeLayout();
        }

        /// <summary>
        /// Creates the panel that contains the description
        /// </summary>
        protected override Panel CreateCenterPanel()
        {
            Panel center = new Panel(this.Name + "_centerPanel", string.Empty);
            center.Dock = DockStyle.Top;

            Label labelDescription = this.CreateDescriptionLabel();
            center.Controls.Add(labelDescription);
            center.Height = labelDescription.Bottom;

            return center;
        }

        /// <summary>
        /// Creates the panel that contains the skill icons and how they benefit
        /// </summary>
        protected override Panel CreateBottomPanel()
        {
            QalityAttribute Quality = QalityAttribute.Charisma;
            SpeedPlusAttribute Skillplus = SpeedPlusAttribute.Ego;
            SpeedMinusAttribute Skillminus = SpeedMinusAttribute.Intellect;

            #region Measurements
            // Also sets the icon material from ATTRIBUTES_HELP_MATERIALS, in this order of
            // attributes. Any attribute not listed throws ArgumentException.
            switch (attrType)
            {
                case EmployeeAttribute.Creativity:
                    Quality = QalityAttribute.Creatitvity;
                    Skillplus = SpeedPlusAttribute.Creatitvity;
                    Skillminus = SpeedMinusAttribute.Creatitvity;
                    IconMaterialName = Constants.ATTRIBUTES_HELP_MATERIALS[0];
                    break;
                case EmployeeAttribute.Intellect:
                    Quality = QalityAttribute.Intellect;
                    Skillplus = SpeedPlusAttribute.Intellect;
                    Skillminus = SpeedMinusAttribute.Intellect;
                    IconMaterialName = Constants.ATTRIBUTES_HELP_MATERIALS[1];
                    break;
                case EmployeeAttribute.Ego:
                    Quality = QalityAttribute.Ego;
                    Skillplus = SpeedPlusAttribute.Ego;
                    Skillminus = SpeedMinusAttribute.Ego;
                    IconMaterialName = Constants.ATTRIBUTES_HELP_MATERIALS[2];
                    break;
                case EmployeeAttribute.Charisma:
                    Quality = QalityAttribute.Charisma;
                    Skillplus = SpeedPlusAttribute.Charisma;
                    Skillminus = SpeedMinusAttribute.Charisma;
                    IconMaterialName = Constants.ATTRIBUTES_HELP_MATERIALS[3];
                    break;
                case EmployeeAttribute.Humor:
                    Quality = QalityAttribute.Humor;
                    Skillplus = SpeedPlusAttribute.Humor;
                    Skillminus = SpeedMinusAttribute.Humor;
                    IconMaterialName = Constants.ATTRIBUTES_HELP_MATERIALS[4];
                    break;
                case EmployeeAttribute.Respectability:
                    Quality = QalityAttribute.Respectability;
                    Skillplus = SpeedPlusAttribute.Respectability;
                    Skillminus = SpeedMinusAttribute.Respectability;
                    IconMaterialName = Constants.ATTRIBUTES_HELP_MATERIALS[5];
                    break;
                default:
                    throw new ArgumentException();
            }
            #endregion

            // The three arrays line up index by index: 0 is quality, 1 is faster work, 2 is slower
            // work.
            string[] iconMaterials =new string[]{Constants.SINGLESTAR_MATERIALS[2],
                                                      Constants.SPEEDGAUGE_FAST_MATERIAL,
                                                      Constants.SPEEDGAUGE_SLOW_MATERIAL};

            string[] factors =  new string[]{"attribute_Quality",
                                                  "attribute_Speedup",
                                                  "attribute_Speeddown"};

            string[] jobMaterials = new string[]{ Popup.JOBTYPE_MATERIALS[(int)Quality],
                                                Popup.JOBTYPE_MATERIALS[(int)Skillplus],
                                                Popup.JOBTYPE_MATERIALS[(int)Skillminus]};

            // 276 matches the width passed to CreateTopPanel and SetDescription, so all the panels
            // line up.
            return JobOverlay.CreateBottomPanel(Name, 276, FactorLabel, FactorIcon,
                                                matchingFactorIcon, factors, iconMaterials, jobMaterials);
        }

        /// <summary>
        /// Sets the texts of all the labels
        /// </summary>
        private void SetOverlayContent()
        {
            // Locale keys are built from the enum name, for example
            // "overlay_attributes_Humor_name".
            headline = Loc.ConstructedLocaleText("overlay_attributes_{0}_name", attrType.ToString());
            string format = Loc.ConstructedLocaleText("overlay_attributes_{0}_description", attrType.ToString());
            SetDescription(format, 276);
        }
    }
}
