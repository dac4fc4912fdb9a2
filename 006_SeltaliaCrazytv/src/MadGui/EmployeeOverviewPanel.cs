/*
 * Shows one worker slot for a fixed job type in a 120x176 card. The card holds a job icon, a
 * photo, two name lines and three attribute panels (quality, speed-up, speed-down) chosen from the
 * job role data, each with a star or speed-gauge icon to its left. The static Init must run before
 * construction because the gauge icons share the overlays it creates, and Cleanup disposes them.
 * Assigning Worker subscribes ChangeWorker to the slot's ObjectChangedOnClient event, which calls
 * Refresh and swaps the photo tooltip; Dispose clears Worker to drop that subscription.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi;

using Seltalia.Util;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class EmployeeOverviewPanel : Panel
    {
        #region Variables and Properties
        public const int WIDTH = 120;
        public static readonly int HEIGHT = 176;

        public static readonly Size SIZE = new Size(WIDTH, HEIGHT);

        /// <summary>
        /// Used both as the x offset of the attribute panels and as the 24-unit vertical step
        /// between the panels and between their icons.
        /// </summary>
        private const int ATTRIBUTEPANEL_XOFFSET = 24;

        const int TEXTPANEL_VERTICALOFFSET = 4;
        const int TEXTPANEL_HEIGHT = 16;

        /// <summary>
        /// Shared by the speed gauge icons of all instances; Init creates them and Cleanup disposes
        /// them.
        /// </summary>
        static Overlay speedGaugeFastOverlay;
        static Overlay speedGaugeSlowOverlay;

        BaseTexturedControl photo;
        BaseTexturedControl job;

        Label surname;

        Label lastname;

        BaseTexturedControl starYellow;

        AttributePanel qualityAttributePanel;

        BaseTexturedControl speedGaugeFast;

        AttributePanel speedAttributePanel;

        BaseTexturedControl speedGaugeSlow;

        AttributePanel negativeAttributePanel;

        /// <summary>
        /// Stored from the constructor; Refresh uses it to look up which three attributes to show.
        /// </summary>
        JobType jobType;

        WorkerSlot worker;
        #endregion

        #region Initialisation and Cleanup

        public static void Init()
        {
            speedGaugeFastOverlay = OverlayUtils.InitializeDescriptionOverlay("EmployeeOverviewPanel_SpeedGaugeFast_Overlay", Constants.SPEEDGAUGE_FAST_MATERIAL, Constants.STAR_SIZE, "overlay_speedup");
            speedGaugeSlowOverlay = OverlayUtils.InitializeDescriptionOverlay("EmployeeOverviewPanel_SpeedGaugeSlow_Overlay", Constants.SPEEDGAUGE_SLOW_MATERIAL, Constants.STAR_SIZE, "overlay_speeddown");
        }

        public EmployeeOverviewPanel(string name, JobType jobType) : base(name, string.Empty, SIZE)
        {
            SuspendLayout();

            Position position = Position.Zero;
            // The small job icon sits at (0,0) and the photo 32 units to its right.
            job = new BaseTexturedControl(Name + "_Job", Constants.GetSmallVersion("Blank_Icon"), Constants.SMALLICON_SIZE, position);
            position.Offset(32, 0);
            photo = new BaseTexturedControl(Name + "_Photo", "Blank_Icon", Constants.ICON_SIZE, position);

            // The names span the full 120 width, with the first name at y 68 and the last name at
            // y 84.
            position = new Position(0, 68);
            Size labelsize = new Size(WIDTH - position.X, TEXTPANEL_HEIGHT);

            surname = new Label(name + "_Surname", labelsize, position)
            {
                TextSchemeName = "smallWhiteFont",
                TextElement = { Alignment = TextAlignment.Top }
            };

            position.Offset(0, TEXTPANEL_HEIGHT);
            lastname = new Label(name + "_Lastname", labelsize, position)
            {
                TextSchemeName = "smallWhiteFont",
                TextElement = { Alignment = TextAlignment.Top }
            };

            // From the last name at y 84, the quality panel goes to (24,104): 84 plus 16 for the
            // label plus a 4-unit gap. The speed-up and speed-down panels follow at y 128 and y
            // 152.
            position = new Position(ATTRIBUTEPANEL_XOFFSET, position.Y + TEXTPANEL_HEIGHT + TEXTPANEL_VERTICALOFFSET);
            qualityAttributePanel = new AttributePanel(Name + "_Creativity", GameData.Instance.ProductionAttributes.GetJobRoleData(jobType).QualityAttribute)
            {
                Position = position
            };

            position.Offset(0, ATTRIBUTEPANEL_XOFFSET);
            speedAttributePanel = new AttributePanel(Name + "_Humor", GameData.Instance.ProductionAttributes.GetJobRoleData(jobType).SpeedUpAttribute)
            {
                Position = position
            };

            position.Offset(0, ATTRIBUTEPANEL_XOFFSET);
            negativeAttributePanel = new AttributePanel(Name + "_NegativeAttribute", GameData.Instance.ProductionAttributes.GetJobRoleData(jobType).SpeedDownAttribute)
            {
                Position = position
            };

            // stars
            position = new Position(0, qualityAttributePanel.Top);
            // The yellow star, fast gauge and slow gauge line up at x 0 beside the three panels,
            // 24 units apart.
            starYellow = new BaseTexturedControl(name + "_StarYellow", Constants.SINGLESTAR_MATERIALS[(int)StarColor.Yellow], Constants.STAR_SIZE, position);

            position.Offset(0, ATTRIBUTEPANEL_XOFFSET);
            speedGaugeFast = new BaseTexturedControl(name + "_SpeedGaugeFast", Constants.SPEEDGAUGE_FAST_MATERIAL, Constants.STAR_SIZE, position);

            position.Offset(0, ATTRIBUTEPANEL_XOFFSET);
            speedGaugeSlow = new BaseTexturedControl(name + "_SpeedGaugeSlow", Constants.SPEEDGAUGE_SLOW_MATERIAL, Constants.STAR_SIZE, position);

            Controls.Add(job);
            Controls.Add(photo);
            Controls.Add(surname);
            Controls.Add(lastname);
            Controls.Add(starYellow);
            Controls.Add(speedGaugeFast);
            Controls.Add(speedGaugeSlow);
            Controls.Add(qualityAttributePanel);
            Controls.Add(speedAttributePanel);
            Controls.Add(negativeAttributePanel);

            this.jobType = jobType;

            OverlayToolTip tooltip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            // The star shares the yellow overlay held by StarsPanel, and the gauges use the
            // overlays from Init.
            tooltip.SetSharedToolTip(starYellow, StarsPanel.Overlays[StarColor.Yellow]);
            tooltip.SetSharedToolTip(speedGaugeFast, speedGaugeFastOverlay);
            tooltip.SetSharedToolTip(speedGaugeSlow, speedGaugeSlowOverlay);

            ResumeLayout();
        }

        #region Properties

        /// <summary>
        /// Write-only: it changes just the job icon material and its lazily built tooltip, while
        /// the attribute panels and the stored jobType keep the constructor's values.
        /// </summary>
        public JobType JobType
        {
            set
            {
                job.MaterialSchemeName = Popup.JOBTYPE_MATERIALS[(int)value];

                OverlayToolTip tooltip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                tooltip.SetLazyToolTip(
                    job,
                    () => JobOverlay.CreateOverlay(job.Name + "_Overlay", value));
            }
        }

        public BaseTexturedControl Photo
        {
            get { return photo; }
        }

        /// <summary>
        /// Moves the ChangeWorker subscription from the old slot to the new one; assigning null
        /// only unsubscribes. The display is not refreshed by this setter.
        /// </summary>
        public WorkerSlot Worker
        {
            get { return worker; }
            set
            {
                if (worker != null)
                    worker.ObjectChangedOnClient -= ChangeWorker;
                worker = value;
                if (worker != null)
                    worker.ObjectChangedOnClient += ChangeWorker;
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Going through the Worker setter unsubscribes ChangeWorker from the slot before
                // the base dispose.
                Worker = null;
                DragDropData.ClearDrop(photo);
                DragDropData.ClearDrag(photo);
                OverlayToolTip.RemoveOverlays(job, photo, starYellow, speedGaugeFast, speedGaugeSlow);
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Eventhandling
        /// <summary>
        /// Runs when the slot's object changes on the client. It refreshes the labels and panels,
        /// then removes the photo tooltip when the slot is empty or sets a lazy one that reads
        /// worker.Object when shown.
        /// </summary>
        private void ChangeWorker()
        {
            if (worker == null)
            {
                Seltalia.Util.LogSystem.Logging.Error("Worker in EmployeeOverwiePanel is null - that's not supposed to happen");
                return;
            }

            var tooltip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            Refresh();

            if (worker.Object == null)
            {
                tooltip.RemoveToolTip(photo);
                return;
            }
            tooltip.SetLazyToolTip(
                    photo,
                    () => WorkerOverlay.CreateOverlay(photo.Name + "_Overlay", worker.Object, string.Empty));
        }

        /// <summary>
        /// Requires Worker to be set, because it reads worker.Object directly. An empty slot blanks
        /// the photo, names and three panels; otherwise each panel's slot count is the worker's
        /// value for the attribute that the job role data assigns to it.
        /// </summary>
        public void Refresh()
        {
            // be aware that this function is called from a event
            // to ensure that the worker object shouldn´t be 'null' on event triggering

            if (worker.Object == null)
            {
                photo.MaterialSchemeName = "Blank_Icon";
                surname.Text = "";
                lastname.Text = "";
                qualityAttributePanel.Slots = 0;
                speedAttributePanel.Slots = 0;
                negativeAttributePanel.Slots = 0;
                return;
            }

            photo.MaterialSchemeName = worker.Object.LogoMaterial;
            surname.Text = worker.Object.FirstName;
            lastname.Text = worker.Object.LastName;
            qualityAttributePanel.Slots = worker.Object[GameData.Instance.ProductionAttributes.GetJobRoleData(jobType).QualityAttribute];
            speedAttributePanel.Slots = worker.Object[GameData.Instance.ProductionAttributes.GetJobRoleData(jobType).SpeedUpAttribute];
            negativeAttributePanel.Slots = worker.Object[GameData.Instance.ProductionAttributes.GetJobRoleData(jobType).SpeedDownAttribute];
        }
        #endregion

        /// <summary>
        /// Disposes both shared gauge overlays and nulls them, so Init must run again before new
        /// instances are built.
        /// </summary>
        public static void Cleanup()
        {
            if (speedGaugeFastOverlay != null)
                speedGaugeFastOverlay.Dispose();
            speedGaugeFastOverlay = null;
            if (speedGaugeSlowOverlay != null)
                speedGaugeSlowOverlay.Dispose();
            speedGaugeSlowOverlay = null;
        }
    }
}
