/*
 * Builds the news-room popup, where the player drags news snippets from an archive list into three
 * slots, pays for each one, and watches the star bars fill as quality rises. CreatePopup assembles
 * it. It starts a production through the dispatcher when the room has none, binds the snippet pool
 * to the archive list, and wires drag and drop on the three slots only while the production is
 * untouched. SlotChecker and FillSnippetSlot both refuse changes once the production has points or
 * quality. SimulationUpdate then refreshes the stars, shows the finished news in the bottom panel
 * once quality exists, and locks the slots once points accrue. The production-change and
 * money-change handlers registered in CreatePopup are removed again in Dispose.
 */
using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameSystem.Types;


namespace Seltalia.Crazytv.MadGui
{
	[Network( isNetworked = false )]
	public class NewsPopup : ProductionPopup, IRoomPopup
	{		
		private const int MIN_WIDTH = 810;
		private const int MIN_HEIGHT = 560;
		public const string CLOCKBAR_MATERIAL = "ClockBar";
		public const string CLOCKBUTTON_MATERIAL = "ClockButton";
		private const int EMPLOYEE_PANELS = 2;
		private const int EMPLOYEEPANELS_PER_ROW = 1;
		private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);
        /// <summary>
        /// One role per employee panel, so its length matches EMPLOYEE_PANELS.
        /// </summary>
        private static readonly GenderRole[] EMPLOYEES_ROLES = new GenderRole[]{new GenderRole(JobType.Newscaster), new GenderRole(JobType.Newscaster)};
		/// <summary>
		/// Static and shared by every popup; AddNews appends it to panel names so each
		/// NewsfeedPanel gets a distinct name, even when the same snippet is added again.
		/// </summary>
		private static int IDCounter = 0;
			
		/// <summary>
		/// Drop pre-check bound to one slot index; it gives a rejection key only for the cases the
		/// player is told about.
		/// </summary>
		private class SlotChecker : IPreCheck
		{
			private NewsPopup parent;
			private int index;
			internal SlotChecker(NewsPopup popup, int index)
			{
				this.parent = popup;
				this.index = index;
			}

			/// <summary>
			/// No production gives false with an empty key. Points or quality above zero give
			/// "feedback_text_26". A RepeteadTarget result from CheckSnippet gives
			/// "feedback_text_25". Any other result that is not Success rejects with an empty key.
			/// </summary>
			public bool IsAllowed(GameObject item, out string rejectionMotiveKey)
			{
				rejectionMotiveKey = string.Empty;
				if(parent.Room.Production == null)
				{
					return false;
				}
				if(parent.Room.Production.Points > 0 || parent.Room.Production.CurrentQuality > 0)
				{
					rejectionMotiveKey = "feedback_text_26";
					return false;
				}
				// The cast assumes the room's production is a NewsProduction; a non-snippet item
				// reaches CheckSnippet as null.
				NewsCheckResult result = ((NewsProduction)parent.Room.Production).News.CheckSnippet(item as NewsSnippet, index);
				if(result == NewsCheckResult.RepeteadTarget)
				{
					rejectionMotiveKey = "feedback_text_25";
					return false;
				}
				return result == NewsCheckResult.Success;
			}
			public Form OwnerControl
			{
				get{ return parent;}
			}
		}

