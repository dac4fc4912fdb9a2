/*
 * Builds a three-column production popup and keeps it in step with the room's current production
 * on each simulation tick. InitializePopup builds an optional left list column, a middle column
 * with the production area and play switch, and a right column with one employee panel per worker
 * slot. Subclasses supply each column's content through the abstract factories, and
 * CreateEmployeesArea turns roles and slots into positioned panels that accept dragged workers.
 * SimulationUpdate watches the production's object id to fire OnProductionChanged, mirrors the
 * production's pause state onto the play switch, and refreshes every employee panel. Dragging a
 * worker off a panel or closing the popup is forwarded to the room's delegations.
 */
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using System.Collections.Generic;
using System;
using Miyagi.Events;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// Abstract super class for production popups. Declare common values and some commonly used methods.
    /// </summary>
    [Network(isNetworked = false)]
    public abstract class ProductionPopup : Popup
    {
    	/// <summary>
    	/// Panels shown in the employees area; SimulationUpdate and RefreshWorkers refresh each
    	/// one, and DragRemoveEmployee reads them by index, so list order must match slot order.
    	/// </summary>
    	protected List<EmployeeOverviewPanel> employees = new List<EmployeeOverviewPanel>();
    	protected int lastQuality = -1; /* Used for checking if the studio's production quality has changed.) */

        private const int NEWSPOPUP_EXTRA_YOFFSET = 40;

        private Panel leftPanel;
        protected ListPanel archiveList;

		private SwitchButton menubar_orderswitch;
		private Label leftmenubar_label;

        private Panel middlePanel;
        protected ProductionArea productionArea;
		private Label middlemenubar_label;
        protected SwitchButton menubar_playswitch;

        protected Panel rightPanel;
        protected Panel employeesArea;
		private Label rightmenubar_label;

        /// <summary>
        /// Starts at the int default of 0, so the first production seen with any other id fires
        /// OnProductionChanged.
        /// </summary>
        private int lastProductionId;

        private ProductionRoom room;
        public ProductionRoom Room {get { return room; } protected set { room = value; }}
        
        protected ProductionPopup(string name, string material, Size size)
            : base(name, material, size)
        {
        }

        /// <summary>
        /// When this returns false, leftPanel, archiveList, the left labels and the order switch
        /// stay null.
        /// </summary>
        protected abstract bool hasLeftPanel();
        protected abstract int GetLeftPanelWidth();
        
        protected abstract ListPanel InitializeListArea();
        protected abstract ProductionArea InitializeProductionArea();
        protected abstract Panel InitializeEmployeesArea();

        public Label RightMenubarLabel
        {
        	get { return rightmenubar_label; }
        	set { rightmenubar_label = value; }
        }
        public Label MiddleMenubarLabel
        {
        	get { return middlemenubar_label; }
        	set { middlemenubar_label = value; }
        }
        /// <summary>
        /// The left label gets no text during initialization, so a subclass sets it through this
        /// property.
        /// </summary>
        public Label LeftMenubarLabel
        {
        	get { return leftmenubar_label; }
        	set { leftmenubar_label = value; }
        }
        public SwitchButton Menubar_OrderSwitch
        {
        	get { return menubar_orderswitch; }
        	set { menubar_orderswitch = value; }
        }
        public SwitchButton Menubar_PlaySwitch
        {
        	get { return menubar_playswitch; }
        	set { menubar_playswitch = value; }
        }
        
        /// <summary>
        /// Layout stays suspended while all three columns are built and added, then resumes once;
        /// the abstract factories are called from inside this method.
        /// </summary>
        protected override void InitializePopup()
        {
            SuspendLayout();
            
            InitializeLeftPanel();
            InitializeCenterPanel();
            InitializeRightPanel();
            Controls.Add(middlePanel);
            
            // leftPanel is null when the subclass has no left column.
            if (leftPanel != null) Controls.Add(leftPanel);
            if (rightPanel != null) Controls.Add(rightPanel);
            
            base.ResumeLayout();
        }

        private void InitializeLeftPanel()
        {
            if (!hasLeftPanel())
                return;
        	
        	leftPanel = new Panel(Name + "_LeftPanel");
            leftPanel.SuspendLayout();

            Panel leftmenubar = LayoutUtils.CreateMenubar(leftPanel.Name, DockStyle.Top, false);
            leftmenubar_label = new Label(leftmenubar.Name + "_Label")
                  {
                  	Dock = DockStyle.Fill,
                  	TextSchemeName = "bigBlueFont",
                  	TextElement = {
                  		Alignment = TextAlignment.MiddleLeft,
                  		Offset = new Position(24, 0)
                  	}
                  };
            leftmenubar.Controls.Add(leftmenubar_label);

			Panel leftmenubar_order = LayoutUtils.CreateMenubar(leftPanel.Name, DockStyle.Bottom, false);
            menubar_orderswitch = new SwitchButton(
                leftmenubar_order.Name + "_OrderSwitch",
                Constants.MENUBAR_SMALLBUTTON_SIZE,
                Popup.MENUBAR_ORDERSWITCH_MATERIALS)
            {
            	Anchor = AnchorStyles.BottomLeft
            };
            	
            leftmenubar_order.Controls.Add(menubar_orderswitch);

            archiveList = InitializeListArea();

            leftPanel.Controls.Add(archiveList);
            leftPanel.Controls.Add(leftmenubar);
            leftPanel.Controls.Add(leftmenubar_order);
            // Unlike the right column, this width comes from the subclass rather than from the
            // content.
            leftPanel.Width = GetLeftPanelWidth();
            leftPanel.Dock = DockStyle.Left;

            leftPanel.ResumeLayout();
        }

        private void InitializeCenterPanel()
        {
            middlePanel = new Panel(Name + "_MiddlePanel");
            middlePanel.SuspendLayout();
            middlePanel.Dock = DockStyle.Fill;

            Panel middlemenubar = LayoutUtils.CreateMenubar(middlePanel.Name, DockStyle.Top, false);
            middlemenubar_label = new Label(middlemenubar.Name + "_Label")
                  {
                  	Dock = DockStyle.Fill,
                  	TextSchemeName = "bigBlueFont",
                  	TextElement = {
                  		Offset = new Position(24, 0),
                  		Alignment = TextAlignment.MiddleLeft
                  	},
                  	Text = GuiMgr.Loc["gui_production_telecasts"],
                  };
            middlemenubar.Controls.Add(middlemenubar_label);

            productionArea = InitializeProductionArea();
            productionArea.Dock = DockStyle.Fill;

            Panel middlemenubar_order = LayoutUtils.CreateMenubar(middlePanel.Name, DockStyle.Bottom, false);
            // Its clicks go to menubar_playswitch_MouseClick, which turns them into pause or
            // resume on the production.
            menubar_playswitch = new BrokenUselessStartStopButton(middlePanel.Name + "_PlaySwitch")
            {
            	Anchor = AnchorStyles.BottomLeft
            };
            this.menubar_playswitch.MouseClick += menubar_playswitch_MouseClick;

            middlemenubar_order.Controls.Add(menubar_playswitch);

            middlePanel.Controls.Add(productionArea);
            middlePanel.Controls.Add(middlemenubar);
            middlePanel.Controls.Add(middlemenubar_order);
            middlePanel.ResumeLayout();
        }

        private void InitializeRightPanel()
        {
            rightPanel = new Panel(Name + "_rightPanel");
            rightPanel.SuspendLayout();

            Panel rightmenubar = LayoutUtils.CreateMenubar(rightPanel.Name, DockStyle.Top, true);
            rightmenubar_label = new Label(rightmenubar.Name + "_Label")
                  {
                  	Dock = DockStyle.Fill,
                  	TextSchemeName = "bigBlueFont",
                  	TextElement = {
                  		Alignment = TextAlignment.MiddleLeft,
                  		Offset = new Position(24, 0)
                  	},
                  	Text = GuiMgr.Loc["gui_production_workers"],
                  };
            rightmenubar.Controls.Add(rightmenubar_label);
            // The close button sits in the right column's top bar, so it is present whether or not
            // the popup has a left column.
            Button closeButton = LayoutUtils.CreateCloseButton(this);
            rightmenubar.Controls.Add(closeButton);

			Panel rightmenubar_schedule = LayoutUtils.CreateMenubar(rightPanel.Name, DockStyle.Bottom, true);

            employeesArea = InitializeEmployeesArea();
            employeesArea.Dock = DockStyle.Fill;

            rightPanel.Controls.Add(employeesArea);
            rightPanel.Controls.Add(rightmenubar);
            rightPanel.Controls.Add(rightmenubar_schedule);
            // The column takes its width from the area the subclass returns, so that area must
            // already be sized, as CreateEmployeesArea does.
            rightPanel.Width = employeesArea.Width;
            rightPanel.Dock = DockStyle.Right;
            rightPanel.ResumeLayout();
        }

        /// <summary>
        /// Room is read into a local before the popup is deleted, and the room's
        /// production-finished delegation is handled only after the deletion.
        /// </summary>
        public virtual void DisposeComplete(BaseControl control)
        {
            var toHandle = Room;
            ClientMain.ModeGame.DeletePopup(this);
            toHandle.ProductionFinishedDelegation.Handle();
        }

        public override void SimulationUpdate()
        {
            base.SimulationUpdate();
            // With no room or no production the tick does only the base update: no change check,
            // switch sync or panel refresh.
            if (Room == null || Room.Production == null)
                return;

            // The OnProductionChanged hook runs before lastProductionId is updated, and it runs
            // again only when a production with a different object id appears.
            if (room.Production.ObjectId != lastProductionId)
            {
                OnProductionChanged();
                lastProductionId = room.Production.ObjectId;
            }
            
            PausableProcessPopupHelper.Update(Room.Production, this.menubar_playswitch);
            employees.ForEach(employee => employee.Refresh());
        }

		protected virtual void OnProductionChanged()
		{
		}

        protected void SetControlFromPause()
        {
    		// Pushes the production's pause state onto the play switch; Room.Production must not
    		// be null.
    		PausableProcessPopupHelper.SetControlFromPause(Room.Production, this.menubar_playswitch);
        }

        /// <summary>
        /// The index is passed as a parameter so each lambda keeps its own copy; a lambda built in
        /// the caller's for loop would share the loop variable and see its final value.
        /// </summary>
        private static Action<BaseControl> CreateEmployeeRemoveFunc(ProductionPopup self, int index)
        {
            return a =>
       			{
       				self.DragRemoveEmployee(index);
                   	AudioManager.PlayEffect("jobdismiss");
               	};
        }

        // Called from the remove function
        private void DragRemoveEmployee(int index)
        {
            // Looks for the slot whose worker is the one shown on panel index, quits the first
            // match and stops; an empty panel or no matching slot does nothing.
            for (int i = 0; i < Room.Production.WorkerSlots; ++i)
            {
                if (employees[index].Worker.Object != null && room.Production.GetWorkerAt(i) == employees[index].Worker)
                {
                    room.QuitWorkerDelegation.Handle(i);
                    this.Update();
                    return;
                }
            }
        }

        /// <summary>
        /// Throws away the current employees area and builds a new one from the room's current
        /// slots, one panel per role, so slots must hold at least roles.Count entries. Room and its
        /// production must not be null.
        /// </summary>
        protected void ResetEmployeesArea(int panelsPerRow, IList<GenderRole> roles, out List<EmployeeOverviewPanel> employees)
        {
            rightPanel.SuspendLayout();
            rightPanel.Controls.Remove(employeesArea);
            employeesArea.Dispose();
            List<WorkerSlot> slots;
            room.Production.GetEmployees(out slots);
            employeesArea = CreateEmployeesArea(this, Name, roles.Count, panelsPerRow, roles, slots, out employees);
            employeesArea.Dock = DockStyle.Fill;
            // Inserting at index 0 puts the new area back at the position it had when the column
            // was first filled.
            rightPanel.Controls.Insert(0, employeesArea);
            rightPanel.ResumeLayout();
        }

        protected static Panel CreateEmptyEmployeesArea(ProductionPopup self, string baseName, int panelsPerRow, out List<EmployeeOverviewPanel> employees)
        {
            // With zero panels the loop never runs, so the area has only its size set and the out
            // list is empty.
            return CreateEmployeesArea(self, baseName, 0, panelsPerRow, new GenderRole[0], new List<WorkerSlot>(), out employees);
        }

        protected static Panel CreateEmployeesArea(ProductionPopup self, string baseName, int panelNumber, int panelsPerRow, IList<GenderRole> genderRoles, List<WorkerSlot> slots, out List<EmployeeOverviewPanel> employees)
        {
            // Each panel in a row takes 132 pixels: a 12-pixel gap plus 120 pixels of panel,
            // matching the x steps in the loop below.
            int height = panelsPerRow * 132;
            // Row count is panelNumber divided by panelsPerRow, rounded up. Example: 5 panels at 2
            // per row gives 3 rows, a vertical content size of 3 × HEIGHT + 2 × 6, and a
            // horizontal one of 2 × 132 = 264, each plus padding.
            int width = panelNumber % panelsPerRow == 0
                            ? (panelNumber / panelsPerRow)
                            : (panelNumber / panelsPerRow) + 1;
            int size = width * EmployeeOverviewPanel.HEIGHT + (width - 1) * 6;
            
        	Panel area = LayoutUtils.CreateStandardContainer(baseName, true);
        	area.Size = new Miyagi.Core.Size(height + area.Padding.Horizontal, size + area.Padding.Vertical);
            employees = new List<EmployeeOverviewPanel>(panelNumber);

            int x = 0, y = 0;

            for (int i = 0; i < panelNumber; ++i)
            {
                // A new row resets x and, except on the first row, moves y down by one panel
                // height plus a 6-pixel gap; x then advances 12 before and 120 after each panel,
                // so panels start at 12, 144 and so on.
                if (i % panelsPerRow == 0)
                {
                    x = 0;
                    if (i != 0) y += EmployeeOverviewPanel.HEIGHT + 6;
                }
                x += 12;

                EmployeeOverviewPanel employee = new EmployeeOverviewPanel(area.Name + "_EmployeePanel" + i, genderRoles[i].Job)
                     {
                         Position = new Position(x, y),
                         Worker = slots[i]
                     };

                JobType jobType;
                // Only actors are split by gender; a Female or Male role maps to its actor
                // subtype, any other gender keeps the plain Actor type, and non-actor jobs pass
                // through unchanged.
                if (genderRoles[i].Job == JobType.Actor)
                {
                    if (genderRoles[i].Gender == Sex.Female)
                        jobType = JobType.Actor_Female;
                    else if (genderRoles[i].Gender == Sex.Male)
                        jobType = JobType.Actor_Male;
                    else
                        jobType = JobType.Actor;
                }
                else
                {
                    jobType = genderRoles[i].Job;
                }
                employee.JobType = jobType;

                area.Controls.Add(employee);
                employees.Add(employee);

                x += 120;

                // The photo accepts a dropped Worker keyed by the slot's drag id, and it can be
                // dragged out as a move only while the slot holds a worker; the remove callback
                // dismisses that worker.
                DragDropData.EnableDropAt(employee.Photo, employee.Worker.DragDropId, employee.Worker, typeof(Worker));
                DragDropData.EnableDrag (
                    employee.Photo,
                    employee.Worker.Object,
                    null,
                    DragDropEffects.DDE_MOVE,
                    null,
                    null,
                    CreateEmployeeRemoveFunc(self, i),
                    false,
                    () => employee.Worker.Object != null
                );
            }

            return area;
        }

        public void RefreshWorkers()
        {
            // Same refresh as each simulation tick, for callers that need it right away.
            foreach (var e in employees)
            {
                e.Refresh();
            }
        }

        private void menubar_playswitch_MouseClick(object sender, MouseEventArgs e)
        {
            // Only the input manager's grabbing mouse button is acted on; other buttons leave the
            // switch untouched.
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
                return;
            if (Room.Production != null)
            {
                PausableProcessPopupHelper.SetPauseFromControl(Room.Production, this.menubar_playswitch);
            }
            else
            {
	            // With no production running, the click shows a feedback dialog keyed by the popup
	            // name plus this text key, and the switch is forced back to its paused state.
	            string feedback = "feedback_text_10";

                FeedbackDialog.Show(this, string.Format("{0}_{1}", Name, feedback), feedback, null);
                PausableProcessPopupHelper.SetControlFromPause(true, this.menubar_playswitch);
            }
            this.Update();
        }
    }
}
