/*
 * Builds and drives the popup for one research room, using Miyagi controls. A left column pages
 * through tech lists by research view and shows the research slot at its foot; a right column
 * lists sabotage items with their buy timer, and is filled only when sabotage is allowed. The
 * static factory constructs the popup, then builds its panels, creates one list per view, fills
 * them and subscribes to the room's events. Dropping a tech on the slot dispatches a start
 * message. The room's update and finish events drive the slot's progress and the researchLocked
 * flag, and while that flag is set further drops are ignored and the pre-check rejects items.
 * Changes to the player's tech tree rebuild every list, and money changes recheck which icons are
 * active; the matching Dispose removes all these subscriptions.
 */
#region AUTOUSINGS

using System;
using System.Collections.Generic;

using Miyagi.Core;
using Miyagi.Events;
using Miyagi.Controls;

using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameActions;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.Client;
using Orientation = Miyagi.Core.Orientation;

#endregion

namespace Seltalia.Crazytv.MadGui {
	[Network(isNetworked = false)]
	class ResearchPopup : Popup, IPreCheck, IRoomPopup {

		#region FIELDS

		#region CONST

		private const int MIN_HEIGHT = 641;
		static readonly int MIN_WIDTH = 716;
		/// <summary>
		/// Serves both as the initial size passed to the base constructor and as MinSize; only
		/// horizontal resizing is enabled.
		/// </summary>
		static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);

		internal static readonly Padding LEFTPANEL_PADDING = new Padding(7, 0, 7, 7);
		/// <summary>
		/// Set once in the constructor because it depends on ResearchPanel.WIDTH rather than on
		/// constants alone.
		/// </summary>
		readonly int LEFTPANEL_WIDTH;

		// bottom panel
		const int BOTTOMPANEL_HEIGHT = 72;
		const int BOTTOMPANEL_WIDTH = 72;
		static readonly Size BOTTOMPANEL_SIZE = new Size(BOTTOMPANEL_WIDTH, BOTTOMPANEL_HEIGHT);
		static readonly Padding BOTTOMPANEL_PADDING = new Padding(0, 4, 0, 4);

		// right panel
		internal static readonly Padding RIGHTPANEL_PADDING = new Padding (8, 7, 8, 7);
		readonly int RIGHTPANEL_WIDTH;

		#endregion

		#region GUI ELEMENTS

		Panel leftPanel;
		Panel view_container;
		Label leftmenubar_label;

		BaseTexturedControl researchIcon;
		Label researchTitle;
		ProgressBar researchProgressbar;
		BaseTexturedControl beakerIcon;
		TimePanel researchTime;

		Panel rightPanel;
		Label sabotageTitle;
		ProgressBar sabotageProgressbar;
		BaseTexturedControl bombIcon;
		TimePanel sabotageTime;
		
		/// <summary>
		/// One list per ResearchView, indexed by the enum's integer value, so the list order must
		/// match the enum order.
		/// </summary>
		List<ListPanel> viewPanels;
		/// <summary>
		/// The list currently placed in view_container; it is null briefly while ChangeView falls
		/// back from a disallowed sabotage view.
		/// </summary>
		ListPanel activeView;
		/// <summary>
		/// Stays null when sabotage is not allowed, as do sabotageTime, sabotageProgressbar,
		/// sabotageTitle and bombIcon.
		/// </summary>
		ListPanel sabotageList;

		#endregion

		#region TECH-RELATED FIELDS

		ResearchRoom room;
		/// <summary>
		/// Set by ResearchUpdate once the room reports a current tech and cleared only by
		/// ResearchFinished; FillSlot and IsAllowed both check it.
		/// </summary>
		bool researchLocked;
		private ResearchView view = ResearchView.Rooms;

		public PopupType PopupType
		{
			get { return PopupType.Research; }
		}

		public ResearchView View
		{
			get { return view; }
			// Only a different value triggers ChangeView, so an arrow that lands on the current
			// view does nothing.
			private set {
					if (value != view)
						ChangeView(value);
			}
		}

		#endregion

		#endregion

		#region METHODS

		#region INITIALISATION