		/// <summary>
		/// One checker per slot index 0, 1 and 2, created in the constructor so they exist before
		/// CreatePopup passes them to EnableDrop.
		/// </summary>
		private SlotChecker check1;
		private SlotChecker check2;
		private SlotChecker check3;
		private GameObjectList<NewsSnippet> newsSnippet;
		/// <summary>
		/// Room is assigned before anything else because the checkers, RefreshMiddleArea and
		/// SimulationUpdate all read popup.Room.
		/// </summary>
		public static NewsPopup CreatePopup( string name, NewsRoom room )
		{
			NewsPopup popup = new NewsPopup( name, MAIN_MATERIAL, MIN_SIZE ); 
			popup.Room = room;
			popup.InitializePopup();
			popup.MiddleMenubarLabel.Text = string.Empty;
			popup.RightMenubarLabel.Text = string.Empty;
			popup.Menubar_OrderSwitch.Enabled = false;
			popup.Menubar_OrderSwitch.Visible = false;
			// If Room.Production is still null after the dispatch, the condition below is true and
			// the slots become droppable; the checkers then reject drops until a production
			// exists.
			if(room.CurrentProduction == null )
			{
				StartProductionMessage msg = 
						new StartProductionMessage(room, 6);
				Dispatcher.Dispatch( msg );
			}
			
			// Assigning through the NewsSnippet setter runs AddNews for the pool's snippets, which
			// fills the archive list.
			popup.NewsSnippet = News.SnippetPool.Snippets;
			NewsProductionArea area = popup.productionArea as NewsProductionArea;
			
			// Slots get drag and drop only while the production is null or has zero points and
			// zero quality; an opened production already under way shows read-only slots.
			if(popup.Room.Production == null || (popup.Room.Production.Points == 0 && popup.Room.Production.CurrentQuality == 0))
			{
				DragDropData.EnableDrop(area.FirstPanel.Icon, 
					(obj) => popup.FillSnippetSlot(obj, 0), popup.check1, 
					new Type[]{typeof(NewsSnippet)});

				// The data argument is the panel's snippet at setup time, but the removal lambda
				// reads the panel's snippet when it runs, so it removes whatever the slot holds
				// then.
				DragDropData.EnableDrag( area.FirstPanel.Icon, area.FirstPanel.NewsSnippet,
				                        null, DragDropEffects.Remove, 
				                        o => popup.RemoveNews(area.FirstPanel.NewsSnippet));
				DragDropData.EnableDrop( area.SecondPanel.Icon, 
				                        obj=>popup.FillSnippetSlot( obj, 1 ), popup.check2, new Type[] { typeof(NewsSnippet)} );
				DragDropData.EnableDrag( area.SecondPanel.Icon, area.SecondPanel.NewsSnippet, 
				                        null, DragDropEffects.Remove, 
				                        o=>popup.RemoveNews( area.SecondPanel.NewsSnippet ) );
				DragDropData.EnableDrop( area.ThirdPanel.Icon, 
				                        obj=>popup.FillSnippetSlot( obj, 2 ), popup.check3, new Type[] { typeof(NewsSnippet)} );
				DragDropData.EnableDrag( area.ThirdPanel.Icon, area.ThirdPanel.NewsSnippet, 
				                        null, DragDropEffects.Remove,  
				                        o=>popup.RemoveNews( area.ThirdPanel.NewsSnippet ) );
			}
			popup.SetControlFromPause();
			
			popup.RefreshMiddleArea();
            
			
			// InitializeEmployees rebuilds the employee panels on every production change; Dispose
			// unregisters it.
			room.RegisterProductionChange(popup.InitializeEmployees);
			// Keeps archive icons in step with affordability; Dispose unsubscribes it.
			ClientMain.App.gameState.GetLocalPlayer().Station.OnMoneyChanged += popup.OnMoneyChanged;
			// One immediate update so the star bars show the current state before the first
			// simulation tick.
			popup.SimulationUpdate();
			return popup;
		}
		/// <summary>
		/// Copies the production's news into the slot panels. index counts every entry, including
		/// nulls, so entry 1 always maps to SecondPanel; null entries leave their panel unchanged,
		/// and entries past 2 are ignored.
		/// </summary>
		private void RefreshMiddleArea()
		{
			NewsProduction prod = Room.Production as NewsProduction;
			if(prod == null)
			{
				return;
			}
			NewsProductionArea area = productionArea as NewsProductionArea;
			
			int index = -1;
			foreach(NewsSnippet snippet in prod.News.GetEnumerator())
			{
				index ++;
				if(snippet == null)
				{
					continue;
				}
				switch(index)
				{
					case 0:
						area.FirstPanel.NewsSnippet = snippet;
						break;
					case 1:
						area.SecondPanel.NewsSnippet = snippet;
						break;
					case 2:
						area.ThirdPanel.NewsSnippet = snippet;
						break;
				}
			}
			CreateNews(prod);
			// Update runs only once the popup is attached to a Gui.
			if(this.Gui != null)
			{
				Update();
			}
		}

