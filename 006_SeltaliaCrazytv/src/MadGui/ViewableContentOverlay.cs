/*
 * Shows a Concept or a Telecast. An image column sits on the left, and on the right there are
 * three panels: a top panel with the headline, a close button and, for telecasts, a padlock; a
 * center panel with category, subcategory, status and description; and a bottom panel with
 * audiences, quality stars and, for concepts, required-job icons. The constructor resolves the
 * underlying telecast and assigns the headline, icon and category ids. CreateOverlay then builds
 * the panels. BeforeDisplay refills the data that can change (audiences, stars, job icons, status)
 * before each display. Dispose removes the category tooltips registered while building.
 */
using System;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class ViewableContentOverlay : DoubleColumnedOverlay
    {
        /// <summary>
        /// Fixed size for the left-hand captions of the bottom panel, so the audience panel, star
        /// panel and job icons all start at x = 107.
        /// </summary>
        private static readonly Size LABEL_SIZE = new Size (107, 20);
        
        /// <summary>
        /// Either a Concept or a Telecast; other types are rejected in SetOverlayContent or by the
        /// cast in the constructor.
        /// </summary>
        private GameObject viewableObject;
        /// <summary>
        /// The object itself if it is a Telecast, or the Concept's Telecast; rating, category and
        /// post-production state are read from here.
        /// </summary>
        private Telecast telecast;

        private const int MIN_WIDTH = 320;

        private string categoryId;
        /// <summary>
        /// Null for news and for a telecast whose genre prints as empty, which leaves the
        /// subcategory label blank.
        /// </summary>
        private string subcategoryId;

        private StarsPanel starpanel;
        private AudiencePanel audiencePanel;
        private BaseTexturedControl padlock;

        private Label category;
        private Label subCategory;
        private Label statusLabel;

        /// <summary>
        /// Null unless the object is a Concept. It then holds one icon per gender role, and
        /// FillData assigns their materials.
        /// </summary>
        private BaseTexturedControl[] requiredJobs;

        public static ViewableContentOverlay CreateOverlay (string name, GameObject viewableObject)
        {
            ViewableContentOverlay retVal = new ViewableContentOverlay (name, viewableObject, Size.Zero);
            retVal.InitializeOverlay();
            return retVal;
        }

        private ViewableContentOverlay (string name, GameObject viewableObject, Size size)
            : base (name, string.Empty, size)
        {
            this.viewableObject = viewableObject;
            // A null object skips the Concept branch, casts to null and then fails in
            // SetOverlayContent with ArgumentException. Any other non-Telecast type fails this
            // cast with InvalidCastException.
            telecast = this.viewableObject is Concept
                           ? (this.viewableObject as Concept).Telecast
                           : (Telecast) this.viewableObject;

            // Runs in the constructor so the headline, description and category ids exist before
            // InitializeOverlay builds the panels.
            SetOverlayContent();
        }

        protected override void InitializeOverlay()
        {
            SuspendLayout();

            Panel mainArea = new Panel (Name + "_mainPanel") {Dock = DockStyle.Fill};

            // 236 is the content width shared by the top panel, the status label and the wrapped
            // description.
            Panel topPanel = CreateTopPanel (236);
            Panel bottomPanel = CreateBottomPanel();
            Panel mainPanel = CreateCenterPanel();

            mainArea.Controls.Add (mainPanel);
            mainArea.Controls.Add (topPanel);
            mainArea.Controls.Add (bottomPanel);

            Panel imagePanel = CreateLeftArea (Name, false);
            imagePanel.Dock = DockStyle.Left;

            // The height is the sum of the three stacked panels; the width is fixed at 320.
            MinSize = new Size (MIN_WIDTH,
                                topPanel.Height + mainPanel.Height + bottomPanel.Height);
            Size = MinSize;
            Controls.Add (mainArea);
            Controls.Add (imagePanel);

            ResumeLayout();
        }

        protected override Panel CreateTopPanel (int width)
        {
            Panel topPanel = new Panel (Name + "_topPanel") {Dock = DockStyle.Top};

            Button close = HelpWindow.CreateCloseButton (this);
            // With width 236 the close button sits at x = 201, the name label is 169 wide and the
            // padlock sits at x = 169, just left of the button.
            close.Left = width - 35;

            Label nameLabel = new Label (Name + "_topLabel")
                                  {
                                      Width = close.Left - 32,
                                      TextSchemeName = "bigWhiteFont",
                                      TextElement = {Alignment = TextAlignment.TopCenter}
                                  };
            int boundsY;
            // Wraps the headline to the label width and returns the resulting text height through
            // boundsY, which becomes the label height.
            nameLabel.Text = MeasuringUtils.ParseDescriptionString (nameLabel.TextSchemeName,
                                                                    headline,
                                                                    nameLabel.Width,
                                                                    out boundsY);
            nameLabel.Height = boundsY;

            // Only telecasts get a padlock. Its visibility is taken from IsPostProduced once,
            // here, and is not refreshed in BeforeDisplay.
            if (viewableObject is Telecast)
            {
                padlock = new BaseTexturedControl (Name + "_padLock",
                                                   "ProgramPanel_Padlock",
                                                   Constants.VERYSMALLICON_SIZE)
                              {Position = new Position (close.Left - 32, 5)};
                topPanel.Controls.Add (padlock);
                padlock.Visible = telecast.IsPostProduced;
            }

            topPanel.Controls.Add (close);
            topPanel.Controls.Add (nameLabel);

            // Tall enough for whichever is taller: the wrapped headline or the close button.
            topPanel.Height = Math.Max (nameLabel.Height, close.Height);

            return topPanel;
        }

        protected override Panel CreateCenterPanel()
        {
            Panel categoryPanel = new Panel (Name + "_centerPanel") {Dock = DockStyle.Top, Padding = new Padding (0, 10, 0, 10)};

            category = new Label (Name + "_categoryLabel")
            {
                TextSchemeName = "smallWhiteFont",
                TextElement = { Alignment = TextAlignment.TopCenter },
                Text = string.Format("{0} ",Loc.ConstructedLocaleText ("overlay_category_{0}_name", categoryId))
            };
            // Sizing the label to its measured text lets the subcategory label start exactly at
            // category.Right.
            category.Size = category.TextElement.TextScheme.MeasureString(category.Text);

            subCategory = new Label (Name + "_subCategoryLabel")
            {
                Left = category.Right,
                TextSchemeName = category.TextSchemeName,
                TextElement = {Alignment = TextAlignment.TopCenter},
                Text = subcategoryId == null
                           ? string.Empty
                           : string.Format ("/ {0}", Loc.ConstructedLocaleText ("overlay_subcategory_{0}_name", subcategoryId))

            };
            subCategory.Size = subCategory.TextElement.TextScheme.MeasureString(subCategory.Text);

            statusLabel = CreateStatusLabel (Name, 236);
            // The status line sits under the category row; the category label's bottom is used as
            // the row's bottom.
            statusLabel.Top = category.Bottom;

            Label description = CreateDescriptionLabel();
            description.Top = statusLabel.Bottom;

            categoryPanel.Controls.Add (category);
            categoryPanel.Controls.Add (subCategory);
            categoryPanel.Controls.Add (statusLabel);
            categoryPanel.Controls.Add (description);

            // These tooltips are registered per control and removed again in Dispose.
            OverlayUtils.SetCategoryTooltip (category, categoryId);
            OverlayUtils.SetSubCategoryTooltip (subCategory, subcategoryId);

            // Padding.Vertical adds the 10 px top and 10 px bottom padding, so a description
            // ending at 80 gives a 100 px panel.
            categoryPanel.Height = description.Bottom + categoryPanel.Padding.Vertical;
            return categoryPanel;
        }

        protected override Panel CreateBottomPanel()
        {
            Panel bottomPanel = new Panel (Name + "_bottomPanel"){Dock = DockStyle.Bottom};

            Label targetLabel = new Label (Name + "_targetLabel", LABEL_SIZE)
                                    {
                                        TextSchemeName = "mediumWhiteFont",
                                        TextElement = {Alignment = TextAlignment.MiddleLeft},
                                        Text = GuiMgr.Loc ["audiences"]
                                    };

            // Kept in a field because FillData writes the audience categories into it on each
            // display.
            audiencePanel = new RegularAudiencePanel (Name + "_audiencePanel") {Left = targetLabel.Right};

            // The quality row starts under the audience panel, whatever height that panel has.
            Label qualityLabel = new Label (Name + "_qualityLabel", LABEL_SIZE)
                                     {
                                         Top = audiencePanel.Bottom,
                                         TextSchemeName = "mediumWhiteFont",
                                         TextElement = {Alignment = TextAlignment.MiddleLeft},
                                         Text = GuiMgr.Loc ["attribute_Quality"]
                                     };

            // Yellow stars for a telecast, green stars for a concept.
            starpanel = viewableObject is Telecast ?
                    (StarsPanel)RegularStarsPanel.CreateYellowStarsPanel (Name) :
                    (StarsPanel)RegularStarsPanel.CreateGreenStarsPanel(Name);

            starpanel.Position = new Position (qualityLabel.Right, qualityLabel.Top);

            Label requires = null;
            requiredJobs = null;
            if (viewableObject is Concept)
            {
                requires = new Label (bottomPanel.Name + "_requirementLabel", LABEL_SIZE)
                               {
                                   Position = new Position (qualityLabel.Left, starpanel.Bottom),
                                   TextSchemeName = "mediumWhiteFont", 
                                   TextElement = {Alignment = TextAlignment.MiddleLeft},
                                    Text = GuiManager.Singleton.Loc["requires"]
                                    } ;

                // One icon per gender role, spaced 32 px apart from x = 107: three roles give
                // icons at 107, 139 and 171, all on the requirement label's row.
                requiredJobs = new BaseTexturedControl [((Concept) viewableObject).GenderRoles.Count];
                for (int i = 0; i < requiredJobs.Length; i++)
                {
                    requiredJobs[i] = new BaseTexturedControl (bottomPanel.Name + "_requiredJob" + i,
                                                               string.Empty, Constants.SMALLICON_SIZE)
                                          {
                                              Position = new Position (requires.Right + i*32, requires.Top)
                                          };
                }
            }
            
            bottomPanel.Controls.Add (targetLabel);
            bottomPanel.Controls.Add (audiencePanel);
            bottomPanel.Controls.Add (qualityLabel );
            bottomPanel.Controls.Add (starpanel);
        
            // A non-null requiredJobs marks the Concept case, where the requirement row is added
            // after the stars.
            if (requiredJobs != null)
            {
                bottomPanel.Controls.Add(requires);
                foreach (BaseTexturedControl baseTexturedControl in requiredJobs)
                    bottomPanel.Controls.Add(baseTexturedControl);
            }

            // Uses the last control added as the lowest one: the last job icon, the requirement
            // label when a concept has no roles, or the star panel for a telecast. The add order
            // above therefore fixes the height.
            bottomPanel.Height = bottomPanel.Controls[bottomPanel.Controls.Count - 1].Bottom;
            return bottomPanel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
               OverlayToolTip.RemoveOverlays(new BaseControl[] { category, subCategory });

            base.Dispose(disposing);
        }

        private void SetOverlayContent()
        {
            if (viewableObject is Concept)
            {
                // A concept gets an icon and headline but no description, so only telecasts show
                // subcategory text in the description.
                IconMaterialName = (viewableObject as Concept).LogoMaterial;
                headline = (viewableObject as Concept).ToString();
            }
            else if (viewableObject is Telecast)
            {
                IconMaterialName = (viewableObject as Telecast).LogoMaterial;
                headline = (viewableObject as Telecast).ToString();

                string desc = GetSubcategoryDescription (viewableObject as Telecast);
                SetDescription (desc, 236);
            }
            else
                throw new ArgumentException();

            // Both ids are derived from the telecast field, so a concept's categories come from
            // its telecast.
            categoryId = DetermineTopLevelCategoryId();
            subcategoryId = DetermineSubLevelCategoryId();
        }

        private string DetermineTopLevelCategoryId()
        {
            return DetermineTopLevelCategoryId (telecast);
        }

        internal override void BeforeDisplay ()
        {
            // Game event info for the telecast is dispatched before the data is refreshed and the
            // base display logic runs.
            CallGameEventInfo(new Condition_Info (telecast)); 

            FillData();
            base.BeforeDisplay();
        }

        private string DetermineSubLevelCategoryId ()
        {
            // The instance version returns null for news, leaving the subcategory label empty. The
            // static version returns "News".
            if (telecast is News)
                return null;
            return DetermineSubLevelCategoryId (telecast);
        }

        private void FillData ()
        {
            // Audiences come from the concept or the telecast itself; they are written into the
            // panel by index on every display.
            NetworkList<AudienceCategory> audienceCategories = 
                viewableObject is Concept ? 
                ((Concept)viewableObject).TargetAudiences : 
                ((Telecast)viewableObject).TargetAudiences;

            for (int i = 0; i < audienceCategories.Count; i++)
                audiencePanel[i] = audienceCategories[i];

            int starCount;
            int floatingPoint;

            // Splits the rating into whole stars and a fractional part for the star panel.
            Rating.StarsFromRating(telecast.Rating, out starCount, out floatingPoint);
    
            starpanel.SetStars(starCount, floatingPoint);

            if (viewableObject is Concept)
            {
                for (int i = 0; i < (viewableObject as Concept).GenderRoles.Count; i++)
                {
                    // Each icon's material is chosen by using the job's enum value as an index.
                    // Actor roles are then remapped by gender: female to entry 2 and male to entry
                    // 1.
                    string materialName = Popup.JOBTYPE_MATERIALS[(int) (viewableObject as Concept).GenderRoles[i].Job];
                    if ((viewableObject as Concept).GenderRoles[i].Job == EmployeeJob.Actor &&
                        (viewableObject as Concept).GenderRoles[i].Gender == Sex.Female)
                        materialName = Popup.JOBTYPE_MATERIALS[2];
                    else if ((viewableObject as Concept).GenderRoles[i].Job == EmployeeJob.Actor &&
                             (viewableObject as Concept).GenderRoles[i].Gender == Sex.Male)
                        materialName = Popup.JOBTYPE_MATERIALS[1];

                    requiredJobs[i].MaterialSchemeName = materialName;
                }
            }

            // Target, when set, is treated as an ItemPanel. Its non-empty InactiveReasonKey is
            // localised into the status line; otherwise the line is cleared.
            if (Target != null)
            {
                string inactiveReasonKey = ((ItemPanel) Target).InactiveReasonKey;
                statusLabel.Text = !string.IsNullOrEmpty (inactiveReasonKey) ? GuiMgr.Loc[inactiveReasonKey] : string.Empty;
            }
        }

        /// <summary>
        /// Builds the subcategory name key from the static id, so news yields the "News" key rather
        /// than null.
        /// </summary>
        public static string GetSubcategoryName (Telecast telecast)
        {
            return Loc.ConstructedLocaleText ("overlay_subcategory_{0}_name", DetermineSubLevelCategoryId (telecast));
        }

        public static string GetSubcategoryDescription (Telecast telecast)
        {
            return Loc.ConstructedLocaleText ("overlay_subcategory_{0}_description", DetermineSubLevelCategoryId (telecast));
        }

        private static String DetermineTopLevelCategoryId(Telecast telecast)
        {
            // The category id is the text form of the TopLevelCategory value.
            return telecast.TopLevelCategory.ToString();
        }

        /// <summary>
        /// Combines the top-level category and the genre: a category printing "X" and a genre
        /// printing "Y" give "X_Y". News returns "News" without a genre, any other Telecast subtype
        /// throws ArgumentException, and an empty genre gives null.
        /// </summary>
        private static string DetermineSubLevelCategoryId (Telecast telecast)
        {
            string genre = string.Empty;
            if (telecast is Movie)
                genre = ((Movie) telecast).Genre.ToString();
            else if (telecast is Series)
                genre = ((Series) telecast).Genre.ToString()
                    ;
            else if (telecast is Show)
                genre = ((Show) telecast).Genre.ToString();
            else if (telecast is News)
                return "News";
            else
                throw new ArgumentException();

            return !string.IsNullOrEmpty (genre) ? string.Format ("{0}_{1}", DetermineTopLevelCategoryId (telecast), genre) : null;
        }

        
    }
}