		/// <summary>
		/// The constructor is private, so this factory is the one place where InitializePopup runs,
		/// after the width fields have been set.
		/// </summary>
		public static ResearchPopup CreatePopup(string name, ResearchRoom room)
		{
			ResearchPopup popup = new ResearchPopup(name, MAIN_MATERIAL, MIN_SIZE, room);
			popup.InitializePopup();
			return popup;
		}

		private ResearchPopup(string name, string material, Size size, ResearchRoom room)
			: base(name, material, size)
		{
			// With the left padding of 7,0,7,7 this is ResearchPanel.WIDTH + 7 + 2*7 + 16, that is
			// ResearchPanel.WIDTH + 37.
			int leftpanelwidth = ResearchPanel.WIDTH + LEFTPANEL_PADDING.Left + 2 * LEFTPANEL_PADDING.Right + 16;
			LEFTPANEL_WIDTH = leftpanelwidth;

			// The right column is 292 plus the item panel's horizontal margin plus 8 for the left
			// padding; the next line adds 8 more for the right padding.
			int rightpanelwidth = 292 + ItemPanel.MARGIN.Horizontal + RIGHTPANEL_PADDING.Left;
			RIGHTPANEL_WIDTH = rightpanelwidth + RIGHTPANEL_PADDING.Right;

			MinSize = MIN_SIZE;
			ResizeMode = ResizeModes.CanResizeHorizontally;
			
			this.room = room;
			
			// These subscriptions target the local player's station, not this room's station, and
			// Dispose removes them.
			ClientMain.App.Player.Station.TechTree.OnTechTreeChanged += OnTechTreeChanged;
			ClientMain.App.Player.Station.OnMoneyChanged += OnMoneyChanged;
		}

		protected override void InitializePopup()
		{
			SuspendLayout();

			InitializeLeftPanel();
			InitializeRightPanel();
				
			Controls.Add(leftPanel);
			Controls.Add(rightPanel);
			ResumeLayout();

			// The lists must exist before ChangeView and PopulateTechPanels, which index into
			// viewPanels; ChangeView also needs the label and container built by the panel
			// initialisers above.
			viewPanels = ViewUtils.InitViews<ResearchView>(Name, false, 140);

			ChangeView(ResearchView.Rooms);
			PopulateTechPanels();
			PopulateSabotageItems();

			room.ResearchFinished += ResearchFinished;
			room.GuiUpdateRequired += ResearchUpdate;
			room.GuiUpdateRequired += SabotageUpdate;

			// Starts the sabotage timer display at the room's full buy time until SabotageUpdate
			// refreshes it.
			if(GameSettings.Instance.IsSabotageAllowed)
				sabotageTime.Time = new TimeData(0, room.SabotageBuyTimerMax);
		}

