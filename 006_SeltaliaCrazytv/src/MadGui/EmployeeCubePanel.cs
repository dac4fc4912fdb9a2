/*
 * Builds and updates a cube-farm employee card as a Miyagi Panel with three strips: a top strip
 * with photo, trashcan and two name labels, a bottom strip with an experience bar, attribute icon
 * and countdown, and a centre grid with one attribute panel, education checkbox, bill icon and
 * price label per EmployeeAttribute. The static Init must run before any instance is constructed,
 * because the education buttons of every instance share the overlay it creates; Cleanup disposes
 * that overlay. The owner assigns Worker, then calls WorkerChanged to fill the card and
 * UpdatePrices or UpdateButtons to refresh it, and listens to EduCheckChanged for the picked
 * attribute. InactiveCheckBox supplies the education buttons, which ignore input while inactive.
 */
using System;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi;
using Miyagi.Collections;

using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Util;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class EmployeeCubePanel : Panel
    {
        #region Variables and Properties

        public const int TOPMARGIN = 0;
    
        /// <summary>
        /// Size of the docked top strip; the strip gets inner padding of 5 on each side except 15
        /// at the bottom.
        /// </summary>
        static readonly Size TOPPANEL_SIZE = new Size(84, 84);
        /// <summary>
        /// Applied to the whole card, leaving 2 units below the docked children.
        /// </summary>
        static readonly Padding PADDING = new Padding(0, 0, 0, 2);
        static readonly Padding MARGIN = new Padding(0, 0, 0, 0);

        const int TOPPANEL_WITH = 84;
        const int TOPPANEL_HEIGHT = 84;

        const int BOTTOMBORDER = 2;
        const int BOTTOMPADDING = 2;

        /// <summary>
        /// Starting offset of the experience bar inside the bottom strip; the attribute icon and
        /// time panel are placed relative to it.
        /// </summary>
        static readonly Position PROGRESSBAR_POSITION = new Position(10, 10);
        const int TIME_WIDTH = 28;
        static readonly int TIME_HEIGHT = Constants.SMALLFONT_HEIGHT;
        /// <summary>
        /// Countdown label size: 28 wide and one small-font line high.
        /// </summary>
        static readonly Size TIME_SIZE = new Size(TIME_WIDTH, TIME_HEIGHT);

        /// <summary>
        /// Shared as the tooltip of every instance's education buttons; Init creates it and Cleanup
        /// disposes it, so it is null before Init and after Cleanup.
        /// </summary>
        static Overlay upgradeOverlay;

        BaseTexturedControl photo;

        BaseTexturedControl attributeIcon;

        AttributePanel[] attributes;
        /// <summary>
        /// Set while EduCheckedChanged raises its event, so a box whose Checked a subscriber
        /// changes during that call does not raise the event again.
        /// </summary>
        bool isEduCheckChanging = false;

        BaseTexturedControl[] bills;

        Label[] moneyLabel;

        Label surname;

        Label lastname;

        /// <summary>
        /// Public so code outside the card can reach it; Dispose clears its drop data and tooltip
        /// overlay.
        /// </summary>
        public BaseTexturedControl Trashcan { get; private set; }

        WorkerSlot worker;

        private ExperienceBar Bar { get; set; }

        private TimePanel Time { get; set; }

        /// <summary>
        /// Indexed by position in Enum&lt;EmployeeAttribute&gt;.GetValues(), which the other
        /// methods treat as the attribute's integer value.
        /// </summary>
        public CheckBox[] EduButtons { get; private set; }

        /// <summary>
        /// Raised with the attribute whose box has just become checked; unchecking raises nothing.
        /// </summary>
        public event System.Action<EmployeeAttribute> EduCheckChanged;

        #endregion

        #region Constructor, Initialisation and Cleanup

        /// <summary>
        /// Must be called once before the first constructor call, since the constructor attaches
        /// upgradeOverlay to each education button.
        /// </summary>
        public static void Init()
        {
            upgradeOverlay = OverlayUtils.InitializeDescriptionOverlay("CubeFarm_upgrade_Overlay", "overlay_cubefarm_upgrade");
        }

        public EmployeeCubePanel(string name, string material) : base(name, material)
        {
            // Layout is suspended while the children are created and added, and resumed once all
            // three strips are in place.
            SuspendLayout();

            Padding = PADDING;
            this.Margin = MARGIN;

            Dock = DockStyle.Fill;
            Panel topPanel = new Panel(Name + "_topPanel", string.Empty, TOPPANEL_SIZE) { Dock = DockStyle.Top, Padding = new Padding(5, 5, 5, 15) };

            photo = new BaseTexturedControl(Name + "_Photo", "Blank_Icon", Constants.ICON_SIZE)
            {
                Dock = DockStyle.Left
            };

            Trashcan = new BaseTexturedControl(Name + "_Trashcan", "Trashcan", Constants.ICON_SIZE)
            {
                Dock = DockStyle.Right
            };

            Position position = Position.Zero;
            // The first name starts at (69,2) in the top strip, and the last name sits one
            // big-font line below it.
            position.Offset(69, 2);
            surname = new Label(Name + "_Surname", Constants.BIG_TEXTPANEL_SIZE, position)
            {
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.LeftTop }
            };

            position.Offset(0, Constants.BIGFONT_HEIGHT);
            lastname = new Label(Name + "_Lastname", Constants.BIG_TEXTPANEL_SIZE, position)
            {
                TextSchemeName = "mediumWhiteFont",
                TextElement = { Alignment = TextAlignment.LeftTop }
            };

            topPanel.Controls.Add(photo);
            topPanel.Controls.Add(Trashcan);
            topPanel.Controls.Add(surname);
            topPanel.Controls.Add(lastname);

            // "Stat"
            Panel bottomPanel = new Panel(Name + "_bottomPanel", string.Empty, Constants.SMALLICON_SIZE)
            {
                Dock = DockStyle.Bottom
            };

            // insert progressBar;
            position = Position.Zero;
            position.Offset(PROGRESSBAR_POSITION);
            Bar = new ExperienceBar(Name + "_progressBar", 170)
            {
                Position = position
            };
            // Moves from (10,10) to the bar's right edge and up to y 0, where the 32x32 attribute
            // icon goes; the next offset puts the time panel 10 units past the icon's right edge,
            // at y 8.
            position.Offset(Bar.Width, -10);
            attributeIcon = new BaseTexturedControl(Name + "_attributeIcon", string.Empty, new Size(32, 32) )
            {
                Position = position
            };

            position.Offset(attributeIcon.Width + 10, 8);
            Time = new TimePanel(name + "_TimePanel", string.Empty, TIME_SIZE, position)
            {
                TextSchemeName = "smallWhiteFont"
            };

            bottomPanel.Controls.Add(Bar);
            bottomPanel.Controls.Add(attributeIcon);
            bottomPanel.Controls.Add(Time);

            Panel centerPanel = new Panel(Name + "_centerPanel", string.Empty)
            {
                Dock = DockStyle.Fill
            };

            // The attribute count sizes all four parallel arrays, so index i refers to the same
            // attribute in each.
            var attributeList = Enum<EmployeeAttribute>.GetValues();

            attributes = new AttributePanel[attributeList.Count];
            EduButtons = new CheckBox[attributeList.Count];
            bills = new BaseTexturedControl[attributeList.Count];
            moneyLabel = new Label[attributeList.Count];

            // The default tooltip is used as an OverlayToolTip so upgradeOverlay can be shared
            // across the buttons.
            var tooltip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;

            for(Int32 i = 0 ; i < attributeList.Count ; i++)
            {
                // Two columns: even indices go to x 0 and odd ones to x 136, and each pair shares
                // a row 48 units tall. For i = 3, x is 136 and the row top is 48, so the attribute
                // panel sits at (136,53), its button at (224,48), and the bill and price label at
                // y 80.
                int vertical = (i % 2 == 0) ? 0 : 136;
                int horizontal = 48 * (i / 2);
                attributes[i] = new AttributePanel(Name + "_Attribute" + i, attributeList[i])
                {
                    Position = new Position(vertical, horizontal + 5),
                };


                EduButtons[i] = new InactiveCheckBox(Name + "_eduButton" + i, "Job_Edu", Constants.SMALLICON_SIZE)
                {
                    Position = new Position(vertical + 88, horizontal),
                };
                // Every button feeds the same handler, which tells them apart by the sender's
                // index.
                EduButtons[i].CheckedChanged += EduCheckedChanged;

                bills[i] = new BaseTexturedControl(Name + "_billSymbol" + i, "Employee_Money", Constants.MONEY_SIZE)
                {
                    Position = new Position(vertical + 3, horizontal + 32),
                };
                // The price label is 10 narrower than the attribute panel and shares the bill's
                // row, with its text centred.
                moneyLabel[i] = new Label(Name + "_moneyLabel" + i, new Size(attributes[i].Width - 10, 20))
                {
                    Position = new Position(vertical, bills[i].Position.Y),
                    TextSchemeName = "smallWhiteFont",
                    TextElement = { Alignment = TextAlignment.Center }
                };

                centerPanel.Controls.Add(attributes[i]);
                centerPanel.Controls.Add(EduButtons[i]);
                centerPanel.Controls.Add(bills[i]);
                centerPanel.Controls.Add(moneyLabel[i]);

                tooltip.SetSharedToolTip(EduButtons[i], upgradeOverlay);
            }

            Controls.Add(centerPanel);
            Controls.Add(topPanel);
            Controls.Add(bottomPanel);
            ResumeLayout();

            OverlayUtils.SetDescriptionOverlay(Trashcan, "overlay_cubefarm_trashcan");
        }

        #region Properties

        public WorkerSlot Worker
        {
            get { return worker; }
            set { worker = value; }
        }

        public BaseTexturedControl Photo
        {
            get { return photo; }
        }

        #endregion

        /// <summary>
        /// Returns the bottom strip to its idle state: midnight time, an empty bar and no attribute
        /// icon material.
        /// </summary>
        public void ResetExperienceBar()
        {
            Time.Time = TimeData.Midnight;
            Bar.SetExperience(0, 0);
            attributeIcon.MaterialSchemeName = "";
        }

        /// <summary>
        /// Shows training progress: remaining goes into the time panel, experience and max into the
        /// bar, and the icon material is picked from ATTRIBUTES_SINGLE_MATERIALS by the attribute's
        /// integer value.
        /// </summary>
        public void SetExperienceBar(int experience, int max, int remaining, EmployeeAttribute attribute)
        {
            Time.Time = new TimeData(0, remaining);
            Bar.SetExperience(experience, max);
            attributeIcon.MaterialSchemeName = Constants.ATTRIBUTES_SINGLE_MATERIALS[(int)attribute];
        }

        /// <summary>
        /// Handles only a change to checked. The sender's index in EduButtons is cast to
        /// EmployeeAttribute, which matches because the buttons were created in GetValues order; if
        /// no button matches, Charisma is reported.
        /// </summary>
        private void EduCheckedChanged(object sender, EventArgs args)
        {
            if (!isEduCheckChanging && (sender as CheckBox).Checked)
            {
                // If a subscriber changes Checked on any box while the event runs, the nested call
                // sees this flag and returns without raising again.
                isEduCheckChanging = true;
                CheckBox checkstat = sender as CheckBox;

                EmployeeAttribute selection = EmployeeAttribute.Charisma;
                for (int i = 0; i < EduButtons.Length; i++)
                {
                    if (checkstat == EduButtons[i])
                        selection = (EmployeeAttribute)i;
                }

                if (EduCheckChanged != null)
                    EduCheckChanged(selection);

                isEduCheckChanging = false;
            }
        }

        /// <summary>
        /// Rebuilds the whole card for the current Worker and the room's process: it clears all
        /// education boxes first, then either blanks everything or fills it from worker.Object.
        /// </summary>
        public void WorkerChanged(CubefarmRoom room)
        {
            ClearEduChecks();

            // With no employee or no process there are no prices to show, so the photo, names and
            // photo tooltip are removed, slots and prices show zero, and every button is made
            // inactive.
            if (worker.Object == null || room.Process == null)
            {
                photo.MaterialSchemeName = "Blank_Icon";
                surname.Text = "";
                lastname.Text = "";
                for (int i = 0; i < attributes.Length; i++)
                {
                    attributes[i].Slots = 0;
                    moneyLabel[i].Text = "0";
                    EduButtons[i].Active = false;
                }
                var tooto = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
                tooto.RemoveToolTip(photo);
                return;
            }

            photo.MaterialSchemeName = worker.Object.LogoMaterial;
            surname.Text = worker.Object.FirstName;
            lastname.Text = worker.Object.LastName;

            var emplAttribute = Enum<EmployeeAttribute>.GetValues();

            foreach (EmployeeAttribute attr in emplAttribute)
            {
                attributes[(int)attr].Slots = worker.Object[attr];
                moneyLabel[(int)attr].Text = NumberUtils.FormatMoney(room.Process.GetPrice(attr));
                // A button starts active only while the tech tree's max_employees_skill_level
                // modifier exceeds the worker's current level in that attribute; a limit of 3 and
                // a level of 3 leave it inactive.
                EduButtons[(int)attr].Active = (Game.Instance.GetLocalPlayer().Station.TechTree.modifyValue(TechData.Modifier.max_employees_skill_level) > Worker.Object[attr]);
            }

            OverlayToolTip tooltip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
            // The worker overlay is built only when the tooltip is needed, and the lambda reads
            // worker.Object at that time.
            tooltip.SetLazyToolTip(
                photo,
                () => WorkerOverlay.CreateOverlay(photo.Name + "_Overlay", worker.Object, string.Empty));

            // UpdateButtons can only switch buttons off, so it runs after the activation above to
            // add the level-5 and money limits.
            UpdateButtons(room);
        }

        /// <summary>
        /// Checks exactly the box whose index equals the attribute's integer value and unchecks all
        /// others.
        /// </summary>
        internal void SetEduPanel(EmployeeAttribute attribute)
        {
            for (Int32 i = 0; i < EduButtons.Length; i++)
            {
                if (i == (Int32)attribute)
                    EduButtons[i].Checked = true;
                else
                    EduButtons[i].Checked = false;
            }
        }

        /// <summary>
        /// Unchecks every box; because only a change to checked is handled, this never raises
        /// EduCheckChanged.
        /// </summary>
        internal void ClearEduChecks()
        {
            foreach (var cb in EduButtons)
            {
                cb.Checked = false;
            }
        }

        /// <summary>
        /// Removes the tooltip overlays and drop data registered for the card's controls before the
        /// base panel disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                OverlayToolTip.RemoveOverlays(photo, Trashcan);
                OverlayToolTip.RemoveOverlays(EduButtons);
                DragDropData.ClearDrop(photo, Trashcan);
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Refreshes the slot counts and price labels without touching the buttons, and does
        /// nothing when the room has no process.
        /// </summary>
        internal void UpdatePrices(CubefarmRoom room)
        {
            if (room.Process == null)
                return;

            var emplAttribute = Enum<EmployeeAttribute>.GetValues();

            foreach (EmployeeAttribute attr in emplAttribute)
            {
                attributes[(int)attr].Slots = worker.Object[attr];
                moneyLabel[(int)attr].Text = NumberUtils.FormatMoney(room.Process.GetPrice(attr));
            }
        }

        /// <summary>
        /// Only disables: a button is turned off when its attribute already fills 5 slots or when
        /// the player's station money is below the training price. With 900 money and a price of
        /// 1000, the button goes inactive even if WorkerChanged enabled it.
        /// </summary>
        internal void UpdateButtons(CubefarmRoom room)
        {
            if (room.Process == null)
                return;

            foreach (EmployeeAttribute attr in Enum<EmployeeAttribute>.GetValues())
            {
                if (attributes[(int)attr].Slots == 5)
                    EduButtons[(int)attr].Active = false;
                if (ClientMain.App.Player.Station.Money < room.Process.GetPrice(attr))
                    EduButtons[(int)attr].Active = false;
            }
        }

       /// <summary>
       /// Disposes the shared overlay and nulls it, so Init must be called again before any new
       /// instance is built.
       /// </summary>
       public static void Cleanup()
        {
            if (upgradeOverlay != null)
                upgradeOverlay.Dispose();
            upgradeOverlay = null;
        }

    }


    /// <summary>
    /// Represents a class to simulate a CheckBox that is immodifiable if not active
    /// </summary>
    public class InactiveCheckBox : CheckBox
    {
        #region Constructors
        /// <summary>
        /// The shorter constructors supply an empty material, zero size and zero position, and all
        /// end in the four-argument one.
        /// </summary>
        public InactiveCheckBox(string name) : this(name, string.Empty) { }

        public InactiveCheckBox(string name, string material) : this(name, material, Size.Zero) { }

        public InactiveCheckBox(string name, string material, Size size) : this(name, material, size, Position.Zero) { }

        public InactiveCheckBox(string name, string material, Size size, Position position) : base(name, material, size, position)
        {
            // Every change of Active is passed to LayoutUtils.ModifyActive together with the box
            // itself.
            this.ActiveChanged += (object sender, EventArgs e) => { LayoutUtils.ModifyActive(this.Active, this); };
        }
        #endregion
        #region Events
        protected override void OnMousePressed(MouseButton mb)
        {
            // hack to stop the mouse events from occuring on the a pressed button
            // only when the button is active
            if (!this.Active) return;
            base.OnMousePressed(mb);
        }
        protected override void OnChecked()
        {
            // hack to stop the mouse events from occuring on the a pressed button
            // only when the button is active
            if(!this.Active) return;
            base.OnChecked();
        }
        protected override void OnUnchecked()
        {
            // hack to stop the mouse events from occuring on the a pressed button
            // only when the button is active
            if (!this.Active) return;
            base.OnUnchecked();
        }
        #endregion
    }    
}