		private NewsPopup(string name, string material, Size size) : base(name, material, size)
		{
			MinSize = size;
			check1 = new SlotChecker(this, 0);
			check2 = new SlotChecker(this, 1);
			check3 = new SlotChecker(this, 2);
		}

		public PopupType PopupType
		{
			get{ return PopupType.News;}
		}
		
		/// <summary>
		/// The setter hands the old and new collections to CollectionUtils.SetCollection, with
		/// AddNews and RemoveNews as the per-item callbacks; Dispose passes null through the same
		/// path.
		/// </summary>
		public GameObjectList<NewsSnippet> NewsSnippet
		{
			get{ return newsSnippet; }
			set{ CollectionUtils.SetCollection(ref newsSnippet, value, AddNews, RemoveNews); }
		}
		
		protected override bool hasLeftPanel()
        {
            return true;
        }
		protected override int GetLeftPanelWidth()
        {
            return Constants.LEFTPANEL_WIDTH;
        }
        protected override ListPanel InitializeListArea()
        {
            var listArea =LayoutUtils.CreateListContainer( Name , 68 , false);
            return listArea;
        }
		protected override ProductionArea InitializeProductionArea()
		{
			ProductionArea area = new NewsProductionArea(Name + "_FilmDetail" ,"MiddlePanel");
            return area;
		}
		protected override Panel InitializeEmployeesArea()
		{
            return CreateEmptyEmployeesArea( this, Name,EMPLOYEEPANELS_PER_ROW, out employees);
		}
		