		void InitializeLeftPanel()
		{
			leftPanel = new Panel(Name+"_LeftPanel");
			leftPanel.Width = LEFTPANEL_WIDTH;
			leftPanel.Dock = DockStyle.Left;
			leftPanel.SuspendLayout();

			Panel leftMainPanel = LayoutUtils.CreateStandardContainer(Name + "_leftMainPanel", false);
			leftMainPanel.Dock = DockStyle.Fill;
			leftMainPanel.Padding = LEFTPANEL_PADDING;
			leftMainPanel.Margin = Padding.Zero;

			// top placeholder
			#region top placeholder
			Panel viewSelection = LayoutUtils.CreateMenubar(leftPanel.Name, DockStyle.Top, false);
			
			// The arrows set View through its property, so ChangeView runs only when the computed
			// view differs.
			LayoutUtils.CreateArrows(viewSelection.Name, 
				() => View = ViewUtils.PreviousView<ResearchView>(View),
				() => View = ViewUtils.NextView<ResearchView>(View), out Button prev, out Button next);

			leftmenubar_label = new Label(viewSelection.Name + "_Label")
			{
				Dock = DockStyle.Fill,
				TextSchemeName = "bigBlueFont",
				TextElement = { Alignment = TextAlignment.Center },
				Text = GuiMgr.Loc["research_employees"]
			};
			viewSelection.Controls.Add(leftmenubar_label);
			viewSelection.Controls.Add(prev);
			viewSelection.Controls.Add(next);
			#endregion

			// bottom placeholder
			#region bottom placeholder
			Panel infoButtonArea =  LayoutUtils.CreateMenubar(leftPanel.Name, DockStyle.Bottom, false);
			#endregion

			view_container = LayoutUtils.CreateStandardContainer(leftMainPanel.Name, false);
			view_container.Padding = Padding.Zero;
			view_container.Dock = DockStyle.Fill;
			view_container.Border.Size = BorderSize.Zero;

			// left bottom panel
			#region left bottom panel

			Panel bottomPanel = new Panel(Name + "_researchBottomPanel", "ItemPanel_Highlighted", BOTTOMPANEL_SIZE)
			{
				Dock = DockStyle.Bottom,
				Padding = BOTTOMPANEL_PADDING,
			};

			// pos moves step by step: (16,0) for the icon, (88,0) for the title, (88,48) for the
			// progress bar, (264, 16 + bar height) for the beaker and (301, 26 + bar height) for
			// the time label.
			Position pos = Position.Zero;
			pos.Offset(16, 0);
			researchIcon = new BaseTexturedControl(Name + "_researchIcon", "Blank_Icon_Blue", Constants.ICON_SIZE)
			{ 
				Position = pos 
			};
			// The slot accepts only dropped Tech objects, which go to FillSlot.
			DragDropData.EnableDrop(researchIcon, FillSlot, this, typeof(Tech));
			// Dragging the slot carries no data; when the drag completes, the callback from
			// disposeComplete aborts the research and deletes this popup.
			DragDropData.EnableDrag(researchIcon, null, null, DragDropEffects.Move, disposeComplete(this));
			
			pos.Offset(72, 0);
			researchTitle = new Label(Name + "_researchTitleLabel")
			{
				AutoSize = true,
				TextSchemeName = "bigWhiteFont",
				TextElement = { Alignment = TextAlignment.Left },
				Position = pos,
				Text = string.Empty,
			};
			pos.Offset(0, 48);
			researchProgressbar = new ProgressBar(Name + "_researchProgressBar", "YellowBar", Constants.PROGRESSBAR_SIZE)
			{
				Width = 170,
				Position = pos,
				Bar = { Orientation = Orientation.Horizontal, Offset = Constants.PROGRESSBAR_FILLOFFSET },
				Border = { Size = Constants.PROGRESSBAR_BORDERSIZE },
			};
			pos.Offset(176, -32 + researchProgressbar.Height);
			beakerIcon = new BaseTexturedControl(Name + "_beakerIcon", "Research_Beaker_Small", Constants.SMALLICON_SIZE)
			{
				Position = pos,
			};
			pos.Offset(37, 10);
			researchTime = new TimePanel(Name + "_researchTime", string.Empty)
			{
				TextSchemeName = "mediumWhiteFont",
				Position = pos,
				Time = new TimeData(0, 0),
			};

			bottomPanel.Controls.Add(researchIcon);
			bottomPanel.Controls.Add(researchTitle);
			bottomPanel.Controls.Add(researchProgressbar);
			bottomPanel.Controls.Add(beakerIcon);
			bottomPanel.Controls.Add(researchTime);
			#endregion

			leftMainPanel.Controls.Add(view_container);
			leftMainPanel.Controls.Add(bottomPanel);

			leftPanel.Controls.Add(leftMainPanel);
			leftPanel.Controls.Add(viewSelection);
			leftPanel.Controls.Add(infoButtonArea);

			leftPanel.ResumeLayout();

			// settings
			OverlayUtils.SetSingleLineOverlay(beakerIcon, "overlay_research_timeleft");
		}

