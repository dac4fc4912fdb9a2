/*
 * Builds an overlay showing one worker: name, job with icon and job tooltip, inactive status, a
 * two-column grid of attribute slots with experience bars, and the wage. CreateOverlay builds the
 * layout through InitializeOverlay, then calls CallGameEventInfo with a Condition_Info for the
 * worker. Controls that change are kept in fields, so BeforeDisplay can refresh the job text and
 * icon, status, attribute slots and experience bars each time it is shown, without rebuilding.
 * During InitializeOverlay, SetOverlayContent runs before jobLabel and jobIcon exist, so their
 * updates happen only on later calls. Dispose removes the tooltip overlays attached to the job
 * icon.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util;

using Miyagi.Collections;
using Miyagi.Core;
using Miyagi.Controls;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class WorkerOverlay : DoubleColumnedOverlay
    {
        #region Variables and Properties

        /// <summary>
        /// Total overlay width; the close button is right-aligned against it.
        /// </summary>
        private const int MIN_WIDTH = 495;

        private const int LASTNAME_XOFFSET = 20;

        private static readonly Position MONEYLABEL_POSITION = new Position(150, 2);

        private const int MONEYLABEL_XOFFSET = 200;

        private const int ATTRIBUTEPANEL_WIDTH = 188;
        private const int ATTRIBUTEPANEL_HEIGHT = 36;
        /// <summary>
        /// One grid cell per attribute. The second column starts at 188 + 5 = 193, and rows are 36
        /// px apart.
        /// </summary>
        private static readonly Size ATTRIBUTEPANEL_SIZE = new Size(ATTRIBUTEPANEL_WIDTH, ATTRIBUTEPANEL_HEIGHT);

        private const int ATTRIBUTEPANEL_XOFFSET = 5;
        private const int ATTRIBUTELABEL_WIDTH = 90;
        private const int ATTRIBUTELABEL_RIGHTOFFSET = 2;

        private Worker worker;

        // UI Controls
        private BaseTexturedControl jobIcon;
        private Button close_button;
        private Label[] attributeLabels;
        private AttributePanel[] attributes;
        private ExperienceBar[] expPoints;
        private Label jobLabel;
        private Label statusLabel;

        #endregion

        #region Creation and Initialization

        public static WorkerOverlay CreateOverlay(string name, Worker worker, string description)
        {
            WorkerOverlay overlay = new WorkerOverlay(name, worker, description, Size.Zero);

            overlay.InitializeOverlay();

            // Runs only after the controls exist, passing the shown worker into the game-event
            // info call.
            overlay.CallGameEventInfo(new Condition_Info(worker));
            return overlay;
        }

        private WorkerOverlay(string name, Worker worker, string description, Size size)
            : base(name, string.Empty, size)
        {
            this.worker = worker;
        }

        protected override void InitializeOverlay()
        {
            SuspendLayout();

            this.close_button = HelpWindow.CreateCloseButton(this);
            // Places the close button at the overlay's top-right corner. It is added to the
            // overlay's own Controls rather than to a docked panel.
            this.close_button.Position = new Position(MIN_WIDTH - this.close_button.Width, 0);

            IconMaterialName = string.Empty;

            // jobLabel and jobIcon are still null here, so their branches are skipped and only
            // IconMaterialName gets the worker's logo.
            SetOverlayContent();

            Panel mainPanel = new Panel(Name + "_mainPanel")
            {
                Dock = DockStyle.Fill
            };

            Panel topPanel = CreateTopPanel(MIN_WIDTH - ItemPanel.BORDERSIZE.Right - PANEL_MARGIN.Vertical);
            Panel centerPanel = CreateCenterPanel();
            // Must follow CreateCenterPanel, because the bottom panel aligns to
            // attributeLabels[3], which is created there.
            Panel bottomPanel = CreateBottomPanel();

            mainPanel.Controls.Add(centerPanel);
            mainPanel.Controls.Add(topPanel);
            mainPanel.Controls.Add(bottomPanel);

            Panel leftPanel = CreateLeftArea(Name, false);
            leftPanel.Dock = DockStyle.Left;

            // Height adds the three stacked panels with their margins; the left area is not
            // counted.
            MinSize = new Size(MIN_WIDTH,
                                topPanel.Height +
                                topPanel.Margin.Vertical +
                                centerPanel.Height +
                                centerPanel.Margin.Vertical +
                                bottomPanel.Height +
                                bottomPanel.Margin.Vertical);

            Size = MinSize;

            Controls.Add(mainPanel);
            Controls.Add(leftPanel);
            Controls.Add(close_button);

            ResumeLayout();
        }
        #endregion

        #region Methods

        protected override Panel CreateTopPanel(int width)
        {
            Panel topPanel = new Panel(Name + "_topPanel", "ItemPanel")
            {
                Dock = DockStyle.Top,
                Border = { Size = ItemPanel.BORDERSIZE },
                Margin = PANEL_MARGIN + new Padding(0, 5, 0, 0)
            };

            Label surnameLabel = new Label(Name + "_surnameLabel")
            {
                TextSchemeName = "bigWhiteFont",
                TextElement = { Alignment = TextAlignment.Left },
                Text = worker.FirstName
            };
            // Sizing the label to its measured text gives the last-name label a correct Right edge
            // to start from.
            surnameLabel.Size = surnameLabel.TextElement.TextScheme.MeasureString(worker.FirstName);

            Label lastnameLabel = new Label(Name + "_lastnameLabel")
            {
                Position = new Position(surnameLabel.Right + LASTNAME_XOFFSET, surnameLabel.Top),
                TextSchemeName = "bigWhiteFont",
                TextElement = { Alignment = TextAlignment.Left },
                Text = worker.LastName
            };
            lastnameLabel.Size = lastnameLabel.TextElement.TextScheme.MeasureString(worker.LastName);

            // The job label starts 40 px after the last name; SetOverlayContent rewrites its text
            // on each display.
            jobLabel = new Label(Name + "_jobLabel")
            {
                Position = new Position(lastnameLabel.Right + 40, lastnameLabel.Top),
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.Left },
                Text = Loc.ConstructedLocaleText("overlay_jobs_{0}_name", worker.GenderRole.Job.ToString())
            };

            // Starts blank; SetOverlayContent swaps in the job material and tooltip, or keeps the
            // blank icon for unemployed workers.
            jobIcon = new BaseTexturedControl(Name + "_jobIcon", "Blank_Icon", Constants.SMALLICON_SIZE)
            {
                Left = jobLabel.Right + LASTNAME_XOFFSET
            };

            statusLabel = CreateStatusLabel(Name, jobIcon.Left);
            // The status line sits directly beneath the name row.
            statusLabel.Top = surnameLabel.Bottom;

            topPanel.Controls.Add(surnameLabel);
            topPanel.Controls.Add(lastnameLabel);
            topPanel.Controls.Add(jobLabel);
            topPanel.Controls.Add(jobIcon);
            topPanel.Controls.Add(statusLabel);

            // The panel ends at the status label's bottom, the lowest control.
            topPanel.Height = statusLabel.Bottom;

            return topPanel;
        }

        protected override Panel CreateCenterPanel()
        {
            Panel centerPanel = new Panel(Name + "_centerPanel", "ItemPanel")
            {
                Dock = DockStyle.Top,
                Border = { Size = ItemPanel.BORDERSIZE },
                Margin = PANEL_MARGIN,
                Padding = new Padding(0, 10, 0, 10)
            };

            // One cell per EmployeeAttribute value, with index i in all three arrays matching this
            // order. RefreshAttributes and RefreshExpBars iterate the same list and rely on that
            // match.
            IList<EmployeeAttribute> employeeAttributes = Util.Enum<EmployeeAttribute>.GetValues();

            attributeLabels = new Label[employeeAttributes.Count];
            attributes = new AttributePanel[employeeAttributes.Count];
            expPoints = new ExperienceBar[employeeAttributes.Count];

            for (int i = 0; i < employeeAttributes.Count; i++)
            {
                // Even indices go in the left column at 0 and odd ones at 193, with row i / 2. For
                // example, i = 3 gives left 193 and top 36.
                int left = i % 2 == 0 ? 0 : (ATTRIBUTEPANEL_WIDTH + ATTRIBUTEPANEL_XOFFSET);
                int top = ATTRIBUTEPANEL_HEIGHT * (i / 2);

                Panel planel = new Panel(centerPanel.Name + "_AttributePanel" + i, string.Empty, ATTRIBUTEPANEL_SIZE, new Position(left, top));

                attributeLabels[i] = new Label(Name + "_attrLabel" + i, new Size(ATTRIBUTELABEL_WIDTH, 24))
                {
                    TextSchemeName = "mediumWhiteFont",
                    TextElement = { Alignment = TextAlignment.Left },
                    Text = Loc.ConstructedLocaleText("overlay_attributes_{0}_name", employeeAttributes[i].ToString())
                };

                // The slot panel starts 2 px after the 90 px label, at 92, and shows the worker's
                // value for this attribute.
                attributes[i] = new AttributePanel(Name + "_attrPanel" + i, employeeAttributes[i])
                {
                    Left = attributeLabels[i].Right + ATTRIBUTELABEL_RIGHTOFFSET,
                    Slots = worker[employeeAttributes[i]]
                };

                expPoints[i] = new ExperienceBar(Name + "_expBar" + i, attributes[i].Width);
                // The experience bar sits directly below the slot panel and has the same width.
                expPoints[i].Position = new Position(attributes[i].Left, attributes[i].Bottom);
                expPoints[i].SetExperience(worker.GetAttributePoints(employeeAttributes[i]), worker.GetLevelUpPoints(employeeAttributes[i]));

                planel.Controls.Add(attributeLabels[i]);
                planel.Controls.Add(attributes[i]);
                planel.Controls.Add(expPoints[i]);

                centerPanel.Controls.Add(planel);
            }

            // The last cell added lies in the bottom row, so its Bottom plus the 20 px of vertical
            // padding gives the panel height.
            centerPanel.Height = centerPanel.Controls[centerPanel.Controls.Count - 1].Bottom + centerPanel.Padding.Vertical;

            return centerPanel;
        }

        protected override Panel CreateBottomPanel()
        {
            Panel bottomPanel = new Panel(Name + "_bottomPanel")
            {
                Dock = DockStyle.Bottom,
                Margin = PANEL_MARGIN
            };

            Label wageLabel = new Label(Name + "_wageLabel", new Size(ATTRIBUTELABEL_WIDTH, LASTNAME_XOFFSET))
            {
                Left = attributeLabels[3].Parent.Left,
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.Left },
                Text = GuiMgr.Loc["wage"]
            };

            BaseTexturedControl moneyIcon = new BaseTexturedControl(Name + "_bills", "Employee_Money", Constants.MONEY_SIZE)
            {
                Left = wageLabel.Right + ATTRIBUTELABEL_RIGHTOFFSET,
            };

            // A 68 px label right after the money icon shows the worker's fee formatted as money.
            Label moneyLabel = new Label(Name + "_moneyLabel", new Size(68, LASTNAME_XOFFSET))
            {
                Left = moneyIcon.Right,
                TextElement = { Alignment = TextAlignment.Center },
                TextSchemeName = "mediumWhiteFont",
                Text = NumberUtils.FormatMoney(worker.Fee)
            };

            bottomPanel.Controls.Add(wageLabel);
            bottomPanel.Controls.Add(moneyIcon);
            bottomPanel.Controls.Add(moneyLabel);

            // The money label is added last, so its bottom sets the panel height.
            bottomPanel.Height = bottomPanel.Controls[bottomPanel.Controls.Count - 1].Bottom;
            return bottomPanel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clears the tooltip overlays that SetOverlayContent attached to jobIcon.
                OverlayToolTip.RemoveOverlays(jobIcon);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Re-reads current and level-up points per attribute, in the same order as the bars were
        /// created.
        /// </summary>
        private void RefreshExpBars()
        {
            IList<EmployeeAttribute> employeeAttributes = Util.Enum<EmployeeAttribute>.GetValues();
            for (int i = 0; i < employeeAttributes.Count; i++)
            {
                expPoints[i].SetExperience(worker.GetAttributePoints(employeeAttributes[i]), worker.GetLevelUpPoints(employeeAttributes[i]));
            }
        }

        /// <summary>
        /// Updates slot values in place, relying on the attribute order used in CreateCenterPanel.
        /// </summary>
        private void RefreshAttributes()
        {
            IList<EmployeeAttribute> employeeAttributes = Util.Enum<EmployeeAttribute>.GetValues();
            for (int i = 0; i < employeeAttributes.Count; i++)
            {
                attributes[i].Slots = worker[employeeAttributes[i]];
            }
        }

        /// <summary>
        /// Runs both during initialization and before each display, so every control it touches is
        /// checked for null first.
        /// </summary>
        private void SetOverlayContent()
        {
            IconMaterialName = worker.LogoMaterial;

            if (jobLabel != null)
            {
                jobLabel.Text = Loc.ConstructedLocaleText("overlay_jobs_{0}_name", worker.GenderRole.Job.ToString());
            }

            if (jobIcon != null)
            {
                OverlayToolTip toolTip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                // Clears any earlier tooltip first, so a job change or unemployment leaves no
                // stale job overlay.
                OverlayToolTip.RemoveOverlays(jobIcon);
                if (worker.GenderRole.Job == JobType.Unemployed)
                {
                    jobIcon.MaterialSchemeName = "Blank_Icon";
                }
                else
                {
                    // The job enum value indexes the material table.
                    jobIcon.MaterialSchemeName = Popup.JOBTYPE_MATERIALS[(int)worker.GenderRole.Job];
                    // The lambda captures the worker and reads its job when invoked, so the
                    // JobOverlay is only built when the tooltip asks for it.
                    Func<Overlay> func = () => JobOverlay.CreateOverlay(jobIcon.Name + "_Overlay", worker.GenderRole.Job);
                    toolTip.SetLazyToolTip(jobIcon, func);
                }
            }

            if (Target != null)
            {
                string inactiveReasonKey = ((EmployeePanel)Target).InactiveReasonKey;
                // Shows the localized inactive reason from the target EmployeePanel, or nothing
                // when the key is null or empty.
                statusLabel.Text = !string.IsNullOrEmpty(inactiveReasonKey) ? GuiMgr.Loc[inactiveReasonKey] : string.Empty;
            }
        }

        internal override void BeforeDisplay()
        {
            // Content, then attribute slots, then experience bars are refreshed from the worker so
            // values changed since the last showing appear.
            base.BeforeDisplay();

            SetOverlayContent();
            RefreshAttributes();
            RefreshExpBars();
        }

        #endregion
    }
}
