/*
 * Builds a fixed-size bug-report popup in which the user types a summary and a description and
 * picks a severity, and exposes those values through properties for whoever handles the Send or
 * Cancel events. CreatePopup constructs the popup at MIN_SIZE and then runs InitializePopup, which
 * lays every row out below the measured height of the localized info text. The severity rows share
 * the severityPanels list and the severity field with SelectSeverity, which highlights one row and
 * records its label text; "normal" is preselected. The button click handlers invoke SendClicked
 * and CancelClicked directly, so both events need a subscriber before a button can be clicked.
 */
using System;
using Miyagi.Core;
using Miyagi.Events;
using Miyagi.Collections;
using Miyagi.Controls;

namespace Seltalia.Crazytv.MadGui
{
    public class BugReportPopup : Popup
    {
        /// <summary>
        /// Private so that instances come only from CreatePopup, which also runs InitializePopup;
        /// resizing is switched off, so every offset computed from Width and Height stays valid.
        /// </summary>
        private BugReportPopup(string name, string material, Miyagi.Core.Size size)
            : base(name, material, size)
        {
            MinSize = MIN_SIZE;
            ResizeMode = ResizeModes.None;
        }

        protected override void InitializePopup()
        {
            SuspendLayout();
            // The x position is computed from the popup width, not the label width: with the
            // 700-wide MIN_SIZE it is 700 / 2 - 50 = 300.
            Label headLabel = new Label(Name + "_headLabel", LABEL_SIZE, new Miyagi.Core.Position(Size.Width / 2 - 50, 10)) { TextSchemeName = "bigWhiteFont", TextElement = { Alignment = Miyagi.Core.TextAlignment.MiddleCenter }, Text = Miyagi.Core.GuiManager.Singleton.Loc["bug_report_caption"] };

            Label reportInfoLabel = new Label(Name + "_infoLabel", new Miyagi.Core.Size(Width - 80, 60), new Miyagi.Core.Position(30, 50)) { TextSchemeName = "mediumWhiteFont" };
            reportInfoLabel.TextElement.Alignment = TextAlignment.MiddleCenter;
            int descriptionHeight;
            // ParseDescriptionString returns the text to show for this width and reports its
            // height through descriptionHeight; that height then sets the label height and shifts
            // every row below it.
            reportInfoLabel.Text = MeasuringUtils.ParseDescriptionString(reportInfoLabel.TextSchemeName, Miyagi.Core.GuiManager.Singleton.Loc["bug_report_info"], reportInfoLabel.Width, out descriptionHeight);
            reportInfoLabel.Height = descriptionHeight;

            // The two offsets cancel horizontally, so the first row starts at (10, 75 +
            // descriptionHeight); for a height of 60 that is (10, 135).
            const int mn = 130;
            Miyagi.Core.Position position = new Miyagi.Core.Position(10, 30 + descriptionHeight);
            position.Offset(mn, 0);
            position.Offset(-mn, 45);
            Label shortDescLabel = new Label(Name + "_SummaryLabel", LABEL_SIZE, position) { TextSchemeName = "mediumWhiteFont", TextElement = { Alignment = TextAlignment.MiddleCenter }, Text = Miyagi.Core.GuiManager.Singleton.Loc["bug_report_shortdesc"] };

            // Moves 130 to the right of the label in the same row; for a height of 60 the summary
            // box sits at (140, 135).
            position.Offset(mn, 0);
            tbSummary = new Miyagi.Controls.TextBox(Name + "_SummaryTextBox", string.Empty, TB_SIZE) { MaterialSchemeName = "ItemPanel_Highlighted", DefocusOnSubmit = false, Position = position, TextSchemeName = "mediumWhiteFont", TextElement = { Alignment = TextAlignment.MiddleCenter } };

            // Back to the left column and 45 lower, e.g. (10, 180), then (140, 180) for the
            // description box.
            position.Offset(-mn, 45);
            Label longDescLabel = new Label(Name + "_DescriptionLabel", LABEL_SIZE, position) { TextSchemeName = "mediumWhiteFont", TextElement = { Alignment = TextAlignment.MiddleCenter }, Text = Miyagi.Core.GuiManager.Singleton.Loc["bug_report_longdesc"] };

            position.Offset(mn, 0);
            tbDescription = new Miyagi.Controls.TextBox(Name + "_DescriptionTextBox", string.Empty, TB_SIZE) { MaterialSchemeName = "ItemPanel_Highlighted", DefocusOnSubmit = false, Position = position, TextSchemeName = "mediumWhiteFont", TextElement = { Alignment = TextAlignment.MiddleCenter } };

            // The initializer overrides the position argument and places this label in the right
            // column, at x = 700 - 260 = 440 for the minimum width.
            Label severityLabel = new Label(Name + "_SeverityLabel", LABEL_SIZE, position) { TextSchemeName = "mediumWhiteFont", TextElement = { Alignment = TextAlignment.MiddleCenter }, Position = new Miyagi.Core.Position(Width - 260, 50 + descriptionHeight) };

            // The list below takes the size and position of this 128x140 background, so the
            // severity rows are drawn over it.
            Miyagi.Controls.BaseTexturedControl lp = new BaseTexturedControl(Name + "_SeverityBG", "Help", new Miyagi.Core.Size(128, 140)) { Position = new Miyagi.Core.Position(severityLabel.Position.X + 80, severityLabel.Position.Y) };
            Miyagi.Controls.BaseTexturedControl tbBack = lp;
            // ElementHeight equals the label height, so each severity row is exactly one label
            // tall.
            severityList = new ListPanel(Name + "_severityList", 1) { Size = tbBack.Size, Position = tbBack.Position, ElementHeight = LABEL_SIZE.Height };
            // The label text is both what is shown and the value stored in severity, and the array
            // order is the row order.
            severityLabels = new []
                                 {
                                     blocker = new Label(severityList.Name + "_blocker", LABEL_SIZE) { TextSchemeName = "mediumWhiteFont", Text = "blocker" },
                                     critical = new Label(severityList.Name + "_critical", LABEL_SIZE) { TextSchemeName = "mediumWhiteFont", Text = "critical" },
                                     major = new Label(severityList.Name + "_major", LABEL_SIZE) { TextSchemeName = "mediumWhiteFont", Text = "major" },
                                     normal = new Label(severityList.Name + "_normal", LABEL_SIZE) { TextSchemeName = "mediumWhiteFont", Text = "normal" },
                                     minor = new Label(severityList.Name + "_minor", LABEL_SIZE) { TextSchemeName = "mediumWhiteFont", Text = "minor" },
                                     trivial = new Label(severityList.Name + "_trivial", LABEL_SIZE) { TextSchemeName = "mediumWhiteFont", Text = "trivial" },
                                     enhancement = new Label(severityList.Name + "_enhancement", LABEL_SIZE) { TextSchemeName = "mediumWhiteFont", Text = "enhancement" }
                                 };

            // Each label gets its own panel so the highlight covers the whole row; severityPanel
            // is declared inside the loop, so each click handler captures its own row.
            for (int i = 0; i < severityLabels.Length; i++)
            {
                Panel severityPanel = new Panel(severityList.Name + "_panel" + i, string.Empty, LABEL_SIZE);
                severityPanels.Add(severityPanel);
                severityPanel.Controls.Add(severityLabels[i]);
                severityLabels[i].Left = 5;

                severityLabels[i].MouseClick += (sender, e) => SelectSeverity(severityPanel, severityPanels, ((Label)sender).Text);

                severityList.AddControl(severityPanel);
            }
            // This must run after the loop, because normal.Parent is the panel created for it
            // there.
            SelectSeverity((Panel)normal.Parent, severityPanels, normal.Text);

            // Both buttons are anchored to the bottom right: at 700x330, Send sits at (370, 230)
            // and Cancel at (520, 230).
            Miyagi.Controls.Button btSend = new Miyagi.Controls.Button(Name + "_ButtonSend", "Gamecreation_Button_on", BUTTON_SIZE) { Position = new Miyagi.Core.Position(Width - 330, Height - 100), TextElement = { Alignment = TextAlignment.MiddleRight }, Text = Miyagi.Core.GuiManager.Singleton.Loc["bug_report_send"] };
            btSend.MouseClick += delegate { SendClicked(); };

            Miyagi.Controls.Button btCancel = new Miyagi.Controls.Button(Name + "_ButtonCancel", "Gamecreation_Button_on", BUTTON_SIZE) { Position = new Miyagi.Core.Position(Width - 180, Height - 100), TextElement = { Alignment = TextAlignment.MiddleRight }, Text = Miyagi.Core.GuiManager.Singleton.Loc["bug_report_cancel"] };
            btCancel.MouseClick += delegate { CancelClicked(); };

            Controls.Add(headLabel);
            Controls.Add(reportInfoLabel);
            Controls.Add(shortDescLabel);
            Controls.Add(tbSummary);
            Controls.Add(longDescLabel);
            Controls.Add(tbDescription);
            Controls.Add(severityLabel);
            Controls.Add(lp);
            Controls.Add(severityList);
            Controls.Add(btSend);
            Controls.Add(btCancel);
            ResumeLayout();
        }