		void InitializeRightPanel()
		{
			rightPanel = new Panel(Name + "_rightPanel");
			rightPanel.SuspendLayout();
			
			Panel rightMainPanel = LayoutUtils.CreateStandardContainer(Name + "_rightMainPanel", true);
			rightMainPanel.Dock = DockStyle.Fill;
			rightMainPanel.Padding = RIGHTPANEL_PADDING;
			rightMainPanel.Margin = Padding.Zero;
			
			// top-space
			Panel topspaceRight = LayoutUtils.CreateMenubar(rightPanel.Name, DockStyle.Top, true);
			Label topDesc_Right = new Label(topspaceRight.Name + "_Label")
			{
				Dock = DockStyle.Fill,
				TextSchemeName = "bigBlueFont",
				TextElement = { Alignment = TextAlignment.Center },
				Text = GameSettings.Instance.IsSabotageAllowed ? GuiManager.Singleton.Loc["sabotages"] : ". . .",
			};

			Button close = LayoutUtils.CreateCloseButton(this);

			topspaceRight.Controls.Add(topDesc_Right);
			topspaceRight.Controls.Add(close);

			// bottom-space
			Panel infoButtonArea = LayoutUtils.CreateMenubar(rightPanel.Name, DockStyle.Bottom, true);

			// Without sabotage the right column keeps only its menubars and an empty main panel,
			// and all sabotage fields stay null.
			if (GameSettings.Instance.IsSabotageAllowed)
			{
				// mainview
				sabotageList = new ListPanel(Name + "_saboList")
				{
					ElementHeight = 70,
					Dock = DockStyle.Fill,
				};

				// bottom-sheet
				#region BOTTOMSHEET
				Panel bottomSheet = new Panel(Name + "_researchBottomPanelright", "ItemPanel_Highlighted", BOTTOMPANEL_SIZE)
				{
					Dock = DockStyle.Bottom,
					Padding = BOTTOMPANEL_PADDING,
					Width = 292
				};

				Position pos = Position.Zero;
				// Indents the title by a seventh of the 292 sheet width, about 41.
				pos.Offset(bottomSheet.Width / 7, 0);
				sabotageTitle = new Label(Name + "_sabotageTitleLabel")
				{
					AutoSize = true,
					TextSchemeName = "bigWhiteFont",
					TextElement = { Alignment = TextAlignment.Left },
					Position = pos,
					Text = "Sabotage-Timer",
				};

				// Aligned vertically with the research bar in the left column, so the left panel
				// must be initialised first.
				sabotageProgressbar = new ProgressBar(Name + "_sabotageProgressBar", "YellowBar", Constants.PROGRESSBAR_SIZE)
				{
					Width = 140,
					Position = new Position(sabotageTitle.Position.X, researchProgressbar.Position.Y),
					Bar = { Orientation = Orientation.Horizontal, Offset = Constants.PROGRESSBAR_FILLOFFSET },
					Border = { Size = Constants.PROGRESSBAR_BORDERSIZE },
				};
				pos = Position = new Position(sabotageProgressbar.Position.X + sabotageProgressbar.Width + 8, beakerIcon.Position.Y);

				bombIcon = new BaseTexturedControl(Name + "bombIcon", "Research_Bomb_Small", Constants.SMALLICON_SIZE)
				{
					Position = pos
				};
				
				pos.Offset(37, 10);
				sabotageTime = new TimePanel(Name + "_sabotageTime", string.Empty)
				{
					TextSchemeName = "mediumWhiteFont",
					Position = pos,
					Time = new TimeData(0, 0),
				};

				bottomSheet.Controls.Add(sabotageTitle);
				bottomSheet.Controls.Add(sabotageProgressbar);
				bottomSheet.Controls.Add(bombIcon);
				bottomSheet.Controls.Add(sabotageTime);

				#endregion

				// finish main layout
				rightMainPanel.Controls.Add(sabotageList);
				rightMainPanel.Controls.Add(bottomSheet);

				OverlayUtils.SetDescriptionOverlay(bombIcon, "overlay_research_sabotagetimer");
			}

			// finish right panel
			rightPanel.Controls.Add(rightMainPanel);
			rightPanel.Controls.Add(topspaceRight);
			rightPanel.Controls.Add(infoButtonArea);

			rightPanel.Width = RIGHTPANEL_WIDTH;
			rightPanel.Dock = DockStyle.Right;
			rightPanel.ResumeLayout();
		}

		private void TryAddTech(TechData.TechType techType, ResearchView researchView)
		{
			// Techs missing from the room's station tree are skipped, so a visible tech may not
			// appear in any list.
			Tech tech = room.ElevatorStation.TechTree.getTech(techType);
			if (tech != null)
				AddTech(tech, viewPanels[(int)researchView], null);
		}

		private void PopulateTechPanels()
		{
			// Each visible tech's string value picks its list; unknown strings fall into the
			// Management view.
			foreach(var data in Game.Instance.TechData.VisibleTechs)
				TryAddTech(data.Key, GetResearchViewFromString(data.Value));
		}

