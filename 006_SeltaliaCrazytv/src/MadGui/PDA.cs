/*
 * Builds and runs the player's main in-game window: a top frame bar with mail, archive, schedule
 * and speed controls; a tab bar; a content area that shows one of five views; and a bottom bar
 * with the day, clock, employee slots, money and a connect icon. CreatePDA constructs the form and
 * then builds every child control, so the properties and handlers below assume those controls
 * exist. Game data reaches the window in two ways. Assigned GameObjectList instances drive add and
 * remove callbacks that keep the employee and event panels in step. A per-frame update pushes time
 * and money in. User actions go out as dispatched messages, game-mode calls and condition events,
 * and Dispose undoes the subscriptions that the constructor and setters make.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameActions.ClientToServer;
using static Seltalia.Crazytv.GameState.TechData;
using Seltalia.Crazytv.Client;
using Miyagi.Events;
using Seltalia.Util;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Parameters;


namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// The PDA window class
    /// </summary>
    [Network(isNetworked = false)]
    public class PDA : Form, IMinimizable, ITime
    {
        #region Constants

        //---------------------------------------------------------------
        //  CONSTANTS (Style in Resources\Materials\PDA\PDA.style)
        //---------------------------------------------------------------

        // Miscellaneous
        private new static readonly BorderSize BORDERSIZE = new BorderSize(127, 127, 255, 0);
        /// <summary>
        /// Left and top inner padding of the form. The frame-bar margins below are measured from
        /// the form edge, so this padding is subtracted from them.
        /// </summary>
        private static readonly Padding PADDING = new Padding(24, 11, 0, 0);
        /// <summary>
        /// Also used as the constructor's size argument, so the window starts at its minimum size.
        /// </summary>
        private static readonly Size MIN_SIZE = new Size(377, 479);
        private const int MIN_WIDTH = 377;      // Keep in sync with minimum size
        private const int MIN_HEIGHT = 479;     // Keep in sync with minimum size
        /// <summary>
        /// Width of an empty panel docked on the right in InitializePDA, which keeps the content
        /// clear of the right border.
        /// </summary>
        private const int FILLER_WIDTH = 25;
        // Materials
        private const string MAIN_MATERIAL = "PDA";
        private static readonly string[] MENUSORT_MATERIALS =
        {
            "Menusort_Creativity", "Menusort_Intellect", "Menusort_Ego",
            "Menusort_Charisma", "Menusort_Humor", "Menusort_Respectability"
        };
        private const string MENUBAR_EMP_MATERIAL = "Menubar_Employees";
        private const string MENUBAR_INV_MATERIAL = "Menubar_Inventory";
        private const string MENUBAR_ROOMS_MATERIAL = "Menubar_Rooms";
        private const string MENUBAR_OPTIONS_MATERIAL = "Menubar_Options";
        private const string MENUBAR_STATS_MATERIAL = "Menubar_Statistics";
        private const string MENUBAR_CONNECT_MATERIAL = "Menubar_Connect";
        private const string MENUBAR_EMPLOYEECAP_MATERIAL = "Menubar_Employeecap";
        private const string MENUBAR_MONEY_MATERIAL = "Menubar_Money";
        /// <summary>
        /// The frame-bar materials are internal, so other GUI code in the assembly can refer to the
        /// same style names.
        /// </summary>
        internal const string FRAMEMENUBAR_MAIL_MATERIAL = "FrameMenubar_Mail";
        /// <summary>
        /// Used as a prefix: InitializeMenubarFrame appends 1, 2 or 3 to it, giving one material
        /// per speed box.
        /// </summary>
        internal const string FRAMENUBAR_SPEED_MATERIAL = "FrameMenubar_Speed";
        internal const string FRAMEMENUBAR_ARCHIVE_MATERIAL = "FrameMenubar_Archive";
        internal const string FRAMEMENUBAR_EXECUTIVE_MATERIAL = "FrameMenubar_Executive";
        // Size
        private static readonly Size SMALLNARROWICON_SIZE = new Size(24, 32);
        private const int SMALLNARROWICON_WIDTH = 24;
        /// <summary>
        /// The time panel is split into a 32 px day label and a 40 px clock, so 32 + 40 = 72
        /// matches this width.
        /// </summary>
        private static readonly Size TIMEPANEL_SIZE = new Size(72, 32);
        private const int TIMEPANEL_WIDTH = 72;
        private static readonly Size TIMEPANEL_DAY_SIZE = new Size(32, 32);
        private const int TIMEPANEL_DAY_WIDTH = 32;
        private static readonly Size TIMEPANEL_TIME_SIZE = new Size(40, Constants.MEDIUMFONT_HEIGHT);
        private const int TIMEPANEL_TIME_WIDTH = 40;
        private static readonly Size EMPLOYEES_COUNT_SIZE = new Size(50, 32);
        private const int EMPLOYEES_COUNT_WIDTH = 50;
        private static readonly Size MONEY_COUNT_SIZE = new Size(80, 32);
        private const int MONEY_COUNT_WIDTH = 80;
        /// <summary>
        /// The bottom info strip is laid out left to right as icon 24, count 50, money icon 32 and
        /// money text 80, which adds up to 186.
        /// </summary>
        private static readonly Size INFO_PANEL_SIZE = new Size(186, 32);
        private const int INFO_PANEL_WIDTH = 186;
        /// <summary>
        /// Height of the top frame bar. It matches the 40 px mail checkbox, and Minimize uses it to
        /// work out how far to move the form.
        /// </summary>
        private const int FRAMEMENUBAR_HEIGHT = 40;
        /// <summary>
        /// With PADDING.Left at 24 this gives 9, so the mail box ends up 33 px from the form's left
        /// edge.
        /// </summary>
        private static readonly int FRAMEMENUBAR_MAIL_LEFTMARGIN = 33 - PADDING.Left;
        private static readonly Size FRAMEMENUBAR_MAIL_SIZE = new Size(56, 40);
        private const int FRAMEMENUBAR_MAIL_WIDTH = 56;
        /// <summary>
        /// With PADDING.Top at 11 this gives 8, so the archive, schedule and speed rows sit 19 px
        /// below the form's top edge.
        /// </summary>
        private static readonly int FRAMEMENUBAR_SPEED_TOPMARGIN = 19 - PADDING.Top;
        private const int FRAMEMENUBAR_SPEED_RIGHTMARGIN = 2;
        private const int FRAMEMENUBAR_SPEED_HEIGHT = 24;
        /// <summary>
        /// Archive and schedule buttons use this width, as do the first two speed boxes. Two of
        /// them fill the 72 px quick panel exactly.
        /// </summary>
        private const int FRAMEMENUBAR_SPEED_WIDTH = 36;
        /// <summary>
        /// Width of the third, fastest speed box. The speed panel is therefore 36 * 2 + 40 = 112 px
        /// wide.
        /// </summary>
        private const int FRAMEMENUBAR_SPEED_BIGWIDTH = 40;
        private const int LISTPANEL_HORIZONTALPADDING = 4;
        /// <summary>
        /// Public so list views elsewhere can use the same horizontal inset of 4 px on each side.
        /// </summary>
        public static readonly Padding LISTPANEL_PADDING = new Padding(LISTPANEL_HORIZONTALPADDING, 0, LISTPANEL_HORIZONTALPADDING, 0);
        /// <summary>
        /// Margin around each room and statistic tile. Its vertical total of 18 is added to the
        /// tile height to get the list cell height, 98 + 18 = 116.
        /// </summary>
        private static readonly Padding ROOM_MARGIN = new Padding(8, 0, 8, 18);
        private const int ROOM_BOTTOMMARGIN = 18;
        private const int ROOM_RIGHTMARGIN = 8;
        private static readonly int ROOM_LABEL_HEIGHT = 14;
        private static readonly Size ROOM_MAINLABEL_SIZE = new Size(84, ROOM_LABEL_HEIGHT);
        private const int ROOMPANEL_WIDTH = 84;
        /// <summary>
        /// Icon row plus label plus cost row: 64 + 14 + 20 = 98 px.
        /// </summary>
        private static readonly int ROOMPANEL_HEIGHT = 64 + ROOM_LABEL_HEIGHT + 20;
        private static readonly Size ROOMPANEL_SIZE = new Size(ROOMPANEL_WIDTH, ROOMPANEL_HEIGHT);
        /// <summary>
        /// Same 98 px as a room tile, which is why StatisticView can reuse the room cell height.
        /// </summary>
        private static readonly int STATISTICPANEL_HEIGHT = ROOM_LABEL_HEIGHT + 64 + 20;
        private static readonly Size STATISTICPANEL_SIZE = new Size(70, STATISTICPANEL_HEIGHT);
        private const int STATISTICPANEL_WIDTH = 70;

        /// <summary>
        /// Number of slots in the top tab bar: employees, inventory, rooms, statistics and
        /// minimize, at indexes 0 to 4.
        /// </summary>
        public const int BUTTON_NUMBER = 5;

        #endregion Constants

        #region Fields

        // Main structures
        private Panel menubar_frame;
        /// <summary>
        /// A MailCheckBox. It is set checked by AddEvent when an event arrives while another tab is
        /// showing, and cleared when pressed.
        /// </summary>
        private CheckBox mail;
        private Button archive;
        private Button executive;
        /// <summary>
        /// The three game-speed boxes, grouped as radio buttons. Index 0 is the default speed and
        /// indexes 1 and 2 are the faster settings.
        /// </summary>
        private CheckBox[] speed;

        private TableLayoutPanel menubar_up;
		/// <summary>
		/// One container per top-bar slot, filled by LayoutUtils.CreateTableMenubar. Dispose reads
		/// the first control of each container to remove its tooltip.
		/// </summary>
		private Panel[] button_container;
        /// <summary>
        /// Holds only the current view. ChangeView removes the old one and adds the new one.
        /// </summary>
        private Panel main_panel;
        private TableLayoutPanel menubar_down;

        // Labels
        private Label dayLabel;
        private TimePanel timePanel;
        private Label employee_count;
        private Label money_count;

        private Panel employees;
        private ListPanel employeesPanel;
        private EmployeeFilterPanel employeeFilter;
        private ListPanel roomsPanel;
        /// <summary>
        /// Maps each buildable room button to its room type id. CheckRoomButtons uses it to enable
        /// buttons, and Dispose uses it to clear tooltips. The demolish button is not in this map.
        /// </summary>
        private Dictionary<Button, String> room_buttons;
        private InventoryPanel inventory;
        private ListPanel statisticPanel;
        /// <summary>
        /// The position of a button in this list equals its StatsPopupEnum value.
        /// statistic_button_MouseClick depends on this to turn a click into a popup type.
        /// </summary>
        private List<Button> statistic_buttons;
        private ListPanel eventsPanel;

        /// <summary>
        /// The view control currently parented to main_panel, or null before the first ChangeView.
        /// </summary>
        private BaseControl activeView;

        private MinimizeButton minimize;

        #region Model-Data

        /// <summary>
        /// Decides whether an employee may be dropped onto the employee list, based on the free
        /// slot count.
        /// </summary>
        private EmployeePreChecker employeePreChecker;
        private GameObjectList<Worker> employeesList;
        private GameObjectList<Worker> freeEmployeesList;
        /// <summary>
        /// Count of non-NPC workers currently shown in the employee list. AddWorker and
        /// RemoveWorker keep it up to date, and SortList resets it before rebuilding.
        /// </summary>
        private int employeeCount;

        private GameObjectList<SmallEventInfo> eventsList;
        /// <summary>
        /// The tab last passed to ChangeView. OnTechTreeChanged uses it to show the same tab again
        /// after rebuilding.
        /// </summary>
        private PDAView view;

        #endregion Model-Data

        #endregion Fields

        public BalanceSheet BalanceSheet { get; private set; }

        #region Constructors

        /// <summary>
        /// The constructor is private, so this factory is the only way to get a PDA. It runs
        /// InitializePDA immediately, because the constructor alone creates none of the child
        /// controls that the properties and handlers use.
        /// </summary>
        public static PDA CreatePDA(String name)
        {
            PDA instance = new PDA(name, MAIN_MATERIAL, MIN_SIZE);
            instance.InitializePDA();
            return instance;
        }

        /// <summary>
        /// Starts at int.MinValue so the first Money assignment from FrameUpdate almost always
        /// differs, which fills money_count and runs CheckRoomButtons once.
        /// </summary>
        int money = int.MinValue;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Name of the PDA</param>
        /// <param name="material">Background</param>
        /// <param name="size">Size of the minimized PDA</param>
        private PDA(String name, String material, Size size)
            : base(name, material, size)
        {
            // Don't let user move it too much from center.
            Movable = false;

            ResizeMode = ResizeModes.XY;
            Padding = PADDING;
            Border.Size = BORDERSIZE;
            MinSize = MIN_SIZE;

            #region listening to events from global model

            // A tech change can unlock rooms or change inventory capacity, so OnTechTreeChanged
            // rebuilds those views.
            ClientMain.App.Player.Station.TechTree.OnTechTreeChanged += OnTechTreeChanged;
            GameState.LocalUpdater.Updater.AddNextFrame(this, FrameUpdate);

            #endregion listening to events from global model

            // Needs the PDA itself because the check reads EmployeeCount, which is private.
            employeePreChecker = new EmployeePreChecker(this);
        }

        #endregion

        #region Preperties

        /// <summary>
        /// The setter passes the old and new lists to CollectionUtils.SetCollection, with AddWorker
        /// and RemoveWorker as the item callbacks. It then re-registers employeesPanel as a drop
        /// target keyed to the new list's CollectionId, so dropped Workers go through
        /// employeePreChecker and CreateConfirmationDialog. The new list's CollectionId is read
        /// here, so the value assigned must not be null.
        /// </summary>
        public GameObjectList<Worker> Employees
        {
            get { return employeesList; }
            set
            {
                CollectionUtils.SetCollection<Worker>(ref employeesList, value, AddWorker, RemoveWorker);
                DragDropData.ClearDrop(employeesPanel);
                DragDropData.EnableDropAtConfirmation(
                    employeesPanel,
                    employeesList.CollectionId,
                    employeePreChecker, CreateConfirmationDialog,
                    new Type[] { typeof(Worker) });
            }
        }

        /// <summary>
        /// FreeEmployees does not add or remove rows. Its callbacks only toggle the Active state of
        /// rows already in employeesPanel, which is what allows dragging.
        /// </summary>
        public GameObjectList<Worker> FreeEmployees
        {
            get { return freeEmployeesList; }
            set
            {
                CollectionUtils.SetCollection<Worker>(ref freeEmployeesList, value, AddFreeWorker, RemoveFreeWorker);
            }
        }

        /// <summary>
        /// The label is only rewritten when the value actually changes. AddWorker and RemoveWorker
        /// step it by one.
        /// </summary>
        private int EmployeeCount
        {
            get
            {
                return employeeCount;
            }
            set
            {
                if (employeeCount != value)
                {
                    employeeCount = value;
                    SetEmployeeCountText();
                }
            }
        }

        /// <summary>
        /// Shows the used count together with the station's allowed count. The allowed count can
        /// change while the used count stays the same, so UpdateGui calls this directly instead of
        /// going through EmployeeCount.
        /// </summary>
        private void SetEmployeeCountText()
        {
            employee_count.Text = GuiMgr.Loc.Format("pda_employee_slots_remaining", employeeCount, ClientMain.App.Player.Station.AllowedEmployeesCount);
        }

        /// <summary>
        /// AddEvent and RemoveEvent run as items enter or leave the assigned list, which keeps
        /// eventsPanel in step.
        /// </summary>
        public GameObjectList<SmallEventInfo> Events
        {
            get { return eventsList; }
            set
            {
                CollectionUtils.SetCollection<SmallEventInfo>(ref eventsList, value, AddEvent, RemoveEvent);
            }
        }

        /// <summary>
        /// Only valid after InitViews has created inventory. Each assignment also subscribes
        /// Elements_GameObjectAdded to the new list, so items added later raise condition events.
        /// </summary>
        public GameObjectList<GameObject> InventoryElements
        {
            get { return inventory.Elements; }
            set
            {
                inventory.Elements = value;
                inventory.Elements.GameObjectAdded += Elements_GameObjectAdded;
            }
        }

        /// <summary>
        /// When the value changes, both the display and the room buttons are refreshed, because
        /// whether a room can be afforded depends on money. FrameUpdate sets this every frame, so
        /// the check keeps unchanged frames cheap.
        /// </summary>
        public int Money
        {
            get { return money; }
            set
            {
                if (money != value)
                {
                    money = value;
                    money_count.Text = NumberUtils.FormatMoney(money);
                    CheckRoomButtons();
                }
            }
        }

        /// <summary>
        /// Switching to a different tab rebuilds the content area and plays a sound. Any
        /// assignment, even of the current tab, sets the minimize button to the Maximized state.
        /// </summary>
        public PDAView View
        {
            get { return view; }
            internal set
            {
                if (value != view)
                {
                    ChangeView(value);
                    AudioManager.PlayEffect("nextmenu");
                }

                minimize.State = ButtonState.Maximized;
            }
        }

        /// <summary>
        /// Write-only. In multiplayer the speed boxes are hidden, and ChangeSpeed also ignores
        /// selections in that case.
        /// </summary>
        public Boolean IsMultiplayer
        {
            set
            {
                foreach (CheckBox cb in speed)
                    cb.Visible = !value;
            }
        }

        #endregion Properties

        #region Initializers

        /// <summary>
        /// The order matters. The bars and main_panel must exist before the views are built.
        /// ChangeView needs the views from InitViews. SetEmployeeCountText needs employee_count
        /// from InitializeMenubarDown. Layout is suspended while the five docked parts are added,
        /// so it runs once at the end.
        /// </summary>
        private void InitializePDA()
        {
            SuspendLayout();

            InitializeMenubarFrame();
            InitializeMenubarUp();
            InitializeMainPanel();
            InitializeMenubarDown();

            // Docked right with a fixed 25 px width, so the other docked parts leave that strip
            // empty.
            Panel filler = new Panel(Name + "_Filler") { Width = FILLER_WIDTH, Dock = DockStyle.Right };

            Controls.Add(main_panel);
            Controls.Add(menubar_up);
            Controls.Add(menubar_down);
            Controls.Add(filler);
            Controls.Add(menubar_frame);

            ResumeLayout();

            InitViews();

            ChangeView(PDAView.Employees);
            SetEmployeeCountText();

            // When the graphics device is restored, employee portraits are rebuilt. Dispose
            // removes this handler.
            ClientMain.App.Scene.DeviceRestored += new Action(ResetEmployeesView);
        }

        /// <summary>
        /// Builds the top strip from left to right: the mail box, then a quick panel with archive
        /// and schedule buttons, and, docked right, the three speed boxes.
        /// </summary>
        private void InitializeMenubarFrame()
        {
            menubar_frame = new Panel(Name + "_FrameMenubar") { Dock = DockStyle.Top, Height = FRAMEMENUBAR_HEIGHT };
            menubar_frame.SuspendLayout();

            #region MailCheckBox

            mail = new MailCheckBox(menubar_frame.Name + "_Mail", FRAMEMENUBAR_MAIL_MATERIAL, FRAMEMENUBAR_MAIL_SIZE, this)
                {
                    Dock = DockStyle.Left,
                    Margin = new Padding(FRAMEMENUBAR_MAIL_LEFTMARGIN, 0, 0, 0)
                };
            // Reacts only to the grabbing mouse button. It opens the events tab and clears the
            // unread mark.
            mail.MousePressed += (o, e) => { if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton) { View = PDAView.Events; mail.Checked = false; } };

            #endregion MailCheckBox

            #region QuickPanel

            // 72 px wide, which fits the 36 px archive button and the 36 px schedule button side
            // by side.
            FlowLayoutPanel quick_panel = new FlowLayoutPanel(menubar_frame.Name + "_QuickPanel", String.Empty, new Size(TIMEPANEL_WIDTH, FRAMEMENUBAR_SPEED_HEIGHT))
                {
                    Dock = DockStyle.Left,
                    Margin = new Padding(0, FRAMEMENUBAR_SPEED_TOPMARGIN, FRAMEMENUBAR_SPEED_RIGHTMARGIN, 0)
                };

            archive = new Button(menubar_frame.Name + "_Archive", FRAMEMENUBAR_ARCHIVE_MATERIAL, new Size(FRAMEMENUBAR_SPEED_WIDTH, FRAMEMENUBAR_SPEED_HEIGHT));
            archive.MouseClick += archiveButton_MouseClick;

            executive = new Button(menubar_frame.Name + "_Executive", FRAMEMENUBAR_EXECUTIVE_MATERIAL, new Size(FRAMEMENUBAR_SPEED_WIDTH, FRAMEMENUBAR_SPEED_HEIGHT));
            executive.MouseClick += scheduleButton_MouseClick;

            quick_panel.Controls.Add(archive);
            quick_panel.Controls.Add(executive);

            #endregion QuickPanel

            #region FrameMenubar_Speed

            // 36 + 36 + 40 = 112 px, sized for the two normal speed boxes and the wider third one.
            FlowLayoutPanel speedpanel = new FlowLayoutPanel(menubar_frame.Name + "_SpeedPanel", String.Empty, new Size(FRAMEMENUBAR_SPEED_WIDTH * 2 + FRAMEMENUBAR_SPEED_BIGWIDTH, FRAMEMENUBAR_SPEED_HEIGHT))
                {
                    Dock = DockStyle.Right,
                    Margin = new Padding(0, FRAMEMENUBAR_SPEED_TOPMARGIN, FRAMEMENUBAR_SPEED_RIGHTMARGIN, 0)
                };

            // The box at index a gets material FRAMENUBAR_SPEED_MATERIAL + (a + 1), for example
            // index 0 uses the name ending in 1.
            speed = new CheckBox[3];

            for (int a = 0; a < speed.Length; ++a)
            {
                speed[a] = new CheckBox(speedpanel.Name + a, FRAMENUBAR_SPEED_MATERIAL + (a + 1), new Size(FRAMEMENUBAR_SPEED_WIDTH, FRAMEMENUBAR_SPEED_HEIGHT));

                speedpanel.Controls.Add(speed[a]);
            }

            // Widening the last box is what makes the 112 px panel width add up.
            speed[speed.Length - 1].Width = FRAMEMENUBAR_SPEED_BIGWIDTH;

            // The helper is not stored. It groups the speed boxes with speed[0] as the first
            // choice and ChangeSpeed as the selection callback.
            new RadioButtonHelper(ChangeSpeed, speed[0], speed);

            #endregion FrameMenubar_Speed

            menubar_frame.Controls.Add(quick_panel);
            menubar_frame.Controls.Add(mail);
            menubar_frame.Controls.Add(speedpanel);

            menubar_frame.ResumeLayout();
        }

        /// <summary>
        /// Fills the five table slots in order: employees, inventory, rooms, statistics, minimize.
        /// Each tab button switches View only for the grabbing mouse button.
        /// </summary>
        private void InitializeMenubarUp()
        {
            menubar_up = LayoutUtils.CreateTableMenubar(Name, DockStyle.Top, true, BUTTON_NUMBER, out this.button_container);
            menubar_up.SuspendLayout();

            Button employees_button = new Button("Employees", MENUBAR_EMP_MATERIAL, Constants.MENUBAR_SMALLBUTTON_SIZE) { Anchor = AnchorStyles.Right | AnchorStyles.Top };

            employees_button.MousePressed += delegate(Object sender, MouseEventArgs args)
                                                 {
                                                     if (args.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                                                     {
                                                         View = PDAView.Employees;
                                                     }
                                                 };

            this.button_container[0].Controls.Add(employees_button);

            Button items = new Button("Inventory", MENUBAR_INV_MATERIAL, Constants.MENUBAR_SMALLBUTTON_SIZE) { Anchor = AnchorStyles.Right | AnchorStyles.Top };

            items.MousePressed += delegate(Object sender, MouseEventArgs args)
                                      {
                                          if (args.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                                          {
                                              View = PDAView.Inventory;
                                          }
                                      };
            this.button_container[1].Controls.Add(items);

            Button rooms_button = new Button("Rooms", MENUBAR_ROOMS_MATERIAL, Constants.MENUBAR_SMALLBUTTON_SIZE) { Anchor = AnchorStyles.Right | AnchorStyles.Top };

            rooms_button.MousePressed += delegate(Object sender, MouseEventArgs args)
                                              {
                                                  if (args.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                                                  {
                                                      View = PDAView.Rooms;
                                                  }
                                              };
            this.button_container[2].Controls.Add(rooms_button);

            Button stats_button = new Button("Statistics", MENUBAR_STATS_MATERIAL, Constants.MENUBAR_SMALLBUTTON_SIZE) { Anchor = AnchorStyles.Right | AnchorStyles.Top };

            stats_button.MousePressed += delegate(Object sender, MouseEventArgs args)
                                             {
                                                 if (args.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
                                                 {
                                                     this.View = PDAView.Statistic;
                                                 }
                                             };
            this.button_container[3].Controls.Add(stats_button);

            // The minimize button goes in the last slot. SwitchMinimizeConnect swaps the content
            // of this last slot with the last cell of the bottom bar.
            minimize = new MinimizeButton("Minimize", "Menubar_Minimize", Constants.MENUBAR_SMALLBUTTON_SIZE, this) { Anchor = AnchorStyles.Right | AnchorStyles.Top };
            this.button_container[4].Controls.Add(minimize);

            menubar_up.ResumeLayout();

            // Tooltips are attached after layout resumes. Dispose removes them through
            // button_container and minimize.
            OverlayUtils.SetSingleLineOverlay(employees_button, "pda_employees");
            OverlayUtils.SetSingleLineOverlay(items, "pda_items");
            OverlayUtils.SetSingleLineOverlay(rooms_button, "pda_build");
            OverlayUtils.SetSingleLineOverlay(stats_button, "pda_statistic");
            OverlayUtils.SetSingleLineOverlay(minimize, "minimize_pda");
        }

        /// <summary>
        /// Created empty. Its only child is whichever view ChangeView attaches.
        /// </summary>
        private void InitializeMainPanel()
        {
            main_panel = new Panel(Name + "_MainPanel", "Popup_Menu") { Dock = DockStyle.Fill };
            main_panel.SuspendLayout();

            main_panel.ResumeLayout();
        }

        /// <summary>
        /// Initializes the menubar_down state, that is all the information shown the user about
        /// the calendar and his earnings
        /// </summary>
        private void InitializeMenubarDown()
        {
            // Column fractions 0.3, 0.6 and 0.1 add up to 1. They hold the calendar, the employee
            // and money strip, and the connect icon.
            List<float> columnSizes = new List<float>() { 0.3f, 0.6f, 0.1f };
            Panel[] containers;
            menubar_down = LayoutUtils.CreateTableMenubar(Name, DockStyle.Bottom, true, columnSizes, out containers);
            menubar_down.SuspendLayout();

            #region TimePanel

            // The day label sits at x 0 with width 32, and the clock is placed at x 32 with width
            // 40, filling this 72 px container.
            Panel timePanelContainer = new Panel(containers[0].Name + "_Container", String.Empty, TIMEPANEL_SIZE) { Anchor = AnchorStyles.Left };
            containers[0].Controls.Add(timePanelContainer);

            dayLabel = new Label(containers[0].Name + "_DayLabel", TIMEPANEL_DAY_SIZE) { TextSchemeName = "mediumBlueFont", TextElement = { Alignment = TextAlignment.Center } };
            timePanel = new TimePanel(containers[0].Name + "_TimeLabel", String.Empty, TIMEPANEL_TIME_SIZE, new Position(TIMEPANEL_DAY_WIDTH, 0))
                {
                    TextSchemeName = "mediumWhiteFont",
                    Anchor = (AnchorStyles) TIMEPANEL_DAY_WIDTH,
                    TimeFormat = TimeFormat.European
                };

            timePanelContainer.Controls.Add(dayLabel);
            timePanelContainer.Controls.Add(timePanel);

            #endregion TimePanel

            #region EmployeesList

            Panel employeeContainer = new Panel(containers[1] + "_Container", String.Empty, INFO_PANEL_SIZE) { Anchor = AnchorStyles.Left };
            containers[1].Controls.Add(employeeContainer);

            // The anchor moves right as each item is placed: logo at 0, count at 24, money icon at
            // 74, money text at 106. The text is 80 wide and ends at 186, the container width.
            Position anchor = Position.Zero;
            BaseTexturedControl employeesLogo = new BaseTexturedControl(containers[1].Name + "_EmployeesIcon", MENUBAR_EMPLOYEECAP_MATERIAL, SMALLNARROWICON_SIZE, anchor);
            anchor.Offset(SMALLNARROWICON_WIDTH, 0);
            employee_count = new Label(containers[1].Name + "_EmployeeCount", EMPLOYEES_COUNT_SIZE, anchor) { TextSchemeName = "mediumWhiteFont", TextElement = { Alignment = TextAlignment.Center } };
            anchor.Offset(EMPLOYEES_COUNT_WIDTH, 0);
            BaseTexturedControl moneyLogo = new BaseTexturedControl(containers[1].Name + "_MoneyIcon", MENUBAR_MONEY_MATERIAL, Constants.SMALLICON_SIZE, anchor);
            anchor.Offset(TIMEPANEL_DAY_WIDTH, 0);
            money_count = new Label(containers[1].Name + "_MoneyCount", MONEY_COUNT_SIZE, anchor) { TextSchemeName = "mediumWhiteFont", TextElement = { Alignment = TextAlignment.Left } };

            employeeContainer.Controls.Add(employeesLogo);
            employeeContainer.Controls.Add(employee_count);
            employeeContainer.Controls.Add(moneyLogo);
            employeeContainer.Controls.Add(money_count);

            #endregion EmployeesList

            // When the PDA is minimized, this icon is moved into the top bar's last slot.
            BaseTexturedControl connect = new BaseTexturedControl(Name + "_ConnectButton", MENUBAR_CONNECT_MATERIAL, Constants.SMALLICON_SIZE) { Anchor = AnchorStyles.Left };
            containers[2].Controls.Add(connect);

            menubar_down.ResumeLayout();
        }

        /// <summary>
        /// Every item in employeesPanel is cast to EmployeePanel, so the list must hold only
        /// employee rows.
        /// </summary>
        private void ResetEmployeesView()
        {
            foreach (EmployeePanel panel in employeesPanel.GetItems())
                panel.RebuildPhoto();
        }

        /// <summary>
        /// All five views are built once and then kept while detached, which is why each one is
        /// removed from GuiManager's OrphanControls list. Only the active view is parented to
        /// main_panel.
        /// </summary>
        private void InitViews()
        {
            employees = EmployeesView();
            roomsPanel = RoomsView();
            inventory = InventoryView();
            statisticPanel = StatisticView();
            eventsPanel = EventsView();

            GuiManager.Singleton.OrphanControls.Remove(employees);
            GuiManager.Singleton.OrphanControls.Remove(roomsPanel);
            GuiManager.Singleton.OrphanControls.Remove(inventory);
            GuiManager.Singleton.OrphanControls.Remove(statisticPanel);
            GuiManager.Singleton.OrphanControls.Remove(eventsPanel);
        }

        /// <summary>
        /// A list of employee rows with a filter bar docked at the bottom. The filter's buttons
        /// call SortList with the button that was pressed.
        /// </summary>
        private Panel EmployeesView()
        {
            Panel panel = new Panel(Name + "_EmployeesPanel") { Dock = DockStyle.Fill };
            employeesPanel = LayoutUtils.CreateListContainer(panel.Name, Constants.EMPLOYEEPANEL_CELL_HEIGHT, true);

            Panel menubar = LayoutUtils.CreateMenubar(panel.Name, DockStyle.Bottom, true);
            employeeFilter = new EmployeeFilterPanel(menubar.Name + "_EmployeeFilter", String.Empty);
            Position = new Position(5, 0);
            CollectionUtils.SetEmployeeFilter(employeeFilter, SortList);
            menubar.Controls.Add(employeeFilter);

            panel.Controls.Add(employeesPanel);
            panel.Controls.Add(menubar);

            return panel;
        }

        /// <summary>
        /// One tile for each buildable room type, followed by a demolish tile. Each buildable
        /// button is recorded in room_buttons and is clickable only while CheckRoomButtons marks it
        /// Active. Room types that are not buildable get no tile, which is why OnTechTreeChanged
        /// rebuilds this view.
        /// </summary>
        private ListPanel RoomsView()
        {
            ListPanel list = LayoutUtils.CreateListContainer(Name + "_RoomsPanel", ROOMPANEL_HEIGHT + ROOM_MARGIN.Vertical, true, 3);
            room_buttons = new Dictionary<Button, String>();
            RoomData roomData = GameData.Instance.RoomData;
            foreach (String rt in roomData.GetRoomTypeIds())
            {
                Button room;

                if (roomData.IsBuildable(rt))
                {
                    Panel room_panel = RoomPanel(Name + "_" + rt + "_Panel", roomData.GetIconMaterial(rt), roomData.GetNameId(rt), true, Room.GetBuildingCosts(rt), out room);
                    // Updates the button's look whenever CheckRoomButtons changes its Active
                    // state.
                    room.ActiveChanged += delegate { LayoutUtils.ModifyActive(room.Active, room); };
                    // This one room type id is captured by the click handler, stored as the
                    // dictionary value and used by the tooltip factory.
                    String buildableRoomIdClosure = rt;
                    room.MouseClick += delegate(Object s, MouseEventArgs o)
                        {
                            // Inactive buttons still receive clicks, so Active is checked here.
                            // Building happens only while the current mode is ModeGame.
                            if (o.MouseButton == GuiMgr.InputManager.GrabbingMouseButton && (s as BaseControl).Active)
                            {
                                if (ClientMain.ModeProxy.CurrentMode is ModeGame)
                                    ((ModeGame)ClientMain.ModeProxy.CurrentMode).BuildRoom(buildableRoomIdClosure);
                            }
                        };

                    list.AddControl(room_panel);
                    room_buttons.Add(room, buildableRoomIdClosure);

                    // The tooltip is given a factory, so the room overlay is only built when the
                    // tooltip asks for it.
                    var overlayToolTip = (OverlayToolTip)Miyagi.Core.GuiManager.Singleton.DefaultGui.ToolTip;
                    Func<Overlay> createOverlay = () => RoomOverlay.CreateOverlay(room.Name + "_Overlay", buildableRoomIdClosure);
                    overlayToolTip.SetLazyToolTip(room, createOverlay);
                }
            }
            Button demolishButton;
            // Demolish has no cost row (showsCost is false) and is not added to room_buttons, so
            // CheckRoomButtons never changes its state.
            Panel demolish = RoomPanel(Name + "_Demolish_Panel", "Room_Demolish", "room_demolish", false, 0, out demolishButton);
            demolishButton.ActiveChanged += delegate { LayoutUtils.ModifyActive(demolishButton.Active, demolishButton); };
            demolishButton.MouseClick += delegate(Object s, MouseEventArgs o)
                {
                    if (o.MouseButton == GuiMgr.InputManager.GrabbingMouseButton &&
                        (s as BaseControl).Active)
                    {
                        if (ClientMain.ModeProxy.CurrentMode is ModeGame)
                        {
                            ((ModeGame)ClientMain.ModeProxy.CurrentMode).Demolish();
                        }
                    }
                };
            list.AddControl(demolish);

            // Sets the starting Active state of the new room buttons. This matters again when
            // OnTechTreeChanged rebuilds the view.
            CheckRoomButtons();

            return list;
        }

        /// <summary>
        /// Lays out one tile vertically: an icon button at x 10, the localized name under it, and
        /// optionally a money icon followed by the formatted cost. The button comes back through
        /// the out parameter so the caller can attach handlers.
        /// </summary>
        private Panel RoomPanel(String name, String iconMaterial, String key, bool showsCost, float cost, out Button room)
        {
            Panel panel = new Panel(name, String.Empty, ROOMPANEL_SIZE)
                {
                    Margin = ROOM_MARGIN
                };

            Position anchor = Position.Zero;        // Button is hovering so it has no height

            room = new Button(panel.Name + "_button", iconMaterial, Constants.ICON_SIZE, new Position(10, 0));
            anchor.Offset(0, room.Height);

            Label roomLabel = new Label(panel.Name + "_label", ROOM_MAINLABEL_SIZE, anchor)
            {
                TextSchemeName = "smallWhiteFont",
                TextElement = { Alignment = TextAlignment.Center },
                Text = GuiMgr.Loc[key]
            };
            anchor.Offset(0, roomLabel.Height);

            panel.Controls.Add(room);
            panel.Controls.Add(roomLabel);

            if (showsCost)
            {
                BaseTexturedControl roomCost = new BaseTexturedControl(panel.Name + "_bills", "Employee_Money", Constants.MONEY_SIZE)
                    {
                        Position = anchor
                    };
                anchor.Offset(roomCost.Width, 0);

                // Whatever width is left to the right of the money icon inside the 84 px tile
                // becomes the cost label width.
                Label roomCostLabel = new Label(panel.Name + "_cost", new Size(ROOMPANEL_WIDTH - roomCost.Right, ROOM_LABEL_HEIGHT), anchor)
                    {
                        TextSchemeName = "smallWhiteFont",
                        TextElement = { Alignment = TextAlignment.Left },
                        Text = NumberUtils.FormatMoney((int)cost)
                    };
                panel.Controls.Add(roomCost);
                panel.Controls.Add(roomCostLabel);
            }

            return panel;
        }

        /// <summary>
        /// The capacity passed in is a tech-tree modified value rounded to the nearest int.
        /// OnTechTreeChanged sends a fresh capacity in the same way.
        /// </summary>
        private InventoryPanel InventoryView()
        {
            InventoryPanel list = new InventoryPanel(Name + "_InventoryPanel", String.Empty,
                (int)System.Math.Round(ClientMain.App.Player.Station.TechTree.modifyValue((Modifier)EMPLOYEES_COUNT_WIDTH))
                )
                                      {
                                          Dock = DockStyle.Fill
                                      };

            return list;
        }

        /// <summary>
        /// One tile per StatsPopupEnum value. The loop casts each index 0..n-1 to the enum, so
        /// GetStatsButtonData throws if a value has no case. Because buttons are appended in index
        /// order, statistic_buttons.IndexOf returns the enum value.
        /// </summary>
        private ListPanel StatisticView()
        {
            ListPanel list = LayoutUtils.CreateListContainer(Name + "_StatisticPanel", ROOMPANEL_HEIGHT + ROOM_MARGIN.Vertical, true, 3);
            list.Padding = new Padding(20, 0, 0, 0);
            statistic_buttons = new List<Button>();
            for (int index = 0; index < Enum<StatsPopupEnum>.GetNumberOfValues(); index++)
            {
                string material;
                string text;
                string overlayLocId;

                GetStatsButtonData((StatsPopupEnum) index, out material, out text, out overlayLocId);

                Panel panel = new Panel(String.Format(Name + "_Statistic_" + index), String.Empty, STATISTICPANEL_SIZE)
                {
                    Margin = ROOM_MARGIN
                };

                Position anchor = Position.Zero;

                Button button = new Button(String.Format(panel.Name + "_Button_" + index), material, Constants.ICON_SIZE, new Position(3, 0));
                button.MouseClick += statistic_button_MouseClick;
                anchor.Offset(0, 64); // Button is hovering so it has no height
                Label label = new Label(panel.Name + "_Label_" + index, new Size(STATISTICPANEL_WIDTH, ROOM_LABEL_HEIGHT), anchor)
                {
                    TextSchemeName = "smallWhiteFont",
                    TextElement = { Alignment = TextAlignment.Center },
                    Text = text
                };

                panel.Controls.Add(button);
                panel.Controls.Add(label);
                list.AddControl(panel);
                // The list position must match the enum value for statistic_button_MouseClick to
                // work.
                statistic_buttons.Add(button);
                OverlayUtils.SetDescriptionOverlay(button, overlayLocId);
            }

            return list;
        }

        /// <summary>
        /// Public and static, so other windows can show the same icon, label and tooltip for a
        /// statistics type. MissionInfo changes its text and tooltip depending on whether the game
        /// is a mission or tutorial, and values outside the listed cases throw.
        /// </summary>
        public static void GetStatsButtonData(StatsPopupEnum type, out string materialName, out string text, out string overlayLocId)
        {
            switch (type)
            {
                case StatsPopupEnum.BalanceSheet:
                    materialName = "Stats_Daily_statistic";
                    text = GuiMgr.Loc["stats_button_balance_sheet"];
                    overlayLocId = "overlay_statistics_day";
                    break;
                case StatsPopupEnum.ImageStats:
                    materialName = "Stats_Image_statistic";
                    text = GuiMgr.Loc["stats_button_image"];
                    overlayLocId = "overlay_statistics_image";
                    break;
                case StatsPopupEnum.MissionInfo:
                    materialName = "Stats_Mission_description";
                    if (GameSettings.Instance.IsMission || GameSettings.Instance.IsTutorial)
                    {
                        text = GuiMgr.Loc["stats_button_mission_window"];
                        overlayLocId = "overlay_statistics_mission";
                    }
                    else
                    {
                        text = GuiMgr.Loc["stats_button_win_condition"];
                        overlayLocId = "overlay_statistics_win_condition";
                    }
                    break;
                case StatsPopupEnum.MoneyStats:
                    materialName = "Stats_Money_statistic";
                    text = GuiMgr.Loc["stats_button_money"];
                    overlayLocId = "overlay_statistics_money";
                    break;
                case StatsPopupEnum.WatcherStats:
                    materialName = "Stats_Target_statistic";
                    text = GuiMgr.Loc["stats_button_watchers"];
                    overlayLocId = "overlay_statistics_watchers";
                    break;
                case StatsPopupEnum.ShareOverview:
                    materialName = "Stats_Ranking_statistic";
                    text = GuiMgr.Loc["stats_button_share"];
                    overlayLocId = "overlay_statistics_share";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// A list whose rows are 36 px tall, using FRAMEMENUBAR_SPEED_WIDTH. AddEvent puts new
        /// events at the top.
        /// </summary>
        private ListPanel EventsView()
        {
            ListPanel list = LayoutUtils.CreateListContainer(Name + "_EventsPanel", FRAMEMENUBAR_SPEED_WIDTH, true, 1);
            return list;
        }

        /// <summary>
        /// The position of the clicked button in statistic_buttons is cast to StatsPopupEnum and
        /// passed to the game mode's popup.
        /// </summary>
        void statistic_button_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
                return;

            ClientMain.ModeGame.ShowStatPopup((StatsPopupEnum)statistic_buttons.IndexOf(sender as Button));
        }

        /// <summary>
        /// Starts from the default speed scale, which applies to speed[0], and switches to the
        /// pda_speed_scale_1 or pda_speed_scale_2 default for the other two boxes. Choosing
        /// speed[2] dispatches a ChangeSpeedMessage carrying the pda_speed_scale_2 value. Nothing
        /// is sent in multiplayer.
        /// </summary>
        private void ChangeSpeed(CheckBox selection)
        {
            if (GameSettings.Instance.IsMultiplayer)
                return;

            float scale = Game.Instance.TechData.getModifierDefaultValue(Modifier.default_speed_scale);

            if (selection == speed[1])
                scale = Game.Instance.TechData.getModifierDefaultValue(Modifier.pda_speed_scale_1);
            else if (selection == speed[2])
                scale = Game.Instance.TechData.getModifierDefaultValue(Modifier.pda_speed_scale_2);              

            Dispatcher.Dispatch(new ChangeSpeedMessage(scale));
        }

        /// <summary>
        /// Each supported inventory item is turned into the object a condition tracks: a Telecast
        /// is used as is, a Concept gives its Telecast, and an AdvertisingContract gives its
        /// Advertisement. Any other type dispatches nothing.
        /// </summary>
        void Elements_GameObjectAdded(object sender, GameObjectEventArgs e)
        {
            CallConditionEventMessage condEvent = null;

            if (e.AffectedGameObject is Telecast)
            {
                condEvent = new CallConditionEventMessage(new Condition_Add(e.AffectedGameObject as Telecast, Param_Custom.TARGET_INVENTORY));
            }
            else if (e.AffectedGameObject is Concept)
            {
                condEvent = new CallConditionEventMessage(new Condition_Add((e.AffectedGameObject as Concept).Telecast, Param_Custom.TARGET_INVENTORY));
            }
            else if (e.AffectedGameObject is AdvertisingContract)
            {
                condEvent = new CallConditionEventMessage(new Condition_Add((e.AffectedGameObject as AdvertisingContract).Advertisement, Param_Custom.TARGET_INVENTORY));
            }

            if (condEvent != null)
            {
                Dispatcher.Dispatch(condEvent);
            }
        }

        #endregion Initializers

        #region Protected methods

        /// <summary>
        /// Default dispose method
        /// </summary>
        /// <param name="disposing">true == dispose() has been called explicitly by user(or by removing in BaseCollection)</param>
        protected override void Dispose(bool disposing)
        {
            // The active view is detached from main_panel first, so all five views are in the same
            // detached state when each one is disposed explicitly. Then the constructor's
            // subscriptions and the tooltips are removed. Passing null to SetCollection lets the
            // three lists release their callbacks. Everything here, including base.Dispose, runs
            // only when disposing is true.
            if (disposing)
	        {
                if (activeView != null)
                    main_panel.Controls.Remove(activeView);

                employees.Dispose();
                roomsPanel.Dispose();
                inventory.Dispose();
                statisticPanel.Dispose();
                eventsPanel.Dispose();

                ClientMain.App.Player.Station.TechTree.OnTechTreeChanged -= OnTechTreeChanged;
                GameState.LocalUpdater.Updater.RemoveCall(this, FrameUpdate);

                // The dictionary keys are copied into an array because RemoveOverlays takes a
                // Button array.
                Button[] delete = new Button[room_buttons.Keys.Count];
                room_buttons.Keys.CopyTo(delete, 0);
                OverlayToolTip.RemoveOverlays(delete);

                // Takes the first control of each top-bar slot, which is the tab button or
                // minimize button whose tooltip was set in InitializeMenubarUp.
                OverlayToolTip.RemoveOverlays(button_container.Select(container => container.Controls[0]).ToArray());

                OverlayToolTip.RemoveOverlays(minimize);
                OverlayToolTip.RemoveOverlays(statistic_buttons.ToArray());
                // Assigning null through SetCollection lets it run its removal handling with the
                // same callbacks that were registered.
                CollectionUtils.SetCollection<Worker>(ref employeesList, null, AddWorker, RemoveWorker);
                CollectionUtils.SetCollection<Worker>(ref freeEmployeesList, null, AddFreeWorker, RemoveFreeWorker);
                CollectionUtils.SetCollection<SmallEventInfo>(ref eventsList, null, AddEvent, RemoveEvent);

                DragDropData.ClearDrop(employeesPanel);

                ClientMain.App.Scene.DeviceRestored -= new Action(ResetEmployeesView);

                base.Dispose(disposing);
	        }
        }

        /// <summary>
        /// Changes the PDA content area to the corresponding display/view
        /// </summary>
        /// <param name="newView">PDAView (enum) representing the new view to show</param>
        private void ChangeView(PDAView newView)
        {
            // Puts the view for newView into main_panel and, for every tab except Events,
            // dispatches a PDA-tab condition event. Any exception from the dispatch is caught and
            // dropped, so the tab switch still finishes and view is updated. Values outside the
            // enum throw before any state changes, although the old view has already been removed
            // by then.
            main_panel.SuspendLayout();

            if (activeView != null)
                main_panel.Controls.Remove(activeView);

            CallConditionEventMessage condEvent;
            switch (newView)
            {
                case PDAView.Employees:
                    activeView = employees;
                    condEvent = new CallConditionEventMessage(new Condition_PDA(Param_Custom.PDA_TAB_EMPLOYEES));
                    break;
                case PDAView.Rooms:
                    activeView = roomsPanel;
                    condEvent = new CallConditionEventMessage(new Condition_PDA(Param_Custom.PDA_TAB_BUILD));
                    break;
                case PDAView.Inventory:
                    activeView = inventory;
                    condEvent = new CallConditionEventMessage(new Condition_PDA(Param_Custom.PDA_TAB_INVENTORY));
                    break;
                case PDAView.Statistic:
                    activeView = statisticPanel;
                    condEvent = new CallConditionEventMessage(new Condition_PDA(Param_Custom.PDA_TAB_STATISTICS));
                    break;
                case PDAView.Events:
                    activeView = eventsPanel;
                    condEvent = null;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("newView"); // should not happen
            }
            if (condEvent != null)
            {
                try
                {
                    Dispatcher.Dispatch(condEvent);
                }
                catch (Exception)
                {
                }
            }

            if (activeView != null)
                main_panel.Controls.Add(activeView);

            // Stored only after the swap, so OnTechTreeChanged can reshow the same tab later.
            view = newView;

            main_panel.ResumeLayout();
            // Moves mouse-wheel scrolling to the view that was just shown.
            ScrollUtils.SetWheelFocus(activeView);
        }

        /// <summary>
        /// Each row is named Name + ObjectId, which is the key RemoveEvent uses to find it again.
        /// New events go to the top of the list. Clicking the icon with the grabbing button runs
        /// the event's action. The mail box is marked only when the events tab is not already open.
        /// </summary>
        private void AddEvent(SmallEventInfo ev)
        {
            EventPanel panel = new EventPanel(Name + ev.ObjectId)
                {
                    Title = ev.Title,
                    Info = ev.Info,
                    Time = ev.Time.Time,
                    Day = ev.Time.Day
                };
            panel.Icon.MaterialSchemeName = ev.LogoMaterial;
            panel.Icon.Dock = DockStyle.Fill;
            panel.Icon.MouseClick += delegate(object sender, MouseEventArgs e)
                {
                    if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
                    {
                        ev.DoAction();
                    }
                };

            eventsPanel.AddFirstControl(panel);

            mail.Checked = View != PDAView.Events;
        }

        /// <summary>
        /// Removes the row by the same Name + ObjectId key that AddEvent used.
        /// </summary>
        private void RemoveEvent(SmallEventInfo ev)
        {
            CollectionUtils.RemoveFromPanel(Name + ev.ObjectId, eventsPanel);
        }

        /// <summary>
        /// NPC workers are skipped and not counted. Other workers get a row named Name + Id. The
        /// portrait is rendered here if the worker has no logo material yet and has visuals. The
        /// icon is Active, and therefore draggable, only if the worker is in FreeEmployees. Each
        /// added row raises EmployeeCount by one.
        /// </summary>
        private void AddWorker(Worker worker)
        {
            if (worker.GenderRole.Job == JobType.NPC) return;

            EmployeePanel employee = new EmployeePanel(Name + worker.Id, "ItemPanel", false) { Worker = worker };
                // Worker is set and Wearings are built, but picture is not yet rendered!
            if (String.IsNullOrEmpty(worker.LogoMaterial) && worker.PersonVisuals != null)
                ClientMain.App.Scene.PortraitPhotoStudio.CreateButtonPhotos(worker.PersonVisuals); // pressed-button image set AND icon image isn't set yet

            employee.Icon.ActiveChanged += delegate { LayoutUtils.ModifyActive(employee.Icon.Active, employee.Icon); };
            employee.Icon.Active = FreeEmployees != null && FreeEmployees.Contains(worker);
            DragDropData.EnableDrag(employee.Icon, worker, employeesList.CollectionId, DragDropEffects.Move);
            employeesPanel.AddControl(employee);

            EmployeeCount += 1;
        }

        /// <summary>
        /// Skips NPCs exactly as AddWorker does, so the count goes down only for rows that were
        /// counted.
        /// </summary>
        private void RemoveWorker(Worker worker)
        {
            if (worker.GenderRole.Job == JobType.NPC) return;

            CollectionUtils.RemoveFromPanel(Name + worker.Id, employeesPanel);

            EmployeeCount -= 1;
        }

        /// <summary>
        /// Matches rows by ObjectId and enables the icon, so that worker can be dragged.
        /// </summary>
        private void AddFreeWorker(Worker worker)
        {
            foreach (BaseControl child in employeesPanel.GetItems())
                if (child is EmployeePanel && (child as EmployeePanel).Worker.ObjectId == worker.ObjectId)
                    (child as EmployeePanel).Icon.Active = true;
        }

        /// <summary>
        /// Same ObjectId match as AddFreeWorker, but disables the icon.
        /// </summary>
        public void RemoveFreeWorker(Worker worker)
        {
            foreach (BaseControl child in employeesPanel.GetItems())
                if (child is EmployeePanel && (child as EmployeePanel).Worker.ObjectId == worker.ObjectId)
                    (child as EmployeePanel).Icon.Active = false;
        }

        /// <summary>
        /// Sorts the current employees in descending order by the attribute the pressed filter
        /// button stands for, then rebuilds the panel through AddWorker. EmployeeCount is reset to
        /// 0 first because AddWorker adds one per row. For example, 5 workers including one NPC end
        /// at 4. Nothing happens before Employees is assigned or a view exists.
        /// </summary>
        private void SortList(List<Button> buttonList, Button pressedButton)
        {
            if (Employees == null || activeView == null)
                return;

            CollectionUtils.HighlightFilterButton(buttonList, pressedButton);

            int state = CollectionUtils.GetEmpFilterFromButton(pressedButton);

            IOrderedEnumerable<Worker> sortedEmployees =
                from worker in Employees
                orderby worker[(EmployeeAttribute)state] descending
                select worker;
            EmployeeCount = 0;
            CollectionUtils.DisplayFilteredElements<Worker>(employeesPanel, sortedEmployees, AddWorker);
            employeesPanel.Active = false;
        }

        /// <summary>
        /// Only drops that come from the auction's offered-employees collection, carrying a Worker,
        /// get a hire confirmation dialog. For any other source or item, null is returned.
        /// </summary>
        public ConfirmationDialog CreateConfirmationDialog(DragDropData data)
        {
            if (data.From != null)
            {
                if (data.From.dragDropName == Game.Instance.AuctionManager.OfferedEmployees.CollectionId.dragDropName)
                {
                    if (data.Item is Worker)
                        return new WorkerDialog(
                            (data.Item as Worker).Id + "_Dialog", 
                            data.Item as Worker,
                            true,
                            GuiMgr.Loc["confirmation_worker_hire"]);
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the room view from scratch so newly buildable or locked rooms are reflected,
        /// sends the new inventory capacity, and reshows the current tab. If the rooms tab is open,
        /// ChangeView attaches the new panel. ChangeView also dispatches the tab condition event
        /// again.
        /// </summary>
        private void OnTechTreeChanged()
        {
            // Needed for room buttons hiding
            // Rebuild them as long as there is no better way
            roomsPanel.Dispose();
            roomsPanel = RoomsView();
            GuiManager.Singleton.OrphanControls.Remove(roomsPanel);

            // force recalculation of capacity
            inventory.InventoryCapacityChanged((byte)System.Math.Round(ClientMain.App.Player.Station.TechTree.modifyValue((Modifier)EMPLOYEES_COUNT_WIDTH)));
            
            ChangeView(view);
        }

        /// <summary>
        /// Hard-casts each item to EmployeePanel and notifies every row whose worker's ObjectId
        /// matches.
        /// </summary>
        public void OnAttributeRaised(int workerID)
        {
            foreach (BaseControl child in employeesPanel.GetItems())
            {
                EmployeePanel panel = (EmployeePanel) child;
                if (panel.Worker != null && panel.Worker.ObjectId == workerID)
                    panel.AttributeRaised();
            }
        }

        /// <summary>
        /// A room button is Active only when its room type is unlocked and there is enough money
        /// for it. This runs from RoomsView and from the Money setter whenever money changes.
        /// </summary>
        protected void CheckRoomButtons()
        {
            foreach (Button button in room_buttons.Keys)
            {
                button.Active = !Room.IsLocked(room_buttons[button]) && Room.EnoughMoneyForRoom(room_buttons[button]);
            }
        }

        #endregion Protected methods

        #region Events

        /// <summary>
        /// Only forwards to the base class.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
        }

        /// <summary>
        /// Refreshes the slot text, for example after the station's allowed employee count changes
        /// while the used count stays the same.
        /// </summary>
        internal void UpdateGui()
        {
            SetEmployeeCountText();
        }

        /// <summary>
        /// The schedule window gets the station's channels the first time it opens. Clicking
        /// toggles it, and opening it refreshes it and hides the archive window, so only one of the
        /// two is shown.
        /// </summary>
        private void scheduleButton_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
                return;

            if (ClientMain.ModeGame.ScheduleWindow.Channels == null)
            {
                ClientMain.ModeGame.ScheduleWindow.Channels = Game.Instance.GetLocalPlayer().Station.Channels;
            }
            ClientMain.ModeGame.ScheduleWindow.Visible = !ClientMain.ModeGame.ScheduleWindow.Visible;
            if (ClientMain.ModeGame.ScheduleWindow.Visible)
            {
				ClientMain.ModeGame.ScheduleWindow.Refresh();
                ClientMain.ModeGame.ArchiveWindow.Visible = false;
            }
        }

        /// <summary>
        /// Binds the station's archive lists the first time. Clicking toggles visibility and
        /// refreshes the content in both directions. Opening it hides the schedule window.
        /// </summary>
        private void archiveButton_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
                return;

            if (ClientMain.ModeGame.ArchiveWindow.Telecasts == null)
            {
                ClientMain.ModeGame.ArchiveWindow.Telecasts = Game.Instance.GetLocalPlayer().Station.ArchiveTelecasts;
            }
            if (ClientMain.ModeGame.ArchiveWindow.AdvertisingContracts == null)
            {
                ClientMain.ModeGame.ArchiveWindow.AdvertisingContracts = Game.Instance.GetLocalPlayer().Station.ArchiveAdvertisingContracts;
            }

            ClientMain.ModeGame.ArchiveWindow.Visible = !ClientMain.ModeGame.ArchiveWindow.Visible;
            ClientMain.ModeGame.ArchiveWindow.UpdateContent();

            if (ClientMain.ModeGame.ArchiveWindow.Visible)
            {
                ClientMain.ModeGame.ScheduleWindow.Visible = false;
            }
        }

        #region IMinimizable

        /// <summary>
        /// Lets other code force the minimize button back to its maximized state.
        /// </summary>
        public void EnsureMaximizedPda()
        {
            minimize.State = ButtonState.Maximized;
        }

        /// <summary>
        /// Minimizes the PDA to the small version rendered at the bottom of the screen
        /// </summary>
        public void Minimize()
        {
            // Does nothing if the form is hidden or already minimized, since a hidden top bar
            // means minimized. Moving Top down by the client height minus the two remaining bars
            // keeps the bottom edge in place. For example, with a client height of 479 and bars of
            // 32 and 40, the form moves down by 407.
            if (!Visible) return;
            if (!menubar_up.Visible) return;
            SuspendLayout();
            // Computed before the bars are hidden, while ClientSize still reflects the full
            // window.
            Top += (ClientSize.Height - menubar_down.Height - menubar_frame.Height);
            ResizeMode = ResizeModes.None;
            SwitchMinimizeConnect();
            menubar_up.Visible = false;
            main_panel.Visible = false;
            menubar_down.Dock = DockStyle.Top;
            ResumeLayout();

            AudioManager.PlayEffect("minimize");
        }

        /// <summary>
        /// Brings the PDA Window to its original state, rendered in the middle of the screen
        /// </summary>
        public void Maximize()
        {
            // The reverse of Minimize. A visible top bar means the PDA is already maximized. The
            // same height difference moves the form back up.
            if (!Visible) return;
            if (menubar_up.Visible) return;
            SuspendLayout();
            Top -= (ClientSize.Height - menubar_down.Height - menubar_frame.Height);
            ResizeMode = ResizeModes.XY;
            SwitchMinimizeConnect();
            menubar_up.Visible = true;
            main_panel.Visible = true;
            menubar_down.Dock = DockStyle.Bottom;
            ResumeLayout();
            AudioManager.PlayEffect("maximize");
        }

        /// <summary>
        /// Switches connect button between up and down row
        /// </summary>
        private void SwitchMinimizeConnect()
        {
            // Swaps the first control of the last cell in the top bar with the first control of
            // the last cell in the bottom bar, which exchanges the minimize button and the connect
            // icon. A second call restores the original placement.
            BaseControl upperRow = menubar_up.Controls[menubar_up.Controls.Count - 1];
            BaseControl upperConnectBtn = upperRow.Controls[0];

            BaseControl lowerRow = menubar_down.Controls[menubar_down.Controls.Count - 1];
            BaseControl lowerConnectBtn = lowerRow.Controls[0];

            upperRow.Controls.Remove(upperConnectBtn);
            lowerRow.Controls.Remove(lowerConnectBtn);

            upperRow.Controls.Add(lowerConnectBtn);
            lowerRow.Controls.Add(upperConnectBtn);
        }

        #endregion IMinimizable

        #region ITime Members

        /// <summary>
        /// Exposes the game's global clock through ITime. FrameUpdate reads it through this
        /// property.
        /// </summary>
        public Seltalia.Crazytv.GameState.Time Time
        {
            get { return Game.Instance.Time; }
        }

        #endregion ITime Members

        /// <summary>
        /// Runs every frame. CalendarDay - 1 is passed to the weekday abbreviation helper. Money is
        /// pushed through its setter, which only updates the label and room buttons when the amount
        /// has changed.
        /// </summary>
        private void FrameUpdate()
        {
            dayLabel.Text = DayUtils.GetAbbrWeekDay(Time.CalendarDay - 1);
            timePanel.Time = Time.GetCurrentTimeData();
            Money = Game.Instance.GetLocalPlayer().Station.Money;
        }

        #endregion Events

        #region Nested classes

        /// <summary>
        /// A checkbox that opens the events tab and clears its own mark on any mouse press, using
        /// the PDA passed in.
        /// </summary>
        private class MailCheckBox : CheckBox
        {
            private PDA instance;

            public MailCheckBox(String name, String material, Size size, PDA pda)
                : base(name, material, size)
            {
                instance = pda;
            }

            protected override void OnMousePressed(MouseButton mb)
            {
                base.OnMousePressed(mb);

                instance.View = PDAView.Events;
                Checked = false;
            }
        }

        /// <summary>
        /// Drop check for the employee list. A drop is allowed while EmployeeCount is below the
        /// station's allowed count. For example, 10 used of 10 allowed is rejected with the
        /// localization key feedback_text_3.
        /// </summary>
        private class EmployeePreChecker : IPreCheck
        {
            private PDA pda;

            public EmployeePreChecker(PDA pda)
            {
                this.pda = pda;
            }

            /// <summary>
            /// The rejection key stays empty when the drop is allowed.
            /// </summary>
            public Boolean IsAllowed(GameObject item, out String rejectionMotiveKey)
            {
                rejectionMotiveKey = String.Empty;
                Boolean isAllowed = pda.EmployeeCount < ClientMain.App.Player.Station.AllowedEmployeesCount;
                if (!isAllowed)
                    rejectionMotiveKey = "feedback_text_3";
                return isAllowed;
            }

            /// <summary>
            /// Returns the PDA as the form that owns the drop target.
            /// </summary>
            public Form OwnerControl
            {
                get { return pda; }
            }
        }

        #endregion Nested classes
    }
}