        /// <summary>
        /// These read the text boxes live and need InitializePopup to have run, because the fields
        /// are null until then.
        /// </summary>
        public string Summary { get { return tbSummary.Text; } }
        public string Description { get { return tbDescription.Text; } }
        public string Severity { get { return severity; } }

        /// <summary>
        /// Clears the material of every panel before highlighting the chosen one, so only one row
        /// stays highlighted.
        /// </summary>
        private void SelectSeverity(Panel panel, System.Collections.Generic.List<Panel> panels, string text)
        {
            foreach (Panel p in panels)
            {
                p.MaterialSchemeName = string.Empty;
            }

            panel.MaterialSchemeName = "ItemPanel_Highlighted";
            severity = text;
        }

        private System.Collections.Generic.List<Panel> severityPanels = new System.Collections.Generic.List<Panel>();
        /// <summary>
        /// Matches the preselection made at the end of InitializePopup.
        /// </summary>
        private string severity = "normal";
        private static readonly int MIN_WIDTH = 700;
        /// <summary>
        /// Both the creation size and the minimum size, so the layout arithmetic above works from a
        /// fixed 700x330.
        /// </summary>
        private static readonly Miyagi.Core.Size MIN_SIZE = new Miyagi.Core.Size(MIN_WIDTH, 330);
        private static readonly Size LABEL_SIZE = new Size(200, 20);
        private static readonly Miyagi.Core.Size TB_SIZE = new Miyagi.Core.Size(350, 20);
        private static readonly Miyagi.Core.Size BUTTON_SIZE = new Miyagi.Core.Size(128, 32);

        private const int MIN_HEIGHT = 330;

        private Miyagi.Controls.TextBox tbSummary;
        private Miyagi.Controls.TextBox tbDescription;
        private ListPanel severityList;
        private Label[] severityLabels;
        private Label blocker;
        private Label critical;
        private Label major;
        private Label normal;
        private Label minor;
        private Label trivial;
        private Label enhancement;

        public static BugReportPopup CreatePopup(string name)
        {
            BugReportPopup bp = new BugReportPopup(name, "Popup_Menu", MIN_SIZE);
            bp.InitializePopup();
            return bp;
        }

        public event Action SendClicked;
        public event Action CancelClicked;
    }
}