		private void PopulateSabotageItems()
		{
			// Sabotage items are read only when the room's station is a Station; otherwise the
			// sabotage list stays empty.
			if (room.ElevatorStation is Station)
			{
				Station station = room.ElevatorStation as Station;
				foreach (var item in station.SabotageList)
					AddSabotage(item);
			}
		}

		#endregion

		#region DISPOSING

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ClientMain.App.Player.Station.TechTree.OnTechTreeChanged -= OnTechTreeChanged;
				ClientMain.App.Player.Station.OnMoneyChanged -= OnMoneyChanged;

				// The active view is still a child of view_container, so it is skipped here while
				// the hidden lists are disposed directly.
				foreach (ListPanel panel in viewPanels)
				{
					if (activeView != panel)
						panel.Dispose();
				}
				viewPanels.Clear();

				OverlayToolTip.RemoveOverlays(beakerIcon, researchIcon, bombIcon);

				DragDropData.ClearDrag(researchIcon);
				DragDropData.ClearDrop(researchIcon);

				room.GuiUpdateRequired -= ResearchUpdate;
				room.ResearchFinished -= ResearchFinished;
				room.GuiUpdateRequired -= SabotageUpdate;
			}
			base.Dispose(disposing);
		}

		#endregion

		#region EVENTHANDLER

		private void SelectCurrentResearch(object sender, MouseEventArgs e)
		{
			// Ignores every button except the one the input manager uses for grabbing.
			if (e.MouseButton != GuiMgr.InputManager.GrabbingMouseButton)
				return;

			// Clears the selection mask on every research panel in every list, then marks the
			// panel whose icon was pressed; each item is cast to ResearchPanel because only
			// AddTech fills these lists.
			foreach (var list in viewPanels)
			{
				foreach (var panelItem in list.GetItems())
				{
					((ResearchPanel)panelItem).MaskMaterial = "Research_Mask_Blank";
					if (((ResearchPanel)panelItem).Icon == (sender as BaseTexturedControl))
					{
						((ResearchPanel)panelItem).MaskMaterial = "Research_Mask_Selected";
					}
				}
			}
		}

		#endregion

		#region COMMAND
		private void ChangeView(ResearchView newView)
		{
			SuspendLayout();

			// The old list is detached before the new one is added, so only one list sits in the
			// container at a time.
			if (activeView != null)
				view_container.Controls.Remove(activeView);

			switch (newView)
			{
				case ResearchView.Rooms:
				activeView = viewPanels[(int)ResearchView.Rooms];
				leftmenubar_label.Text = GuiMgr.Loc["research_rooms"];
				break;

				case ResearchView.Management:
				activeView = viewPanels[(int)ResearchView.Management];
				leftmenubar_label.Text = GuiMgr.Loc["research_management"];
				break;

				case ResearchView.Programs:
				activeView = viewPanels[(int)ResearchView.Programs];
				leftmenubar_label.Text = GuiMgr.Loc["research_programs"];
				break;

				case ResearchView.Employees:
				activeView = viewPanels[(int)ResearchView.Employees];
				leftmenubar_label.Text = GuiMgr.Loc["research_employees"];
				break;	

				case ResearchView.Sabotages:
				// Sabotage view is unreachable when disabled: if Rooms was showing it jumps to
				// Employees, otherwise to Rooms. Layout is resumed first to balance the suspend,
				// and activeView is nulled because it was already removed, so the recursive call
				// skips a second removal.
				if (!GameSettings.Instance.IsSabotageAllowed)
				{
					ResumeLayout();
					var view = activeView == viewPanels[(int)ResearchView.Rooms] ? ResearchView.Employees : ResearchView.Rooms;
					activeView = null;
					ChangeView(view);
					return;
				}
				activeView = viewPanels[(int)ResearchView.Sabotages];
				leftmenubar_label.Text = GuiMgr.Loc["research_sabotages"];
				break;
			}

			if (activeView != null)
				view_container.Controls.Add(activeView);

			// Stored after the switch, so in the fallback case above the view ends as the
			// fallback, not Sabotages.
			view = newView;
			ResumeLayout();

			// Gives mouse-wheel scrolling to the newly shown list.
			ScrollUtils.SetWheelFocus(activeView);
		}

		#endregion

		#region TECH2GUIADAPTER
		private void AddTech(Tech tech, ListPanel listPanel, DragDropId collectionId)
		{
			ResearchPanel panel = new ResearchPanel(Name + tech.Name, string.Empty, tech);
			panel.Icon.MousePressed += SelectCurrentResearch;
			listPanel.AddControl(panel);

			// Icons drag their Tech with a Move effect, which the slot's drop handler accepts.
			DragDropData.EnableDrag(panel.Icon, tech, collectionId, DragDropEffects.Move);
			
			panel.Icon.ActiveChanged += delegate {
				LayoutUtils.ModifyActive(panel.Icon.Active, panel.Icon);
			};

			// INITIALIZE
			CheckIsTechIconActive(panel);

			// Marks the panel of the tech the room is already researching when the list is built.
			if(panel.Tech == room.CurrentResearchTech)
				panel.Mask.MaterialSchemeName = "Research_Mask_Selected";
		}

		private void AddSabotage(Sabotage sabotage)
		{
			if (!GameSettings.Instance.IsSabotageAllowed)
				return;

			SabotagePanel panel = new SabotagePanel(Name + sabotage.ObjectId) { Sabotage = sabotage };
			sabotageList.AddControl(panel);
			// Sabotage icons drag with a Link effect carrying the Sabotage object itself.
			DragDropData.EnableDrag(panel.Icon, sabotage, null, DragDropEffects.Link);
			panel.Icon.ActiveChanged += delegate {
				LayoutUtils.ModifyActive(panel.Icon.Active, panel.Icon);
			};

			// INITIALIZE
			CheckIsSabotageIconActive(panel);
		}

		/// <summary>
		/// Only updates the slot display and sends the start request; researchLocked is set later
		/// by ResearchUpdate once the room reports a current tech.
		/// </summary>
		private void FillSlot(object obj)
		{
			if (researchLocked)
				return;

			Tech tech = (Tech)obj;

			researchIcon.MaterialSchemeName = tech.IconMaterial;
			researchTitle.Text = tech.Title;
			researchTime.Time = new TimeData(0, tech.BuildTimeInMinutes);
			Dispatcher.Dispatch(new StartResearchMessage(room, tech));
			AudioManager.PlayEffect("sciencestart");

			OverlayToolTip tooltip = GuiManager.Singleton.DefaultGui.ToolTip as OverlayToolTip;
			// The overlay is built lazily, only when the tooltip is first needed.
			Func<Overlay> overlayDef = () => TechOverlay.CreateOverlay(tech.Name + "_Overlay", tech);
			tooltip.SetLazyToolTip(researchIcon, overlayDef);
		}

		private void SabotageUpdate()
		{
			if (!GameSettings.Instance.IsSabotageAllowed)
				return;

			sabotageProgressbar.Max = room.SabotageBuyTimerMax;
			// The bar fills as the timer counts down: with a maximum of 60 and 15 remaining it
			// shows 45.
			sabotageProgressbar.Value = room.SabotageBuyTimerMax - room.SabotageBuyTimer;
			sabotageTime.Time = new TimeData(0, room.SabotageBuyTimer);
			// At zero the bar is emptied rather than shown full, matching the point where sabotage
			// icons can become active.
			if (room.SabotageBuyTimer == 0)
				sabotageProgressbar.Value = 0;

			foreach(var item in sabotageList.GetItems())
			{
				if (item is SabotagePanel)
					CheckIsSabotageIconActive(item as SabotagePanel);
			}
		}

		private void ResearchUpdate()
		{
			// Nothing changes while no tech is being researched, so the slot keeps whatever
			// FillSlot or ResearchFinished last set.
			if (room.CurrentResearchTech != null)
			{
				researchLocked = true;
				researchProgressbar.Max = room.CurrentResearchTech.BuildTimeInMinutes;
				researchProgressbar.Value = room.CurrentResearchTech.BuildTimeInMinutes - room.ResearchTimer;
				researchTime.Time = new TimeData(0, room.ResearchTimer);
				researchIcon.MaterialSchemeName = room.CurrentResearchTech.IconMaterial;
			}
			
		}

		/// <summary>
		/// The returned callback ignores the control it receives and acts on the given popup.
		/// </summary>
		private static Action<BaseControl> disposeComplete(ResearchPopup self)
		{
			return a =>
				{
					self.RemoveTech();
				};
		}

		private void RemoveTech()
		{
			Dispatcher.Dispatch(new AbortResearchMessage(room));
			ClientMain.ModeGame.DeletePopup(this);
		}
		
		/// <summary>
		/// Resets the slot to its blank icon and unlocks it, so a new tech can be dropped;
		/// OnTechTreeChanged also calls this, which plays the finish sound.
		/// </summary>
		private void ResearchFinished()
		{
			researchIcon.MaterialSchemeName = "Blank_Icon_Blue";
			researchTitle.Text = string.Empty;
			researchProgressbar.Value = 0;
			researchLocked = false;
			AudioManager.PlayEffect("sciencefinish");
		}

		private void CheckIsTechIconActive(ResearchPanel panel)
		{
			// An icon is active only when its tech has a successor, is enabled, the money suffices
			// for the successor and no other research room is working on the same tech type.
			panel.Icon.Active = panel.Tech.HasSuccessor() && panel.Tech.IsEnabled() && panel.Tech.EnoughMoneyForSuccessor() && !IsInProgress(panel.Tech);
		}
		
		private bool IsInProgress(Tech tech)
		{
			// Scans only the rooms on this room's station floor, skips this room and checks rooms
			// whose type id is "research", casting them to ResearchRoom.
			foreach(Room r in room.ElevatorStation.Floor.Rooms)
			{
				if (r.RoomTypeId == "research" && r != room && ((ResearchRoom)r).CurrentResearchTech != null && ((ResearchRoom)r).CurrentResearchTech.TechType == tech.TechType)
					return true;
			}
			return false;
		}

		private ResearchView GetResearchViewFromString(string view)
		{
			switch (view)
			{
				case "rooms":
					return ResearchView.Rooms;

				case "management":
					return ResearchView.Management;

				case "programs":
					return ResearchView.Programs;

				case "employees":
					return ResearchView.Employees;

				case "sabotages":
					return ResearchView.Sabotages;
			}
			// Any other string, including null, maps to Management.
			return ResearchView.Management;
		}

		private void CheckIsSabotageIconActive(SabotagePanel panel)
		{
			// A sabotage can be bought only once the room's buy timer has reached zero and the
			// player's money covers its price.
			panel.Icon.Active = (room.SabotageBuyTimer == 0 && ClientMain.App.Player.Station.Money >= panel.Sabotage.Price);
		}

		public void OnTechTreeChanged()
		{
			foreach (ListPanel panel in viewPanels)
			{
				// Clears every list and the sabotage list, then refills them from the current tree
				// and resets the slot.
				panel.Clear(false);
			}
			if(sabotageList != null)
				sabotageList.Clear(false);
			PopulateTechPanels();
			PopulateSabotageItems();
			ResearchFinished();
		}

		public void OnMoneyChanged()
		{
			foreach (ListPanel listpanel in viewPanels)
			{
				// Rechecks only the active state of existing icons; the lists are not rebuilt.
				if (listpanel != null)
				{
					foreach (BaseControl item in listpanel.GetItems())
					{
						if (item is ResearchPanel)
							CheckIsTechIconActive(item as ResearchPanel);
					}
				}
			}

			// sabotageList exists only when sabotage is allowed, so this guard also keeps the loop
			// from reaching a null list.
			if (GameSettings.Instance.IsSabotageAllowed)
			{
				foreach (BaseControl item in sabotageList.GetItems())
				{
					if (item is SabotagePanel)
						CheckIsSabotageIconActive(item as SabotagePanel);
				}
			}
		}

		#endregion

		#endregion

		#region ROOM_GUI

		public override void SimulationUpdate()
		{
			base.SimulationUpdate();

			// sabotageTime is created only when sabotage is allowed, so the null check skips the
			// refresh otherwise.
			if (sabotageTime != null)
			{
				sabotageTime.Time = new TimeData(0, room.SabotageBuyTimer);
			}
		}

		/// <summary>
		/// Rejects every item while research is locked, giving the feedback key; otherwise it
		/// accepts and the key is empty.
		/// </summary>
		public bool IsAllowed(GameObject item, out string rejectionMotiveKey)
		{
			rejectionMotiveKey = "";
			if (researchLocked)
			{
 				rejectionMotiveKey = "feedback_text_16";
			}
			return (!researchLocked);
		}

		public Miyagi.Controls.Form OwnerControl
		{
			get { return this; }
		}

		#endregion

	}
}
