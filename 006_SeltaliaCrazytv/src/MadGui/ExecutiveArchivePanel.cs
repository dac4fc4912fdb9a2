/*
 * Shows a left-docked archive with two lists, telecasts and advertising contracts, switched with
 * arrow buttons, plus a category filter that applies only to the telecast list. viewPanels comes
 * from ViewUtils.InitViews: index 0 holds telecasts and index 1 holds ad contracts, and ChangeView
 * places one of them in view_container. The collection setters give CollectionUtils.SetCollection
 * the Add/Remove callbacks that create or remove entry panels, and they register the matching list
 * as a drop target. Entry icons are made draggable unless the panel is locked. Both setters index
 * viewPanels, so they must run after the constructor has filled it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.MadGui;
using Miyagi.Controls;
using Miyagi.Core;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class ExecutiveArchivePanel : Panel, IPreCheck
    {
        private ExecArchiveView view;
        private GameObjectList<Telecast> telecasts;
        private GameObjectList<AdvertisingContract> adContracts;

        private Panel menubar_up;
        private Panel view_container;
        private ViewableContentFilterPanel telecastFilter;

        private List<ListPanel> viewPanels;
        private ListPanel activeView;
        private bool isLocked;
        private Action telecastFilterChangedUpdateMethod;

        #region properties

        /// <summary>
        /// Only a different value reaches ChangeView; the arrow buttons step this property through
        /// ViewUtils.
        /// </summary>
        public ExecArchiveView View
        {
            get { return view; }
            internal set
            {
                if (value != view)
                {
                    ChangeView(value);
                }
            }
        }

        public GameObjectList<Telecast> Telecasts
        {
            get
            {
                return telecasts;
            }
            set
            {
                // The Add/Remove callbacks keep list 0 in step with the collection.
                CollectionUtils.SetCollection(ref telecasts, value,
                    AddTelecast, RemoveTelecast);

                //assign collection id to panel that can accept drops
                DragDropData.ClearDrop(viewPanels[0]);
                // The old registration is cleared first, so list 0 takes drops only for the
                // current collection's id.
                DragDropData.EnableDropAt(viewPanels[0], telecasts.CollectionId, this, typeof(Telecast));
            }
        }

        public GameObjectList<AdvertisingContract> AdvertisingContracts
        {
            get
            {
                return adContracts;
            }
            set
            {
                CollectionUtils.SetCollection(ref adContracts, value,
                    AddAdContract, RemoveAdContract);
                //assign collection id to panel that can accept drops
                DragDropData.ClearDrop(viewPanels[1]);
                // Same as the telecast setter, for list 1 and the ad contract collection.
                DragDropData.EnableDropAt(viewPanels[1], adContracts.CollectionId, this, typeof(AdvertisingContract));
            }
        }

        /// <summary>
        /// Replacing the list must keep the order: telecasts at 0, ad contracts at 1.
        /// </summary>
        public List<ListPanel> ViewPanels
        {
            get { return viewPanels; }
            set { viewPanels = value; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// isLocked turns off dragging of entries; the callback runs after each telecast filter
        /// change.
        /// </summary>
        public ExecutiveArchivePanel(string name, bool isLocked, Action telecastFilterChangedUpdateMethod)
            : base(name)
        {
            this.isLocked = isLocked;
            this.telecastFilterChangedUpdateMethod = telecastFilterChangedUpdateMethod;

            SuspendLayout();

            menubar_up = LayoutUtils.CreateMenubar(Name, DockStyle.Top, false);
            Button leftArrow, rightArrow;
            // The arrows step View backward and forward through the ExecArchiveView values.
            LayoutUtils.CreateArrows(menubar_up.Name, () => View = ViewUtils.PreviousView<ExecArchiveView>(View), () => View = ViewUtils.NextView<ExecArchiveView>(View), out leftArrow, out rightArrow);
            Label caption = new Label(menubar_up.Name + "_Label") { Dock = DockStyle.Fill, TextSchemeName = "bigBlueFont", TextElement = { Alignment = TextAlignment.MiddleRight }, Text = GuiMgr.Loc["gui_executive_archive"] };
            menubar_up.Controls.Add(caption);
            menubar_up.Controls.Add(leftArrow);
            menubar_up.Controls.Add(rightArrow);

            Panel telecastFilterPanel = LayoutUtils.CreateMenubar(Name, DockStyle.Bottom, false);
            telecastFilter = new ViewableContentFilterPanel(telecastFilterPanel.Name + "_TelecastFilter", string.Empty, true) { Position = new Position(60, 0) };
            telecastFilterPanel.Controls.Add(telecastFilter);

            // Hooks the filter buttons up to FilterList.
            CollectionUtils.SetTelecastFilter(telecastFilter, FilterList, true);

            view_container = LayoutUtils.CreateStandardContainer(Name, false);

            Controls.Add(view_container);
            Controls.Add(menubar_up);
            Controls.Add(telecastFilterPanel);
            
            Width = Constants.LEFTPANEL_WIDTH; Dock = DockStyle.Left;

            ResumeLayout();
            // The lists are created here but not added; ChangeView puts the active one into
            // view_container.
            viewPanels = ViewUtils.InitViews<ExecArchiveView>(Name, false, 68);
        }

        /// <summary>
        /// Adds a close button to the top menubar for when the panel is not shown as a popup.
        /// </summary>
        public void CreateNonPopupCloseButton()
        {
            Button closeButton = LayoutUtils.CreateCloseButton(this, HelpWindow.CloseTopControl(this));
            menubar_up.Controls.Add(closeButton);
        }

        /// <summary>
        /// Shows the given view, then fills both lists from the current collections.
        /// </summary>
        public void AssignContent(ExecArchiveView view)
        {
            ChangeView(view);
            CollectionUtils.DisplayFilteredElements(viewPanels[0], telecasts, AddTelecast);
            CollectionUtils.DisplayFilteredElements(viewPanels[1], adContracts, AddAdContract);
        }

        #endregion

        private void FilterList(List<Button> buttonList, Button pressedButton)
        {
            // Filter clicks before any view has been shown are ignored.
            if (activeView == null)
            {
                return;
            }
            CollectionUtils.HighlightFilterButton(buttonList, pressedButton);

            bool all;
            TelecastType filter = CollectionUtils.GetTelecastFilterFromButton(pressedButton, out all);

            // When the button means "all", every telecast passes; otherwise only those whose
            // TopLevelCategory equals the chosen type are shown.
            Func<Telecast, bool> filterFunc = element => all || element.TopLevelCategory == filter;
            IEnumerable<Telecast> filteredTelecasts = Telecasts.Where(filterFunc);
            CollectionUtils.DisplayFilteredElements(viewPanels[0], filteredTelecasts, AddTelecast);
            if (telecastFilterChangedUpdateMethod != null)
            {
                telecastFilterChangedUpdateMethod();
            }
        }

        /// <summary>
        /// Puts the list for newView into the container and shows the telecast filter only for
        /// Programs.
        /// </summary>
        private void ChangeView(ExecArchiveView newView)
        {
            SuspendLayout();
            if (activeView != null)
            {
                view_container.Controls.Remove(activeView);
            }
            // For any other value activeView keeps its previous list, which was just removed and
            // is added back below.
            switch (newView)
            {
                case ExecArchiveView.Programs:
                    activeView = viewPanels[0];
                    telecastFilter.Visible = true;
                    telecastFilter.Enabled = true;
                    break;
                case ExecArchiveView.Advertisements:
                    activeView = viewPanels[1];
                    telecastFilter.Visible = false;
                    telecastFilter.Enabled = false;
                    break;
            }
            if (activeView != null)
            {
                view_container.Controls.Add(activeView);
            }
            view = newView;
            ResumeLayout();
            // Runs after ResumeLayout so the list that receives wheel focus is already in place.
            ScrollUtils.SetWheelFocus(activeView);
        }

        private void AddTelecast(Telecast telecast)
        {
            // RemoveTelecast finds the entry by this same Name + ObjectId, so the two names must
            // match.
            ProgramPanel telecastPanel = new ProgramPanel(Name + telecast.ObjectId, true) { Program = telecast };

            if (!isLocked)
            {
                DragDropData.EnableDrag(telecastPanel.Icon, telecast, Telecasts.CollectionId, DragDropEffects.Default);
            }

            viewPanels[0].AddControl(telecastPanel);
        }

        private void RemoveTelecast(Telecast telecast)
        {
            CollectionUtils.RemoveFromPanel(Name + telecast.ObjectId, viewPanels[0]);
        }

        private void AddAdContract(AdvertisingContract adContract)
        {
            // Named like the telecast entries, so RemoveAdContract can find it by Name + ObjectId.
            AdContractPanel p = new AdContractPanel(Name + adContract.ObjectId) { AdvertisingContract = adContract };
            viewPanels[1].AddControl(p);
            if (!isLocked)
            {
                DragDropData.EnableDrag(p.Icon, adContract, adContracts.CollectionId, DragDropEffects.Default);
            }
        }

        private void RemoveAdContract(AdvertisingContract adContract)
        {
            CollectionUtils.RemoveFromPanel(Name + adContract.ObjectId, viewPanels[1]);
        }

        protected override void Dispose(bool disposing)
        {
            // Clears every drop registration and disposes each list, then passes null through
            // SetCollection with the same callbacks for both collections.
            if (disposing)
            {
                foreach (ListPanel viewPanel in viewPanels)
                {
                    DragDropData.ClearDrop(viewPanel);
                    viewPanel.Dispose();
                }
                viewPanels.Clear();
                CollectionUtils.SetCollection(ref telecasts, null, AddTelecast, RemoveTelecast);
                CollectionUtils.SetCollection(ref adContracts, null, AddAdContract, RemoveAdContract);
            }
            base.Dispose(disposing);
        }

        #region IPreCheck Members

        /// <summary>
        /// Returns false for every item, always with the same rejection key.
        /// </summary>
        public bool IsAllowed(GameObject item, out string rejectionMotiveKey)
        {
            rejectionMotiveKey = "feedback_text_41";
            return false;
        }

        /// <summary>
        /// Null when the top-level control is not a Form.
        /// </summary>
        public Form OwnerControl
        {
            get { return TopLevelControl as Form; }
        }

        #endregion
    }
}
