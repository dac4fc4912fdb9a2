using System;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// GUI-Element that shows information about a research project
    /// </summary>
    [Network(isNetworked=false)]
    public class TechOverlay:DoubleColumnedOverlay
    {
        /// <summary>
        /// The minimum width of the Techoverlay
        /// </summary>
        private const int MIN_WIDTH = 500;
        /// <summary>
        /// Width of the labels that show the techlevels and their descriptions
        /// </summary>
        private const int LEVELLABEL_WIDTH = 60;
        /// <summary>
        /// Height of the labels that show the techlevels and their descriptions
        /// </summary>
        private const int LEVELLABEL_HEIGHT = 20;
        /// <summary>
        /// Size of the labels that show the techlevels
        /// </summary>
        private static readonly Size LEVELLABEL_SIZE = new Size(LEVELLABEL_WIDTH, LEVELLABEL_HEIGHT);

        /// <summary>
        /// The project that this overlay describes
        /// </summary>
        private Tech tech;
        /// <summary>
        /// The next project that could be researched after this project. Or null
        /// if this one is the last one in the graph
        /// </summary>
        private Tech nextTech;

        /// <summary>
        /// Description of the current requirements that has to
        /// be met to research this project
        /// </summary>
        private string requirementsDescription;
        /// <summary>
        /// Size of the above requirements description
        /// </summary>
        private Size requirementsSize;

        /// <summary>
        /// Label that shows the reason why this project can't
        /// be researched
        /// </summary>
        private Label statusLabel;

        /// <summary>
        /// Creates and initializes an TechOverlay object
        /// </summary>
        /// <param name="name">Name of the new overlay</param>
        /// <param name="tech">The project this overlay should represent</param>
        /// <returns>The newly created overlay</returns>
        public static TechOverlay CreateOverlay(string name, Tech tech)
        {
            // Builds with a zero size; InitializeOverlay then sets the real size from the heights
            // of the panels it creates, so callers get an overlay that is already laid out.
            TechOverlay overlay = new TechOverlay(name, tech, Size.Zero);
            overlay.InitializeOverlay();
            return overlay;
        }

        /// <summary>
        /// Creates the TechOverlay but does not initialize it. Overwriting the
        /// constructor of this class to setup the GUI is not a good idea a different
        /// object that derives from TechOverlay will usually have the overlay area
        /// different set up
        /// </summary>
        /// <param name="name">Name of the overlay</param>
        /// <param name="tech">The project this oerlay represents</param>
        /// <param name="size">The size of the new overlay</param>
        private TechOverlay(string name, Tech tech, Size size)
            : base(name, string.Empty, size)
        {
            headline = headline;
            formattedDescription = formattedDescription;
            this.tech = tech;
        }

        /// <summary>
        /// Called when the actual initialization of the GUI-Element is done.
        /// All controls should be added in this function.
        /// </summary>
        protected override void InitializeOverlay()
        {
            // Layout stays suspended until every panel is added and the final size is set, so
            // docking is worked out once and not after each Add.
            this.SuspendLayout();

            // Has to run before the panels are created: it sets nextTech, headline and the
            // description that CreateTopPanel and CreateCenterPanel read.
            this.SetOverlayContent();

            Panel mainArea = new Panel(this.Name + "_mainArea");
            mainArea.Dock = DockStyle.Fill;

            Panel top = this.CreateTopPanel(416);
            Panel center = this.CreateCenterPanel();
            Panel bottom = this.CreateBottomPanel();
            // Center is added before top, so top ends up placed above center when both dock to the
            // top.
            mainArea.Controls.Add(center);
            mainArea.Controls.Add(top);
            mainArea.Controls.Add(bottom);

            Panel statisticsPanel = this.CreateLeftArea(this.Name, false);
            statisticsPanel.Dock = DockStyle.Left;
            this.Controls.Add(mainArea);
            this.Controls.Add(statisticsPanel);

            // Height is the sum of the three panels plus the center's vertical margin. For
            // example, a top of 120, a center of 80 with a margin of 10, and a bottom of 200 give
            // 500 by 410.
            this.MinSize = this.Size = new Size(TechOverlay.MIN_WIDTH,
                                            top.Height + bottom.Height + center.Height + center.Margin.Vertical);

            this.ResumeLayout();
        }

        /// <summary>
        /// Creates a panel that acts as the top of the overlay.
        /// </summary>
        /// <param name="width">Width of the panel</param>
        protected override Panel CreateTopPanel(int width)
        {
            Panel top = new Panel(this.Name + "_topPanel");
            top.Width = width;
            top.Dock = DockStyle.Top;

            Button closeButton = HelpWindow.CreateCloseButton(this);
            // The close button sits flush with the right edge, and the headline gets all the width
            // to its left.
            closeButton.Left = top.Width - closeButton.Width;

            Label headlineLabel = new Label(this.Name + "_topLabel",
                                          new Size(closeButton.Left, Constants.BIGFONT_HEIGHT));
            headlineLabel.Top = 15;
            headlineLabel.TextSchemeName = "bigWhiteFont";
            headlineLabel.TextElement.Alignment = TextAlignment.Left;
            // Cuts the headline down to one line that fits the label's width, so a long title
            // can't push the close button.
            headlineLabel.Text = MeasuringUtils.ParseOneLineString(base.TextSchemeName, headline, headlineLabel.Width);
            // Kept in a field because BeforeDisplay rewrites its text each time the tooltip opens.
            statusLabel = Overlay.CreateStatusLabel(Name, width);
            statusLabel.Top = headlineLabel.Bottom;

            Label descriptionLabel = this.CreateDescriptionLabel();
            descriptionLabel.Top = statusLabel.Bottom;

            top.Controls.Add(headlineLabel);
            top.Controls.Add(closeButton);
            top.Controls.Add(statusLabel);
            top.Controls.Add(descriptionLabel);
            // The extra 10 is bottom padding under the description.
            top.Height = descriptionLabel.Bottom + 10;

            return top;
        }

        /// <summary>
        /// Creates and fills the panel that contains the information about
        /// the estimated time and price this project would take/cost
        /// </summary>
        protected override Panel CreateCenterPanel()
        {
            Panel center = new Panel(this.Name + "_mainPanel", "ItemPanel");
            // The width takes off the horizontal panel margin, which is the same margin
            // InitializeOverlay adds back when it sums the heights.
            center.Width = 416 - PANEL_MARGIN.Horizontal;
            center.Dock = DockStyle.Top;
            center.Border.Size = ItemPanel.BORDERSIZE;

            //Duration panel
            OverlayLabel durationLabel = new OverlayLabel(this.Name + "_duration",
                                                        center.Width, Constants.VERYSMALLICON_SIZE,
                                                        GuiMgr.Loc["overlay_tech_duration"],
                                                        "ProgramPanel_Duration");
            // nextTech is null when there is no further level; the duration and price labels then
            // keep their default value.
            if(nextTech !=null)
            {
                durationLabel.Value = string.Format("{0}", nextTech.BuildTimeInMinutes);
            }

            //Price Panel
            OverlayLabel moneyLabel = new OverlayLabel(this.Name + "_price", center.Width, Constants.MONEY_SIZE,
                                                    GuiMgr.Loc["overlay_tech_cost"], "Employee_Money");
            moneyLabel.Top = durationLabel.Bottom + 10;
            if (nextTech != null)
            {
                moneyLabel.Value = NumberUtils.FormatMoney(nextTech.Price);
            }

            center.Controls.Add(durationLabel);
            center.Controls.Add(moneyLabel);
            center.Height = moneyLabel.Bottom + 10;

            return center;
        }

        /// <summary>
        /// Creates the panel that displays the research requirements
        /// </summary>
        protected override Panel CreateBottomPanel()
        {
            Panel bottom = new Panel(this.Name + "_bottomPanel");
            bottom.Width = 416;
            bottom.Dock = DockStyle.Bottom;

            BaseTexturedControl levelIcon = new BaseTexturedControl(this.Name + "_levelIcon",
                GetTechlevelMaterial(tech.MaxLevel, tech.Level),
                Constants.HELP_RESEARCHLEVEL_SIZE);
            // Leaves room for a 64-wide icon plus a 12 px gap on the right. The level name fills
            // the space to its left.
            levelIcon.Left = bottom.Width - 64 - 12;
            levelIcon.Top = 10;

            Label levelName = new Label(this.Name + "_levelLabel",
                new Size(levelIcon.Left, levelIcon.Height), new Position(0, levelIcon.Top));
            levelName.TextSchemeName = "mediumWhiteFont";
            levelName.TextElement.Alignment = TextAlignment.Left;
            levelName.Text = GuiMgr.Loc["overlay_research_techlevel"];

            bottom.Controls.Add(levelName);
            bottom.Controls.Add(levelIcon);

            int top = levelIcon.Bottom + 10;
            // Levels are numbered from 1 to MaxLevel. Level 0 is the base description that
            // SetOverlayContent uses. If MaxLevel is 0, no level rows are added.
            for(byte i = 1; i<= tech.MaxLevel ; ++i)
            {
                Label label = new Label(this.Name + "_levelLabelN_" + i, TechOverlay.LEVELLABEL_SIZE);
                label.Top = top;
                label.TextSchemeName = "mediumWhiteFont";
                label.TextElement.Alignment = TextAlignment.Right;
                label.Text = GuiMgr.Loc.Format("overlay_research_level", i);

                Label labelDescr = new Label(this.Name + "_levelDescriptionN_" + i,
                    new Size(bottom.Width - label.Width, label.Height), new Position(label.Right, label.Top));
                labelDescr.TextSchemeName = "mediumWhiteFont";
                labelDescr.TextElement.Alignment = TextAlignment.Right;
                string description = GetDescription(tech.TechType, i);
                int height;
                labelDescr.Text = MeasuringUtils.ParseDescriptionString(labelDescr.TextSchemeName, description,
                    labelDescr.Width, out height);
                // Each row is as tall as its wrapped description, so rows with more lines push the
                // rows below them further down.
                labelDescr.Height = height;

                bottom.Controls.Add(label);
                bottom.Controls.Add(labelDescr);
                top += labelDescr.Height;
            }
            // The panel ends at the bottom of the last control added, which is the last level's
            // description, or the level icon if there are no levels.
            bottom.Height = bottom.Controls[bottom.Controls.Count - 1].Bottom;
            return bottom;
        }

        /// <summary>
        /// Sets all the labels of this overlay for the the tech
        /// this overlay describes
        /// </summary>
        private void SetOverlayContent()
        {
            // Looked up again each time the overlay is initialized. It is null at the end of the
            // tech graph.
            nextTech = Game.Instance.TechData.getNextTech(tech);

            IconMaterialName = tech.IconMaterial;
            headline = tech.Title;
            string format = GetDescription(tech.TechType, 0);
            SetDescription(format, 416);

            string content = GetRequirementsDescription(tech.TechType, 0);
            int height;
            // Parsed once here and cached along with its size, so the text isn't measured again
            // for every display.
            requirementsDescription = MeasuringUtils.ParseDescriptionString(
                "smallWhiteFont", content, 416, out height);
            requirementsSize = new Size(416, height);
        }

        internal override void BeforeDisplay()
        {
            // Runs before base.BeforeDisplay and before the status text is chosen, each time the
            // overlay is shown.
            CallGameEventInfo(new Condition_Info(tech.TechType));
            base.BeforeDisplay();

            // Only one reason is shown at a time, checked in this order: max level reached, then
            // requirements not met, then not enough money. If none applies, the status is empty.
            if (tech.HasSuccessor() == false)
            {
                statusLabel.Text = GuiManager.Singleton.Loc["overlay_research_max"];
            }
            else
            {
                if (tech.IsEnabled() == false)
                {
                    statusLabel.Text = Loc.ConstructedLocaleText(
                        "overlay_research_{0}_requirement", tech.Name);
                }
                else
                {
                    if (tech.EnoughMoneyForSuccessor() == false)
                    {
                        statusLabel.Text = GuiManager.Singleton.Loc["not_enough_money"];
                    }
                    else
                    {
                        statusLabel.Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the material name of the materials that indicate the
        /// techlevel
        /// </summary>
        /// <param name="maxLevel">The maximum level the tech can reach</param>
        /// <param name="level">Current techlevel</param>
        public static string GetTechlevelMaterial(int maxLevel, int level)
        {
            return string.Format("Overlay_{0}", ResearchPanel.GetTechlevelMaterial(maxLevel, level));
        }

        /// <summary>
        /// Builds the description of a certain technique
        /// </summary>
        /// <param name="name">Name of the Tech that is to be query</param>
        /// <param name="level">Number of the techlevel</param>
        /// <returns>The description of the techlevel</returns>
        public static string GetDescription(string name, byte level)
        {
            // Throws KeyNotFoundException if the name isn't in stringToTechType.
            return GetDescription(Game.Instance.TechData.stringToTechType[name], level);
        }

        /// <summary>
        /// Builds the description of a certain technique
        /// </summary>
        /// <param name="techType">Type of the Tech that is to be query</param>
        /// <param name="level">Number of the techlevel</param>
        /// <returns>The description of the techlevel</returns>
        public static string GetDescription(TechData.TechType techType, byte level)
        {
            return Game.Instance.TechData.getTech(techType, level).Description;
        }

        /// <summary>
        /// Builds the description of the requirements to research a certain technique
        /// </summary>
        /// <param name="techType">The Tech to query</param>
        /// <param name="level">Number of the techlevel</param>
        /// <returns>A Description of the preconditions to research the technique.</returns>
        public static string GetRequirementsDescription(TechData.TechType techType, byte level)
        {
            return Game.Instance.TechData.getTech(techType, level).RequirementsDescription;
        }
    }
}