        /// <summary>
        /// Replaces the employee area outright: it removes and disposes the old panel, rebuilds it
        /// from the production's current WorkerSlots, and reinserts it docked at the top of
        /// rightPanel. Layout is suspended so the panel reflows once.
        /// </summary>
        private void InitializeEmployees()
        {
        	List<WorkerSlot> currentEmployees;
        	Room.Production.GetEmployees(out currentEmployees);
		
	        SuspendLayout();
			rightPanel.Controls.Remove(employeesArea);		
	        employeesArea.Dispose();

           employeesArea = CreateEmployeesArea(this, Name, EMPLOYEE_PANELS, EMPLOYEEPANELS_PER_ROW,EMPLOYEES_ROLES, currentEmployees, out employees);
	        employeesArea.Dock = Miyagi.Core.DockStyle.Top;
	        rightPanel.Controls.Insert(0,employeesArea  );
	
	        ResumeLayout();
        }		
		/// <summary>
		/// Releases the snippet collection and both event registrations. The money handler is
		/// removed only when the game state, local player and station all exist, so disposal during
		/// shutdown does not dereference a null.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing == true)
			{
				CollectionUtils.SetCollection(ref newsSnippet, null, AddNews, RemoveNews);
				if(Room != null)
				{
					(Room as NewsRoom).UnregisterProductionChange(InitializeEmployees);
				}
				if(ClientMain.App.gameState != null && ClientMain.App.gameState.GetLocalPlayer() != null && ClientMain.App.gameState.GetLocalPlayer().Station != null)
				{
					ClientMain.App.gameState.GetLocalPlayer().Station.OnMoneyChanged -= OnMoneyChanged;
				}
			}
			base.Dispose( disposing );
		}		
		
		/// <summary>
		/// Creates the archive entry for one snippet. Its icon follows its Active flag through
		/// ModifyActive, its Active flag starts from the player's money, and it can be dragged out
		/// under the collection's id.
		/// </summary>
		private void AddNews(NewsSnippet newsSnippet)
		{
			NewsfeedPanel panel = new NewsfeedPanel(Name + (newsSnippet.NameId) + (IDCounter ++));
			panel.NewsSnippet = newsSnippet;
			System.Action<BaseControl> action = (sender)=>
			{
				LayoutUtils.ModifyActive(panel.Icon.Active, panel.Icon);
			};
			panel.Icon.ActiveChanged += (sender, e)=>action(panel.Icon);
			CheckActiveStatus(panel);
			DragDropData.EnableDrag(panel.Icon, newsSnippet, NewsSnippet.CollectionId, DragDropEffects.Remove );
			
			archiveList.AddControl(panel);
			// The first snippet added while a production exists and no employee panels are shown
			// builds one employee panel.
			if(Room.Production != null && employees.Count == 0)
			{
	        	ResetEmployeesArea( 1, EMPLOYEES_ROLES,out employees);
			}
		}
		
		/// <summary>
		/// Clears the slot panel that holds the snippet, then asks the production to remove that
		/// index; a null snippet is ignored.
		/// </summary>
		private void RemoveNews(NewsSnippet newsSnippet)
		{
			if(newsSnippet == null)
			{
				return;
			}
			NewsProductionArea area = productionArea as NewsProductionArea;
			var news = (Room.Production as NewsProduction).News;
			int index = news.IndexOf(newsSnippet);
			switch(index)
			{
				case 0:
					area.FirstPanel.NewsSnippet = null;
					break;
				case 1:
					area.SecondPanel.NewsSnippet = null;
					break;
				case 2:
					area.ThirdPanel.NewsSnippet = null;
					break;
				default:
					throw new Exception("unexpected index");
			}
			news.RemoveSnippetDelegation.Handle(index);
		}
		//ProductionStarBars
		public void SetStarBarValue( int starbarIndex, int value )
		{
			productionArea.SetStarBarValue( starbarIndex, value );	
		}
		public void SetStarBarMax( int starbarIndex, int max )
		{
			productionArea.SetStarBarMax( starbarIndex, max );		
		}
		public void SetStarBarTime( int starbarIndex, int minutes )
		{
			productionArea.SetStarBarTime( starbarIndex, minutes );		

		}
		/// <summary>
		/// Per-tick refresh; it does nothing until the room has a NewsProduction.
		/// </summary>
		public override void SimulationUpdate()
		{
			NewsProduction prod = Room.Production as NewsProduction;
	        	if(prod == null)
	        	{
	        		return;
	        	}
	        	UpdateStarProgress();
			NewsProductionArea area = productionArea as NewsProductionArea;
			if(area.BottomNewsPanel.News == null)
			{
				CreateNews(prod);
			}
			// Comparing with lastQuality makes Refresh run once per quality change, not every
			// tick.
			if(prod.CurrentQuality > 0 && prod.CurrentQuality != lastQuality)
			{
				area.BottomNewsPanel.Refresh();
				lastQuality = prod.CurrentQuality;
			}
			// Once points accrue the snippets are committed, so the slots can no longer be dragged
			// out.
			if(prod.Points > 0)
			{
				DragDropData.ClearDrag(area.FirstPanel.Icon);
				DragDropData.ClearDrag(area.SecondPanel.Icon);
				DragDropData.ClearDrag(area.ThirdPanel.Icon);
			}
			base.SimulationUpdate();
		}
		/// <summary>
		/// Binds the production's news to the bottom panel once quality is above zero, and only if
		/// the panel is still empty, so the drag source is registered once under the id (ObjectId,
		/// "result").
		/// </summary>
		private void CreateNews(NewsProduction prod)
		{
			NewsProductionArea area = productionArea as NewsProductionArea;
			if(prod.CurrentQuality == 0)
			{
				return;
			}
			if(area.BottomNewsPanel.News == null)
			{
				area.BottomNewsPanel.News = prod.News;
				DragDropData.EnableDrag(area.BottomNewsPanel.Icon, prod.News, new DragDropId(prod.ObjectId, "result"), DragDropEffects.Remove);
							
			}
		}
		/// <summary>
		/// Maps quality to the five bars. Example with CurrentQuality 2 and MaxQuality 4: bars 0
		/// and 1 are full (time 0, max 1, value 1). Bar 2 shows RemainingDuration and Points out of
		/// MaxPoints. Bar 3, index MaxQuality - 1, shows CompleteDuration with value 1. Bar 4 is at
		/// or above MaxQuality, so its value is 0.
		/// </summary>
		private void UpdateStarProgress()
		{
			var production = Room.Production;
        	for(int index = 0; index < ProductionArea.STARBAR_NUMBER; index ++)
        	{
        		if(index < production.CurrentQuality)
        		{
        			SetStarBarTime(index, 0);
        			SetStarBarMax(index, 1);
        			SetStarBarValue(index, 1);
        		}
        		else if( index > production.CurrentQuality)
        		{
        			if(index == production.MaxQuality - 1)
        			{
        				SetStarBarTime(index,production.CompleteDuration);
        			}
        			else
        			{
        				SetStarBarTime(index,0);
        			}
        			
        			SetStarBarMax(index, 100000);
	        		SetStarBarValue(index,index < production.MaxQuality ?  1 : 0);
        		}
        		else
        		{
        		if(production.CurrentQuality < ProductionArea.STARBAR_NUMBER)
        		{
	        		// The current bar is updated only while quality is below MaxQuality; otherwise
	        		// it keeps its last settings.
	        		if(production.CurrentQuality < production.MaxQuality)
	        		{
	        			SetStarBarTime(production.CurrentQuality,production.RemainingDuration);
						SetStarBarMax( production.CurrentQuality,production.MaxPoints > 0 ? production.MaxPoints : 100000);
	        			SetStarBarValue( production.CurrentQuality, production.Points > 0 ? production.Points : 1 );
	        		}
        		}
        		else
        		{
	    			SetStarBarTime(4,0);
	    			SetStarBarMax(4, 1);
	    			SetStarBarValue(4, 1);
	    		}
        		}
        	}
		}
		
		/// <summary>
		/// Signals the room that its production finished and closes the popup.
		/// </summary>
		private void DragRemoveCurrentNews()
		{
			Room.ProductionFinishedDelegation.Handle();
			Dispose();
		}
		
		/// <summary>
		/// Drop handler for a slot. It ignores drops once the production has points or quality. On
		/// Success it fills the panel, sends the snippet's ObjectId and slot index to the
		/// production, and charges the snippet's Value through the room's station. Update runs in
		/// every case past the guard.
		/// </summary>
		private void FillSnippetSlot(object data, int index)
		{
			NewsSnippet snippet = data as NewsSnippet;
			NewsProduction production = Room.Production as NewsProduction;
			if(production == null || production.Points > 0 || production.CurrentQuality > 0)
			{
				return;
			}
			if(production.News.CheckSnippet(snippet, index) == NewsCheckResult.Success)
			{
				NewsProductionArea area = productionArea as NewsProductionArea;
				switch(index)
				{
					case 0:
						area.FirstPanel.NewsSnippet = snippet;
						break;
					case 1:
						area.SecondPanel.NewsSnippet = snippet;
						break;
					case 2:
						area.ThirdPanel.NewsSnippet = snippet;
						break;
					default:
						throw new Exception("unexpected index");
				}
				production.News.AddSnippetDelegation.Handle(snippet.ObjectId, index);
				(Room.ElevatorStation as Station).DecreaseMoneyDelegation.Handle(snippet.Value, 4);
			}
			this.Update();
		}
		
		/// <summary>
		/// Re-evaluates affordability for every NewsfeedPanel in the archive; other controls are
		/// skipped.
		/// </summary>
		private void OnMoneyChanged()
		{
			if(archiveList == null)
			{
				return;
			}
			foreach(BaseControl control in archiveList.GetItems())
			{
				if(control is NewsfeedPanel)
				{
					CheckActiveStatus(control as NewsfeedPanel);
				}
			}
		}
		/// <summary>
		/// Active when money covers the price: with money 500, a snippet valued 500 is active and
		/// one valued 501 is not.
		/// </summary>
		private void CheckActiveStatus(NewsfeedPanel np)
		{
			np.Icon.Active = ClientMain.App.gameState.GetLocalPlayer().Station.Money >= np.NewsSnippet.Value;
		}
	}
}
