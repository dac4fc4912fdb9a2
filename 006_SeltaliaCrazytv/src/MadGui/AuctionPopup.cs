/*
 * Runs an auction window that switches between three lists (workers, telecasts and concepts), each
 * a ListPanel inside one container, with only the active list visible. Assigning Employees,
 * Concepts or Programs hands the collection to CollectionUtils.SetCollection together with add and
 * remove callbacks. Those callbacks build or delete one item panel per element, enable dragging
 * from it, and grey it out when the local station's money is below its price. The bottom menubar
 * shows at most one filter, matching the active view, and only while that view's collection has
 * elements. Filter clicks rebuild the visible list through the same add callbacks. CreatePopup
 * must finish InitializePopup before any collection is assigned, because the setters and callbacks
 * index viewListPanels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;

using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util;
using Seltalia.Util.LogSystem;


namespace Seltalia.Crazytv.MadGui
{
    [Seltalia.Crazytv.GameSystem.Network.Network(isNetworked = false)]
    public class AuctionPopup : Popup, IRoomPopup
    {
        private static readonly Int32 MIN_WIDTH = 380;
        /// <summary>
        /// Static readonly fields are initialized in declaration order, so MIN_WIDTH must stay
        /// above this line or it would still read 0 here. MIN_HEIGHT is a const and is available
        /// regardless of where it is declared.
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);

        private const Int32 MIN_HEIGHT = 533;
        private const Int32 BOTTOMPANEL_WIDTH = 365;

        /// <summary>
        /// Used only for the bottom panels that InitViewPanels docks under the concept and telecast
        /// lists.
        /// </summary>
        private static readonly Int32 BOTTOMPANEL_HEIGHT = Constants.EMPLOYEEPANEL_CELL_HEIGHT - 7;
        private static readonly Size BOTTOMPANEL_SIZE = new Size(BOTTOMPANEL_WIDTH, BOTTOMPANEL_HEIGHT);

        private Panel mainPanel;
        /// <summary>
        /// Parent of the list panels created in InitializePopup; filled with the area between the
        /// two menubars.
        /// </summary>
        private Panel view_container;
        /// <summary>
        /// Indexed as 0 = employees, 1 = telecasts, 2 = concepts, the mapping ChangeView and every
        /// add or remove method assume. The panels are created in the enum order of AuctionView, so
        /// that order must match these indexes.
        /// </summary>
        private List<ListPanel> viewListPanels;
        /// <summary>
        /// The one list currently shown. Dispose skips disposing this entry.
        /// </summary>
        private ListPanel activeView;
        private Panel bottomPanelConcept;
        private Panel bottomPanelTelecast;

        private Label menubarLabel;

        private EmployeeFilterPanel employeeFilter;
        private ViewableContentFilterPanel telecastFilter;
        private ViewableContentFilterPanel conceptFilter;

        private GameObjectList<Worker> employeesList;     //List holds all Employees in auction
        private GameObjectList<Concept> concepts;
        private GameObjectList<Telecast> programs;
        /// <summary>
        /// Raised by AddWorker, lowered by RemoveWorker, and reset to 0 by SortList before it
        /// re-adds the sorted workers.
        /// </summary>
        private Int32 employeeCount;

        /// <summary>
        /// Written only at the end of ChangeView, after the panels and menubar title have been
        /// switched.
        /// </summary>
        private AuctionView view;

        /// <summary>
        /// Only way to build the popup, since the constructor is private. The panels and lists
        /// exist once this returns, so collections can be assigned safely afterwards.
        /// </summary>
        public static AuctionPopup CreatePopup(String name)
        {
            var popup = new AuctionPopup(name, MAIN_MATERIAL, MIN_SIZE);
            popup.InitializePopup();

            return popup;
        }

        private AuctionPopup(String name, String material, Size size)
            : base(name, material, size)
        {
            MinSize = MIN_SIZE;
        }

        public PopupType PopupType
        {
            get
            {
                return PopupType.Auction;
            }
        }


        public GameObjectList<Worker> Employees
        {
            get
            {
                return employeesList;
            }
            set
            {
                // AddWorker and RemoveWorker are passed as the per-element callbacks that keep the
                // employee list's panels in step with the collection.
                CollectionUtils.SetCollection(ref employeesList, value, AddWorker, RemoveWorker);
                // Keeps the employee list hidden unless it is the view on screen.
                if (activeView != viewListPanels[0])
                {
                    viewListPanels[0].Visible = false;
                }
            }
        }

        public GameObjectList<Concept> Concepts
        {
            get
            {
                return concepts;
            }
            set
            {
                CollectionUtils.SetCollection(ref concepts, value, AddConcept, RemoveConcept);
                // Drops on the concept list are re-registered against the newly stored
                // collection's CollectionId. Only Concept items are accepted, and each drop is
                // confirmed through CreateConfirmationDialog.
                DragDropData.ClearDrop(viewListPanels[2]);
                DragDropData.EnableDropAtConfirmation(viewListPanels[2], concepts.CollectionId, null, CreateConfirmationDialog, new[] {typeof (Concept)});
                if (activeView != viewListPanels[2])
                {
                    viewListPanels[2].Visible = false;
                }
            }
        }

        public GameObjectList<Telecast> Programs
        {
            get
            {
                return programs;
            }
            set
            {
                CollectionUtils.SetCollection(ref programs, value, AddProgram, RemoveProgram);
                DragDropData.ClearDrop(viewListPanels[1]);
                // Same registration for the telecast list, accepting Series, Movie and Show.
                // Unlike the concept list, this passes the new collection as the fourth argument.
                DragDropData.EnableDropAtConfirmation(viewListPanels[1], programs.CollectionId, value, CreateConfirmationDialog, new[] { typeof(Series), typeof(Movie), typeof(Show) });
                if (activeView != viewListPanels[1])
                {
                    viewListPanels[1].Visible = false;
                }
            }
        }

        private Int32 EmployeeCount
        {
            get
            {
                return employeeCount;
            }
            set
            {
                // Writes only on a real change. Nothing else reacts to the count.
                if (employeeCount != value)
                {
                    employeeCount = value;
                }
            }
        }

        public AuctionView View
        {
            get
            {
                return view;
            }
            // Reached from the menubar arrows. ChangeView runs only when the requested view
            // differs, so re-selecting the current view does nothing.
            internal set
            {
                if (value != view)
                {
                    ChangeView(value);
                }
            }
        }

        /// <summary>
        /// The order matters here. InitializeMainPanel creates view_container and menubarLabel,
        /// which InitAuctionListPanels needs as a parent and ChangeView writes to. Both event
        /// subscriptions are removed again in Dispose.
        /// </summary>
        protected override void InitializePopup()
        {
            SuspendLayout();


            InitializeMainPanel();
            Controls.Add(mainPanel);

            ResumeLayout();

            // Subscribed before viewListPanels exists, which is why OnMoneyChanged checks it for
            // null.
            ClientMain.App.gameState.GetLocalPlayer().Station.OnMoneyChanged += OnMoneyChanged;
            // One hidden list per AuctionView value, without an empty-placeholder panel.
            // ChangeView then shows the employee list first.
            viewListPanels = this.InitAuctionListPanels<AuctionView>(Name, view_container, false);
            ChangeView(AuctionView.Employees);
            ClientMain.App.Scene.DeviceRestored += ResetEmployeesView;
        }

        /// <summary>
        /// Builds the top menubar (title, arrows, close button), the bottom menubar holding the
        /// three filters, and the list container between them.
        /// </summary>
        private void InitializeMainPanel()
        {
            mainPanel = new Panel(Name + "_mainPanel")
            {
                Dock = DockStyle.Fill
            };

            var topMenuBar = LayoutUtils.CreateMenubar(mainPanel.Name + "_menubarUp", DockStyle.Top, false);

            var x = LayoutUtils.CreateCloseButton(this);

            Button left;
            Button right;
            // The arrows go through the View property, so stepping to a view that is already shown
            // is ignored.
            Action onLeft = () =>
            {
                View = ViewUtils.PreviousView(View);
            };
            Action onRight = () =>
            {
                View = ViewUtils.NextView(View);
            };
            LayoutUtils.CreateArrows(topMenuBar.Name, onLeft, onRight, out left, out right);

            menubarLabel = new Label(topMenuBar.Name + "_Label")
            {
                Dock = DockStyle.Fill,
                TextSchemeName = "bigBlueFont",
                TextElement =
                {
                    Alignment = TextAlignment.Center
                },
                Text = GuiMgr.Loc["gui_production_workers"]
            };

            topMenuBar.Controls.Add(menubarLabel);
            topMenuBar.Controls.Add(left);
            topMenuBar.Controls.Add(right);
            topMenuBar.Controls.Add(x);
        
            var bottomMenuBar = LayoutUtils.CreateMenubar(mainPanel.Name + "_menubarDown", DockStyle.Bottom, false);

            employeeFilter = new EmployeeFilterPanel(bottomMenuBar.Name + "_EmployeeFilter", String.Empty);
           
            Position = new Position(5, 0);

            bottomMenuBar.Controls.Add(employeeFilter);

            // Employee filter buttons sort the list through SortList. The telecast and concept
            // filters below both call FilterList, which decides from View which list to rebuild.
            CollectionUtils.SetEmployeeFilter(employeeFilter, SortList);

            // The telecast and concept filters share position 60,0. The Activate methods make sure
            // only one of them is visible.
            telecastFilter = new ViewableContentFilterPanel(bottomMenuBar.Name + "_TelecastFilter", String.Empty, true)
                                 {
                                     Position = new Position(60, 0)
                                 };
            bottomMenuBar.Controls.Add(telecastFilter);
            
            CollectionUtils.SetTelecastFilter(telecastFilter, FilterList, true);
            
            conceptFilter = new ViewableContentFilterPanel(bottomMenuBar.Name + "_ConceptFilter", String.Empty, true)
            {
                Position = new Position(60, 0)
            };

            bottomMenuBar.Controls.Add(conceptFilter);

            CollectionUtils.SetTelecastFilter(conceptFilter, FilterList, true);

            // Fills the space left by the two docked menubars, with 7 units of padding around the
            // lists.
            view_container = LayoutUtils.CreateStandardContainer(mainPanel.Name, false);
            view_container.Padding = new Padding(7, 7, 7, 7);

            view_container.Dock = DockStyle.Fill;

            view_container.Border.Size = Miyagi.Core.BorderSize.Zero;
            view_container.Margin = Padding.Zero;

            mainPanel.Controls.Add(view_container);

            mainPanel.Controls.Add(topMenuBar);
            mainPanel.Controls.Add(bottomMenuBar);
        }

        /// <summary>
        /// Runs on DeviceRestored and rebuilds the photo of every employee panel. Each item is cast
        /// to EmployeePanel. Any exception is logged and swallowed, which also stops the loop for
        /// the remaining panels.
        /// </summary>
        private void ResetEmployeesView()
        {
            try
            {
                var emps = viewListPanels[0];
                EmployeePanel emp;
                foreach (var item in emps.GetItems())
                {
                    emp = (EmployeePanel) item;
                    emp.RebuildPhoto();
                }
            }
            catch(Exception e)
            {
                Logging.Error(e);
            }
        }

        /// <summary>
        /// Cleanup runs only when disposing is true. The money handler is removed only while a game
        /// state still exists. Each list loses its drop registration, and every list except the
        /// active one is disposed. Each collection is then set to null with the same callbacks, and
        /// the device handler is removed before the base class disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ClientMain.App.gameState != null)
                {
                    ClientMain.App.gameState.GetLocalPlayer().Station.OnMoneyChanged -= OnMoneyChanged;
                }
                foreach (var item in viewListPanels)
                {
                    DragDropData.ClearDrop(item);
                    if (activeView != item)
                    {
                           item.Dispose();
                    }
                }
                viewListPanels.Clear();
                CollectionUtils.SetCollection(ref employeesList, null, this.AddWorker, this.RemoveWorker);
                CollectionUtils.SetCollection(ref concepts, null, this.AddConcept, this.RemoveConcept);
                CollectionUtils.SetCollection(ref programs, null, this.AddProgram, this.RemoveProgram);
                ClientMain.App.Scene.DeviceRestored -= ResetEmployeesView;
                base.Dispose(disposing);
            }
        }

        private void AddWorker(Worker worker)
        {
            // The name is the popup name plus the worker's Id, and RemoveWorker rebuilds the same
            // string to find the panel. For example, popup "Auction" with Id 12 gives "Auction12",
            // so Ids must be unique within one collection.
            var employee = new EmployeePanel(Name + worker.Id, "ItemPanel", false)
                               {
                                   Worker = worker
                               };

            // Wired before CheckActiveStatus sets Active for the first time, so the initial
            // affordability result can also reach ModifyActive and its "not_enough_money" look.
            employee.Icon.ActiveChanged += delegate
                                            {
                                                LayoutUtils.ModifyActive(employee.Icon.Active, employee, "not_enough_money");
                                            };

            CheckActiveStatus(employee);

            // A first added worker can make the collection non-empty, so filter visibility is
            // rechecked while the employee view is showing.
            if (View == AuctionView.Employees)
            {
                ToggleEmployeeFilter();
            }

            // Dragging moves the worker and tags the drag source with this collection's
            // CollectionId.
            DragDropData.EnableDrag(employee.Icon, worker, employeesList.CollectionId, DragDropEffects.Move);

            viewListPanels[0].AddControl(employee);
            EmployeeCount++;

        }

        private void RemoveWorker(Worker worker)
        {
            // Finds the panel by the same Name + Id string that AddWorker used.
            CollectionUtils.RemoveFromPanel(Name + worker.Id, viewListPanels[0]);
            EmployeeCount--;
        }

        private void AddConcept(Concept concept)
        {
            // Same pattern as AddWorker, but keyed by ObjectId and placed in list 2. No counter is
            // kept for concepts.
            var panel = new ConceptPanel(Name + concept.ObjectId, false)
                            {
                                Concept = concept
                            };

            panel.Icon.ActiveChanged += delegate
                                         {
                                             LayoutUtils.ModifyActive(panel.Icon.Active, panel, "not_enough_money");
                                         };

            CheckActiveStatus(panel);

            if (View == AuctionView.Concepts)
            {
                ToggleConceptFilter();
            }

            viewListPanels[2].AddControl(panel);
            DragDropData.EnableDrag(panel.Icon, concept, concepts.CollectionId, DragDropEffects.Move);
        }

        private void RemoveConcept(Concept concept)
        {
            // Removes the panel named Name + ObjectId, as built in AddConcept.
            CollectionUtils.RemoveFromPanel(Name + concept.ObjectId, viewListPanels[2]);
        }

        private void AddProgram(Telecast program)
        {
            // Telecast counterpart of AddConcept, placed in list 1 and keyed by ObjectId.
            var panel = new ProgramPanel(Name + program.ObjectId, false)
            {
                Program = program
            };

            panel.Icon.ActiveChanged += delegate
            {
                LayoutUtils.ModifyActive(panel.Icon.Active, panel, "not_enough_money");
            };

            CheckActiveStatus(panel);

            if (View == AuctionView.Telecasts)
            {
                ToggleProgramFilter();
            }

            viewListPanels[1].AddControl(panel);
            DragDropData.EnableDrag(panel.Icon, program, programs.CollectionId, DragDropEffects.Move);
        }

        private void RemoveProgram(Telecast program)
        {
            CollectionUtils.RemoveFromPanel(Name + program.ObjectId, viewListPanels[1]);
        }

        private void SortList(List<Button> buttonList, Button pressedButton)
        {
            // Filter clicks can arrive before a collection is assigned or before a view is active.
            // In that case nothing changes, not even the button highlight.
            if (Employees == null || activeView == null)
            {
                return;
            }

            CollectionUtils.HighlightFilterButton(buttonList, pressedButton);

            Int32 state = CollectionUtils.GetEmpFilterFromButton(pressedButton);

            // Sorts workers from highest to lowest value of the attribute mapped from the pressed
            // button. The query is lazy and only runs when DisplayFilteredElements enumerates it.
            var result = Employees.OrderByDescending(worker => worker[(EmployeeAttribute) state]);
            // DisplayFilteredElements re-adds every worker through AddWorker, which increments the
            // count. Resetting first means 5 sorted workers leave the count at 5, not 10.
            EmployeeCount = 0;
            CollectionUtils.DisplayFilteredElements(viewListPanels[0], result, AddWorker);
        }

        /// <summary>
        /// Shared by the telecast and concept filters. In the employee view, only the button
        /// highlight changes.
        /// </summary>
        private void FilterList(List<Button> buttonList, Button pressedButton)
        {
            if (activeView == null)
            {
                return;
            }

            CollectionUtils.HighlightFilterButton(buttonList, pressedButton);

            Boolean all;
            // When all is true every element passes. Otherwise an element passes only if its
            // top-level category equals type; concepts are compared through their Telecast.
            TelecastType type = CollectionUtils.GetTelecastFilterFromButton(pressedButton, out all);

            switch (View)
            {
                case AuctionView.Concepts:
                    var resultC = Concepts.Where(element => all || element.Telecast.TopLevelCategory == type);
                    CollectionUtils.DisplayFilteredElements(viewListPanels[2], resultC, AddConcept);
                    break;
                case AuctionView.Telecasts:
                    var resultT = Programs.Where(element => all || element.TopLevelCategory == type);
                    CollectionUtils.DisplayFilteredElements(viewListPanels[1], resultT, AddProgram);
                    break;
            }
        }

        /// <summary>
        /// Creates one list per value of T, in enum order, names each baseName_Value, adds it to
        /// parent and hides it. The employee list uses the row height from Constants and the others
        /// use 75.
        /// </summary>
        private List<ListPanel> InitAuctionListPanels<T>(String baseName, BaseControl parent, Boolean hasEmptyPanel)
        {
            var result = new List<ListPanel>();
            var listHeight = 0;
            ListPanel panel;
            foreach (T obj in Enum<T>.GetValues())
            {
                // T is boxed here, so Equals only matches when T is AuctionView itself.
                if (obj.Equals(AuctionView.Employees))
                {
                    listHeight = Constants.EMPLOYEEAUCTION_PANEL_CELL_HEIGHT;
                }
                else
                {
                    listHeight = 75;
                }
                panel = ViewUtils.CreateView(String.Format("{0}_{1}", baseName, obj.ToString()), hasEmptyPanel, listHeight);
                result.Add(panel);

                parent.Controls.Add(panel);
                panel.Visible = false;
            }

            return result;
        }

        /// <summary>
        /// Wraps each existing list from viewListPanels in a filling container, so it needs those
        /// lists already created. Concepts and telecasts also get a bottom panel docked under the
        /// list, with a 7-unit top margin.
        /// </summary>
        private List<Panel> InitViewPanels<T>(String baseName, Boolean hasEmptyPanel)
        {
            var result = new List<Panel>();

            foreach (T obj in Enum<T>.GetValues())
            {

                if (obj.Equals(AuctionView.Employees))
                {
                    var newPanel = LayoutUtils.CreateStandardContainer("someCrappyEmpContainer", true);
                    newPanel.Dock = DockStyle.Fill;

                    newPanel.Controls.Add(viewListPanels[0]);
                    result.Add(newPanel);

                    view_container.Controls.Add(newPanel);
                }
                else if (obj.Equals(AuctionView.Concepts))
                {
                    var newPanel = LayoutUtils.CreateStandardContainer("someCrappyConceptContainer", true);
                    newPanel.Dock = DockStyle.Fill;
                    bottomPanelConcept = new Panel(Name + "_bottomPanel_Concept_", "ItemPanel_Highlighted", BOTTOMPANEL_SIZE)
                                      {
                                          Dock = DockStyle.Bottom,
                                          Margin = new Padding(0, 7, 0, 0)
                                      };
                    newPanel.Controls.Add(viewListPanels[2]);
                    newPanel.Controls.Add(bottomPanelConcept);
                    view_container.Controls.Add(newPanel);
                    result.Add(newPanel);
                }
                else if (obj.Equals(AuctionView.Telecasts))
                {
                    var newPanel = LayoutUtils.CreateStandardContainer("someCrappyTelecastContainer", true);
                    newPanel.Dock = DockStyle.Fill;
                    bottomPanelTelecast = new Panel(Name + "_bottomPanel_Telecast_", "ItemPanel_Highlighted", BOTTOMPANEL_SIZE)
                                       {
                                           Dock = DockStyle.Bottom,
                                           Margin = new Padding(0, 7, 0, 0)
                                       };
                    newPanel.Controls.Add(viewListPanels[1]);  

                    newPanel.Controls.Add(bottomPanelTelecast);
                    result.Add(newPanel);

                    view_container.Controls.Add(newPanel);
                }

            }
            return result;
        }

        /// <summary>
        /// Hides the previous list, then picks the new list, menubar title and filter before
        /// showing it. Layout is suspended so the switch appears at once. If newView matches no
        /// case, activeView stays the old list and is shown again, while view still records
        /// newView.
        /// </summary>
        private void ChangeView(AuctionView newView)
        {
            SuspendLayout();

            if (activeView != null)
            {
                activeView.Visible = false;
            }


            switch (newView)
            {
                case AuctionView.Employees:
                    activeView = viewListPanels[0];
                    menubarLabel.Text = GuiMgr.Loc["gui_production_workers"];
                    ToggleEmployeeFilter();
                    break;
                case AuctionView.Telecasts:
                    activeView = viewListPanels[1];
                    menubarLabel.Text = GuiMgr.Loc["gui_production_telecasts"];
                    ToggleProgramFilter();
                    break;
                case AuctionView.Concepts:
                    activeView = viewListPanels[2];
                    menubarLabel.Text = GuiMgr.Loc["gui_archive_concepts"];
                    ToggleConceptFilter();
                    break;
            }
            if (activeView != null)
            {
                activeView.Visible = true;
            }
            view = newView;
            ResumeLayout();
            // Runs after ResumeLayout so mouse-wheel scrolling targets the list that is now
            // visible.
            ScrollUtils.SetWheelFocus(activeView);
        }

        #region view filter option

        /// <summary>
        /// Visibility and Enabled change together, so a hidden filter cannot react to clicks.
        /// </summary>
        private void SetFilter(BaseControl filter, Boolean status)
        {
            filter.Visible = status;
            filter.Enabled = status;
        }

        private void ActivateEmployeeFilter()
        {
            SetFilter(employeeFilter, true);
            SetFilter(telecastFilter, false);
            SetFilter(conceptFilter, false);
        }

        private void ActivateTelecastFilter()
        {
            SetFilter(employeeFilter, false);
            SetFilter(telecastFilter, true);
            SetFilter(conceptFilter, false);
        }

        private void ActivateConceptFilter()
        {
            SetFilter(employeeFilter, false);
            SetFilter(telecastFilter, false);
            SetFilter(conceptFilter, true);
        }

        private void HideFilter()
        {
            SetFilter(employeeFilter, false);
            SetFilter(telecastFilter, false);
            SetFilter(conceptFilter, false);
        }
        #endregion

        #region check auction filter status

        /// <summary>
        /// The concept filter shows only for a non-null, non-empty collection. Otherwise every
        /// filter is hidden. This is called from ChangeView and, while concepts are on screen, from
        /// AddConcept.
        /// </summary>
        private void ToggleConceptFilter()
        {
            if (Concepts != null)
            {
                if (Concepts.Count > 0)
                {
                    ActivateConceptFilter();
                    return;          
                }
                HideFilter();

                return;
            }
            HideFilter();
        }

        /// <summary>
        /// Same rule as ToggleConceptFilter, applied to Programs and the telecast filter.
        /// </summary>
        private void ToggleProgramFilter()
        {
            if (Programs != null)
            {
                if (Programs.Count > 0)
                {
                    ActivateTelecastFilter();
                    return;
                }
                HideFilter();
                return;
            }
            HideFilter();
        }

        /// <summary>
        /// Same rule again, for Employees and the employee filter.
        /// </summary>
        private void ToggleEmployeeFilter()
        {
            if (Employees != null)
            {
                if (Employees.Count > 0)
                {
                    ActivateEmployeeFilter();
                    return;
                }
                HideFilter();
                return;
            }
            HideFilter();
        }

        #endregion

        #region confirmation dialog

        /// <summary>
        /// Passed as the confirmation callback for drops on the concept and telecast lists. A
        /// dialog is built only when the drag came from the local player's avatar inventory,
        /// matched by dragDropName, and carries a Concept or Telecast. Every other case returns
        /// null, including a drop without a source.
        /// </summary>
        public ConfirmationDialog CreateConfirmationDialog(DragDropData data)
        {
            if (data.From == null)
            {
                return null;
            }
            if (data.From.dragDropName == Game.Instance.GetLocalPlayer().Avatar.Inventory.CollectionId.dragDropName)
            {
                if (data.Item is Concept)
                {
                    return new ConceptDialog((data.Item as Concept).ObjectId + "_Dialog", data.Item as Concept, false);
                }
                else if (data.Item is Telecast)
                {
                    return new ProgramDialog((data.Item as Telecast).ObjectId + "_Dialog", data.Item as Telecast, false);
                }
            }
            return null;
        }

        #endregion


        #region money changed - active checks
        /// <summary>
        /// Rechecks affordability for every item in every list, hidden lists included, so switching
        /// views never shows a stale state.
        /// </summary>
        private void OnMoneyChanged()
        {
            if (viewListPanels == null)
            {
                return;
            }
            foreach (var item in viewListPanels)
            {
                foreach (var item2 in item.GetItems())
                { 
                    CheckActiveStatus(item2);
                }
            }
        }

        /// <summary>
        /// An icon is active when the station's money is at least the price. Workers compare
        /// against ModifiedPrice, while concepts and programs use Price. For example, money 1000
        /// against price 1000 is active, and against 1001 it is not. Controls of any other type are
        /// left unchanged.
        /// </summary>
        private void CheckActiveStatus(BaseControl b)
        {
            if (b is EmployeePanel)
            {
                var temp = (EmployeePanel) b;
                temp.Icon.Active = ClientMain.App.gameState.GetLocalPlayer().Station.Money >= temp.Worker.ModifiedPrice;
            }
            if (b is ConceptPanel)
            {
                var temp = (ConceptPanel)b;
                temp.Icon.Active = ClientMain.App.gameState.GetLocalPlayer().Station.Money >= temp.Concept.Price;
            }
            if (b is ProgramPanel)
            {
                var temp = (ProgramPanel)b;
                temp.Icon.Active = ClientMain.App.gameState.GetLocalPlayer().Station.Money >= temp.Program.Price;
            }

            
        }

        #endregion                
    }
}
