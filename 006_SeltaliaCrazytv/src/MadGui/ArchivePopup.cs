/*
 * Shows the station's archive of programs, concepts and advertising contracts as three switchable
 * list views, with a capacity bar and per-category filters. Each bound collection reports items
 * through add and remove callbacks that build or drop item panels and keep a shared count of
 * stored programs and concepts in capacity_display. That count against the station's archive
 * capacity decides whether a trailing empty placeholder slot is shown and whether IsAllowed
 * accepts a drop. In spy mode no drag sources or drop targets are registered. Program panels are
 * greyed while their telecast is still scheduled and not yet finished.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Miyagi.Controls;
using Miyagi.Core;
using System.Linq;

namespace Seltalia.Crazytv.MadGui
{
  /// <summary>
  /// Popup for the archive; it implements IPreCheck so IsAllowed can veto drops, and the
  /// constructor subscribes to tech tree changes that Dispose unsubscribes.
  /// </summary>
  [Network(isNetworked=false)]
  public class ArchivePopup
      : Popup, IRoomPopup, IPreCheck
  {
    #region Constants
    /// <summary>
    /// MIN_SIZE is used both as the initial size passed to the base popup and as the resize floor.
    /// </summary>
    internal const int MIN_WIDTH = 368;
    internal const int MIN_HEIGHT = 520;
    internal static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);

    #endregion
    #region Fields

    /// <summary>
    /// Set once by CreatePopup; when true, drag and drop registration is skipped throughout.
    /// </summary>
    private bool spy;

    private Panel menubar_up;
    private Button left_arrow;
    private Label title;
    private Button right_arrow;
    private Button vacuum;

    private Panel view_container;
    
    private Panel capacity_display_panel;
    private ArchiveCapacityDisplay capacity_display;

    private Panel menubar_down;
    private ViewableContentFilterPanel telecastFilter;
    private ViewableContentFilterPanel conceptFilter;

    private List<ListPanel> viewPanels;

    private ListPanel activeView;
    /// <summary>
    /// Scratch reference used only inside ResetListPanel to hold the placeholder taken off the end
    /// of a list.
    /// </summary>
    private ItemPanel lastPanel;

    private GameObjectList<AdvertisingContract> adContracts;
    private GameObjectList<Concept> concepts;
    private GameObjectList<Telecast> programs;

    private ArchiveView view;

    #endregion
    #region Construction

    /// <summary>
    /// The only way to build the popup: spy is assigned before InitializePopup so the flag is in
    /// place before any collection setter reads it.
    /// </summary>
    public static ArchivePopup CreatePopup(string name, bool spy)
    {
      ArchivePopup popup = new ArchivePopup(name, MAIN_MATERIAL, MIN_SIZE);
      popup.spy = spy;
      popup.InitializePopup();
      return popup;
    }

    private ArchivePopup(string name, string material, Size size)
      : base(name, material, size)
    {
      this.MinSize = MIN_SIZE;
      this.ResizeMode = ResizeModes.BottomRight;

      // Capacity depends on the tech tree, so its changes must update the bar's maximum; Dispose
      // removes this handler.
      ClientMain.App.Player.Station.TechTree.OnTechTreeChanged += OnTechTreeChanged;
    }

    /// <summary>
    /// Builds the menubars, capacity bar and container, then creates the view lists; the collection
    /// setters index viewPanels, so they can only be used after this has run.
    /// </summary>
    protected override void InitializePopup()
    {
      SuspendLayout();
      
      InitializeMenubarUp();
      InitializeMenubarDown();
      this.capacity_display_panel = CreateCapacityDisplay(out this.capacity_display);
      this.capacity_display.ShowsTime = false;
      this.capacity_display.Max = this.GetMaxCapacity();
      // LogicValue starts at zero and counts stored programs and concepts as their panels are
      // added.
      this.capacity_display.LogicValue = 0;
      OverlayUtils.SetDescriptionOverlay(this.capacity_display, "overlay_archive_available");
      InitializeMainPanel();

      Controls.Add(this.view_container);
      Controls.Add(this.menubar_up);
      Controls.Add(this.capacity_display_panel);
      Controls.Add(this.menubar_down);

      ResumeLayout();

      // The view lists are created only after ResumeLayout, and ChangeView needs both them and the
      // title label, so the order matters.
      this.viewPanels = ViewUtils.InitViews<ArchiveView>(Name, true, 68);
      this.ChangeView(ArchiveView.Programs);
    }
    
    private void InitializeMenubarUp()
    {
      this.menubar_up = LayoutUtils.CreateMenubar(Name, DockStyle.Top, true);

      Button btn_close = LayoutUtils.CreateCloseButton(this);

      // Assigning View goes through its setter, which calls ChangeView only when the value really
      // changes.
      Action prevView = () => this.View = ViewUtils.PreviousView<ArchiveView>(this.View);
      Action nextView = () => this.View = ViewUtils.NextView<ArchiveView>(this.View);

      LayoutUtils.CreateArrows(this.menubar_up.Name, prevView, nextView, out this.left_arrow, out this.right_arrow);

      this.title = new Label(this.menubar_up.Name + "_Title")
      {
        Dock = DockStyle.Left,
        TextSchemeName = "bigBlueFont",
        TextElement = { Alignment = TextAlignment.Center },
        Margin = Constants.MENUBAR_TEXT_MARGIN,
        AutoSize = true
      };

      this.vacuum = new Button(this.menubar_up.Name + "_Vacuum", "Menubar_Vacuum", Constants.MENUBAR_SMALLBUTTON_SIZE)
      {
        Dock = DockStyle.Right
      };
      // Only the grabbing mouse button triggers the vacuum; other buttons are ignored.
      this.vacuum.MousePressed += (sender, args) =>
      {
        if (args.MouseButton == GuiMgr.InputManager.GrabbingMouseButton)
        {
          this.TakeItemsFromInventory();
        }
      };

      this.menubar_up.Controls.Add(this.title);
      this.menubar_up.Controls.Add(this.left_arrow);
      this.menubar_up.Controls.Add(this.right_arrow);
      this.menubar_up.Controls.Add(this.vacuum);
      this.menubar_up.Controls.Add(btn_close);

      OverlayUtils.SetDescriptionOverlay(this.vacuum, "overlay_drop_all");
    }

    private void InitializeMainPanel()
    {
      this.view_container = LayoutUtils.CreateStandardContainer(Name, true);
    }

    private void InitializeMenubarDown()
    {
      this.menubar_down = LayoutUtils.CreateMenubar(Name, DockStyle.Bottom, true);

      // Both filter panels share one position and one handler; ChangeView decides which of them is
      // visible.
      this.telecastFilter = new ViewableContentFilterPanel(this.menubar_down.Name + "_TelecastFilter", string.Empty, true)
      {
        Position = new Position(60, 0)
      };
      this.menubar_down.Controls.Add(this.telecastFilter);
      // Presses route to FilterList, which filters whichever view is currently active rather than
      // the panel that was pressed.
      CollectionUtils.SetTelecastFilter(this.telecastFilter, this.FilterList, true);

      this.conceptFilter = new ViewableContentFilterPanel(this.menubar_down.Name + "_ConceptFilter", string.Empty, true)
      {
        Position = new Position(60, 0)
      };
      this.menubar_down.Controls.Add(this.conceptFilter);
      CollectionUtils.SetTelecastFilter(this.conceptFilter, this.FilterList, true);
    }

    private Panel CreateCapacityDisplay(out ArchiveCapacityDisplay capacityDisplay)
    {
      Panel panel = new Panel(Name + "_CapacityPanel", "ItemPanel_Highlighted", Constants.CAPACITYDISPLAYPANEL_SIZE)
      {
        Dock = DockStyle.Bottom,
        Margin = Constants.CAPACITYDISPLAYPANEL_MARGIN
      };

      capacityDisplay = new ArchiveCapacityDisplay(panel.Name + "_CapacityDisplay")
      {
        Anchor = AnchorStyles.Center
      };

      panel.Controls.Add(capacityDisplay);

      return panel;
    }

    #endregion
    #region Properties

    public PopupType PopupType
    {
      get { return PopupType.Archive; }
    }

    /// <summary>
    /// The setter swaps the collection through SetCollection with add and remove callbacks, then
    /// re-registers the advertisements list as a drop target under the new collection id unless in
    /// spy mode.
    /// </summary>
    public GameObjectList<AdvertisingContract> AdvertisingContracts
    {
      get
      {
        return this.adContracts;
      }
      set
      {
        CollectionUtils.SetCollection(ref this.adContracts, value, this.AddAdContract, this.RemoveAdContract);
        // The old drop registration is cleared first so a replaced collection does not leave a
        // stale target.
        DragDropData.ClearDrop(this.viewPanels[(int)ArchiveView.Advertisements]);

        if (!spy)
        {
          DragDropData.EnableDropAt(this.viewPanels[(int)ArchiveView.Advertisements], this.adContracts.CollectionId, this, new[]
          {
            typeof(AdvertisingContract)
          });
        }
      }
    }

    public GameObjectList<Concept> Concepts
    {
      get
      {
        return this.concepts;
      }
      set
      {
        CollectionUtils.SetCollection(ref this.concepts, value, this.AddConcept, this.RemoveConcept);
        DragDropData.ClearDrop(this.viewPanels[(int)ArchiveView.Concepts]);

        if (!spy)
        {
          DragDropData.EnableDropAt(this.viewPanels[(int)ArchiveView.Concepts], this.concepts.CollectionId, this, new[]{
            typeof(Concept)
          });
        }
      }
    }

    public GameObjectList<Telecast> Programs
    {
      get
      {
        return this.programs;
      }
      set
      {
        CollectionUtils.SetCollection(ref this.programs, value, this.AddProgram, this.RemoveProgram);
        DragDropData.ClearDrop(this.viewPanels[(int)ArchiveView.Programs]);

        if (!spy)
        {
          DragDropData.EnableDropAt(this.viewPanels[(int)ArchiveView.Programs], this.programs.CollectionId, this, new []{
            typeof(Telecast)
          });
        }
      }
    }

    /// <summary>
    /// The setter is internal and ignores assignments equal to the current view, so a redundant set
    /// never rebuilds the container.
    /// </summary>
    public ArchiveView View
    {
      get
      {
        return this.view;
      }
      internal set
      {
        if (value != this.view)
        {
          this.ChangeView(value);
        }
      }
    }

    #endregion
    #region Disposing

    /// <summary>
    /// Unhooks the tech tree handler, clears drop targets, disposes every view list and detaches
    /// all three collections by setting them to null through SetCollection.
    /// </summary>
    protected override void Dispose(Boolean disposing)
    {
      if (disposing)
      {
        ClientMain.App.Player.Station.TechTree.OnTechTreeChanged -= OnTechTreeChanged;

        foreach (ListPanel panel in this.viewPanels)
        {
          DragDropData.ClearDrop(panel);
          panel.Dispose();
        }
        this.viewPanels.Clear();

        CollectionUtils.SetCollection(ref this.adContracts, null, this.AddAdContract, this.RemoveAdContract);
        CollectionUtils.SetCollection(ref this.concepts, null, this.AddConcept, this.RemoveConcept);
        CollectionUtils.SetCollection(ref this.programs, null, this.AddProgram, this.RemoveProgram);

        OverlayToolTip.RemoveOverlays(this.capacity_display, this.vacuum);
        
        base.Dispose(disposing);
      }
    }

    #endregion
    #region Managing collections

    /// <summary>
    /// The panel name is Name plus the object id, which is how RemoveAdContract finds it again; ad
    /// contracts never change the capacity count.
    /// </summary>
    private void AddAdContract(AdvertisingContract adContract)
    {
      AdContractPanel panel = new AdContractPanel(this.Name + adContract.ObjectId)
      {
        AdvertisingContract = adContract,
      };

      this.ResetListPanel(this.viewPanels, ArchiveView.Advertisements, panel);

      if (!spy)
      {
        DragDropData.EnableDrag(panel.Icon, adContract, this.adContracts.CollectionId, DragDropEffects.Copy);
      }
    }

    /// <summary>
    /// No count change here, because advertising contracts are not counted toward capacity in
    /// ResetListPanel either.
    /// </summary>
    private void RemoveAdContract(AdvertisingContract adContract)
    {
      CollectionUtils.RemoveFromPanel(this.Name + adContract.ObjectId, this.viewPanels[(int)ArchiveView.Advertisements]);
      this.EnableEmptySlots();
    }

    private void AddConcept(Concept concept)
    {
      ConceptPanel panel = new ConceptPanel(this.Name + concept.ObjectId, false)
      {
        Concept = concept
      };
      
      this.ResetListPanel(this.viewPanels, ArchiveView.Concepts, panel);

      if (!spy)
      {
        DragDropData.EnableDrag(panel.Icon, concept, this.concepts.CollectionId, DragDropEffects.Copy);
      }
    }

    private void RemoveConcept(Concept concept)
    {
      CollectionUtils.RemoveFromPanel(this.Name + concept.ObjectId, this.viewPanels[(int)ArchiveView.Concepts]);
      // Frees one unit of capacity, mirroring the increment in ResetListPanel, before
      // EnableEmptySlots decides whether placeholders return.
      this.capacity_display.LogicValue -= 1;
      this.EnableEmptySlots();
    }

    private void AddProgram(Telecast program)
    {
      ProgramPanel panel = new ProgramPanel(this.Name + program.ObjectId, false)
      {
        Program = program
      };

      // The handler restyles the icon whenever its active flag changes, so it is attached before
      // the check below sets that flag.
      panel.Icon.ActiveChanged += (sender, e) => LayoutUtils.ModifyActive(panel.Icon.Active, panel.Icon);

      CheckProgramPanelIsActive(panel);

      this.ResetListPanel(this.viewPanels, ArchiveView.Programs, panel);

      if (!spy)
      {
        DragDropData.EnableDrag(panel.Icon, program, this.programs.CollectionId, DragDropEffects.Copy);
      }
    }

    private void RemoveProgram(Telecast program)
    {
      CollectionUtils.RemoveFromPanel(this.Name + program.ObjectId, this.viewPanels[(int)ArchiveView.Programs]);
      this.capacity_display.LogicValue -= 1;
      this.EnableEmptySlots();
    }

    #endregion

    #region Managing views

    /// <summary>
    /// Detaches the previous list from the container, selects the list, title and filter for the
    /// new view, attaches it and records the view before layout resumes.
    /// </summary>
    private void ChangeView(ArchiveView newView)
    {
      this.SuspendLayout();

      if (this.activeView != null)
      {
        this.view_container.Controls.Remove(this.activeView);
      }

      switch (newView)
      {
        case ArchiveView.Programs:
          this.activeView = this.viewPanels[0];
          this.title.Text = GuiMgr.Loc["gui_archive_telecasts"];

          if (this.Programs != null)
          {
            if (this.Programs.Count > 0)
            {
              ActivateTelecastFilter();
            }
            else
            {
              HideFilter();
            }
          }
          else
          {
            HideFilter();
          }
          this.ActivateTelecastFilter();
          break;
        case ArchiveView.Advertisements:
          this.activeView = this.viewPanels[1];
          this.title.Text = GuiMgr.Loc["gui_archive_advertisements"];
          HideFilter();
          break;
        case ArchiveView.Concepts:
          this.activeView = this.viewPanels[2];
          this.title.Text = GuiMgr.Loc["gui_archive_concepts"];

          if (this.Concepts != null)
          {
            if (this.Concepts.Count > 0)
            {
              ActivateConceptFilter();
            }
            else
            {
              HideFilter();
            }
          }
          else
          {
            HideFilter();
          }
          this.ActivateConceptFilter();
          break;
      }

      if (this.activeView != null)
      {
        this.view_container.Controls.Add(this.activeView);
      }

      this.view = newView;
      this.ResumeLayout();
      // Wheel scrolling is redirected to the list that was just shown.
      ScrollUtils.SetWheelFocus(this.activeView);
    }

    private void ActivateTelecastFilter()
    {
      this.telecastFilter.Visible = true;
      this.telecastFilter.Enabled = true;

      this.conceptFilter.Visible = false;
      this.conceptFilter.Enabled = false;
    }

    private void ActivateConceptFilter()
    {
      this.conceptFilter.Visible = true;
      this.conceptFilter.Enabled = true;

      this.telecastFilter.Visible = false;
      this.telecastFilter.Enabled = false;
    }

    private void HideFilter()
    {
      this.conceptFilter.Visible = false;
      this.conceptFilter.Enabled = false;

      this.telecastFilter.Visible = false;
      this.telecastFilter.Enabled = false;
    }

    /// <summary>
    /// Does nothing before a view exists; in the advertisements view no case matches, so the list
    /// stays as it is.
    /// </summary>
    private void FilterList(List<Button> buttonList, Button pressedButton)
    {
      if (this.activeView == null)
      {
        return;
      }

      CollectionUtils.HighlightFilterButton(buttonList, pressedButton);
      Boolean all;
      // The all flag from the pressed button bypasses the category test, so every element passes.
      TelecastType type = CollectionUtils.GetTelecastFilterFromButton(pressedButton, out all);
      switch (this.View)
      {
        case ArchiveView.Concepts:
          // Concepts are matched on the top-level category of their telecast, programs on their
          // own category.
          var filteredConcepts = this.Concepts.Where(element => (all || element.Telecast.TopLevelCategory == type));
          this.DisplayFilteredElements(this.viewPanels[(int)ArchiveView.Concepts], filteredConcepts);
          break;
        case ArchiveView.Programs:
          var filteredTelecasts = this.Programs.Where(element => (all || element.TopLevelCategory == type));
          this.DisplayFilteredElements(this.viewPanels[(int)ArchiveView.Programs], filteredTelecasts);
          break;
      }
    }

    /// <summary>
    /// Rebuilds the list from scratch with new panels named like those from the add callbacks, then
    /// appends one placeholder if capacity is left.
    /// </summary>
    private void DisplayFilteredElements<T>(ListPanel listPanel, IEnumerable<T> collection) where T : GameObject
    {
      listPanel.SuspendLayout();
      listPanel.Clear(true);

      foreach (T element in collection)
      {
        if (element is Concept)
        {
          ConceptPanel panel = new ConceptPanel(this.Name + (element as Concept).ObjectId, false);

          panel.Concept = element as Concept;
          listPanel.AddControl(panel);

          if (!spy)
          {
            DragDropData.EnableDrag(panel.Icon, element, this.concepts.CollectionId, DragDropEffects.Copy);
          }
        }
        else if (element is Telecast)
        {
          ProgramPanel panel = new ProgramPanel(this.Name + (element as Telecast).ObjectId, false);

          panel.Program = (element as Telecast);
          panel.Icon.ActiveChanged += (sender, e) => LayoutUtils.ModifyActive(panel.Icon.Active, panel.Icon);

          CheckProgramPanelIsActive(panel);

          listPanel.AddControl(panel);

          if (!spy)
          {
            DragDropData.EnableDrag(panel.Icon, element, this.programs.CollectionId, DragDropEffects.Copy);
          }
        }
      }

      // The placeholder marks a free slot, so none is added when the count has reached the
      // maximum.
      if (this.capacity_display.LogicValue < this.capacity_display.Max)
      {
        ItemPanel emptyItem = new ItemPanel(this.Name + "_emptyPanel" + listPanel.Name);
        listPanel.AddControl(emptyItem);
      }

      listPanel.ResumeLayout();
    }

    /// <summary>
    /// Called after a removal: when space is free, each list whose last item is not already a
    /// placeholder, or that is empty, gets one appended, including the advertisements list.
    /// </summary>
    private void EnableEmptySlots()
    {
      if (this.capacity_display.LogicValue < this.capacity_display.Max)
      {
        foreach (ListPanel panel in this.viewPanels)
        {
          if (panel.GetCount() == 0 || !this.IsEmptyPanel((ItemPanel)panel.GetLast()))
          {
            ItemPanel emptyItem = new ItemPanel(this.Name + "_emptyPanel" + panel.Name);
            panel.AddControl(emptyItem);
          }
        }
      }
    }

    /// <summary>
    /// Inserts a panel before the trailing placeholder. Example: Max 5, LogicValue 4, a concept is
    /// added; the placeholder is taken off, the concept appended, the count becomes 5, the
    /// placeholder is disposed, and the program list's trailing placeholder is removed too.
    /// </summary>
    private void ResetListPanel(List<ListPanel> list, ArchiveView view, Panel panel)
    {
      lastPanel = (ItemPanel)list[(int)view].GetLast();
      Boolean wasEmpty = this.IsEmptyPanel(lastPanel);
      if (wasEmpty)
      {
        list[(int)view].RemoveLast(false);
      }
      
      list[(int)view].AddControl(panel);
      
      // Only programs and concepts occupy archive capacity.
      if(view != ArchiveView.Advertisements)
        this.capacity_display.LogicValue += 1;

      // The advertisements list keeps its placeholder regardless of capacity since ads are
      // uncounted; other lists keep it only while space remains.
      if ((wasEmpty && view == ArchiveView.Advertisements) ||
         (wasEmpty && this.capacity_display.LogicValue < this.capacity_display.Max))
      {
        list[(int)view].AddControl(lastPanel);
      }
      else if (wasEmpty)
      {
        lastPanel.Dispose();
      }

      // Once full, trailing placeholders are also stripped from the other counted lists; the ads
      // list and the list just handled are skipped.
      if (this.capacity_display.LogicValue >= this.capacity_display.Max)
      {
        foreach (ListPanel tempPanel in this.viewPanels)
        {
          if (tempPanel != this.viewPanels[(int)ArchiveView.Advertisements] && tempPanel != this.viewPanels[(int)view]
            && tempPanel.GetCount() != 0 && this.IsEmptyPanel((ItemPanel)tempPanel.GetLast()))
          {
            tempPanel.RemoveLast(true);
          }
        }
      }
    }

    private Int32 GetMaxCapacity()
    {
      return ClientMain.App.Player.Station.GetArchiveCapacity();
    }

    /// <summary>
    /// Only the maximum is refreshed; existing placeholders are not recomputed here.
    /// </summary>
    private void OnTechTreeChanged()
    {
      this.capacity_display.Max = this.GetMaxCapacity();
    }

    /// <summary>
    /// Re-evaluates the greyed state of every program panel after the schedule changes.
    /// </summary>
    internal void OnSchedulerUpdated()
    {
      ArchivePopup.CheckTelecasts(this.viewPanels[(int)ArchiveView.Programs]);
    }

    /// <summary>
    /// Asks the server to move the inventory into the archive and plays the vacuum sound; the lists
    /// update when the collections report the change.
    /// </summary>
    private void TakeItemsFromInventory()
    {
      Message message = new MoveInventoryToArchiveMessage();
      Dispatcher.Dispatch(message);
      Seltalia.Crazytv.Client.AudioManager.PlayEffect("vacuum");
    }

    /// <summary>
    /// A panel counts as a placeholder when it is none of the three content panel types.
    /// </summary>
    private Boolean IsEmptyPanel(ItemPanel panel)
    {
      return !(panel is ProgramPanel)
        && !(panel is ConceptPanel)
        && !(panel is AdContractPanel);
    }
    #endregion

    /// <summary>
    /// Ad contracts are always accepted; anything else needs Max above LogicValue. Example: Max 20,
    /// LogicValue 20 gives false with key feedback_text_31.
    /// </summary>
    public Boolean IsAllowed(GameObject item, out String rejectionMotiveKey)
    {
      rejectionMotiveKey = String.Empty;
      Boolean allowed = item is AdvertisingContract || capacity_display.Max > capacity_display.LogicValue;
      if (!allowed)
        rejectionMotiveKey = "feedback_text_31";

      // A telecast slot must also pass its own check; that check's motive key is discarded.
      if (item is NamedDataSlot<Telecast>)
      {
        String motiv;
        return (allowed && ((NamedDataSlot<Telecast>)item).IsAllowed(item, out motiv));
      }
      return allowed;
    }

    public Form OwnerControl
    {
      get { return this; }
    }

    public static void CheckTelecasts(ListPanel itemsList)
    {
      foreach (BaseControl control in itemsList.GetItems())
      {
        if (control is ProgramPanel)
        {
          ArchivePopup.CheckProgramPanelIsActive((ProgramPanel)control);
        }
      }
    }

    /// <summary>
    /// Starts active, then goes inactive if the program appears in any schedule from the current
    /// workday onward and has not finished yet.
    /// </summary>
    public static void CheckProgramPanelIsActive(ProgramPanel panel)
    {
      panel.Icon.Active = true;
      foreach(Channel channel in ClientMain.App.Player.Station.Channels)
      {
        foreach(Schedule schedule in channel.ChannelSchedules)
        {
          if(schedule.WorkDay >= Game.Instance.Time.WorkDay)
          {
            foreach(ScheduledTelecast telecast in schedule.GetTelecastsIterator())
            {
              if(telecast.Telecast == panel.Program)
              {
                // The slot right after the telecast gives its end time. Example: 10 slots, start
                // 3, length 2 checks slot 5; a telecast running to the day's end has no such slot
                // and is treated as unfinished.
                if(telecast.StartSlot + telecast.Slots < schedule.Slots.Count)
                {
                  if(schedule.WorkDay > Game.Instance.Time.WorkDay || schedule.WorkDay == Game.Instance.Time.WorkDay 
                    && schedule.Slots[telecast.StartSlot + telecast.Slots ].Time > Game.Instance.Time.GetCurrentTimeData())
                  {
                    panel.Icon.Active = false;
                  }
                }
                else
                {
                  panel.Icon.Active = false;
                }
              }
            }
          }
        }
      }
    }
  }
}
