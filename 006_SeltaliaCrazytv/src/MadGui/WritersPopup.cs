/*
 * Runs the writers-room window: a concept or telecast dropped on the icon, or picked from a
 * WriterGenrePanel, becomes a StartProductionMessage sent through the Dispatcher. CreatePopup is
 * the entry point; it builds the private instance, wires the icon's click, drop and title events,
 * attaches the room and fills the display once. SimulationUpdate then mirrors the room's
 * ConceptionProduction into the star bars, the title box and the bottom concept panel. IsAllowed
 * applies the same lock rule as FillSlot to refuse drops. This class owns the genre panel, keeps
 * it out of GuiManager's orphan list and disposes it along with the popup.
 */
using System;
using System.Collections.Generic;
using Miyagi.Collections;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;
using static Seltalia.Crazytv.GameState.TechData;
using Seltalia.Network;

namespace Seltalia.Crazytv.MadGui
{
	/// <summary>
	/// A window for making new shows.
	/// </summary>
	[Network(isNetworked = false)]
	public class WritersPopup : ProductionPopup, IPreCheck, IRoomPopup
	{
		public const int CONCEPT_TITLE_MAX_CHAR_LIMIT = 300;
		public const int MIN_WIDTH = 613;
		private const int MIN_HEIGHT = 502;
		private const int EMPLOYEEAREA_WIDTH = 264;
		public const string CLOCKBAR_MATERIAL = "ClockBar";
		public const string CLOCKBUTTON_MATERIAL = "ClockButton";
		private const int EMPLOYEE_PANELS = 4;
		private const int EMPLOYEEPANELS_PER_ROW = 2;
		private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);

		/// <summary>
		/// Sums two GenrePanel widths, the item margin, 16 pixels, and the middle panel's
		/// horizontal margin and padding.
		/// </summary>
		private static readonly int LEFTPANEL_WIDTH = GenrePanel.SIZE.Width*2 + ItemPanel.MARGIN.Horizontal + 16 + Constants.MIDDLEPANEL_MARGIN.Horizontal + Constants.MIDDLEPANEL_PADDING.Horizontal;

		/// <summary>
		/// One writer role per employee slot. Four slots at EMPLOYEEPANELS_PER_ROW = 2 give two
		/// rows.
		/// </summary>
		private static readonly GenderRole[] EMPLOYEES_JobTypes = new[]
		                                                         	{
		                                                         		new GenderRole(JobType.Writer), new GenderRole(JobType.Writer),
		                                                         		new GenderRole(JobType.Writer), new GenderRole(JobType.Writer)
		                                                         	};

		private bool isInitialized;

		private WriterGenrePanel genrePanel;

		/// <summary>
		/// Order matters here. InitializePopup must run before productionArea is cast and its Icon
		/// and Title events are wired. Room must be set before SetControlFromPause and the
		/// production check, which both read it. The final SimulationUpdate fills the display
		/// before the first frame.
		/// </summary>
		public static WritersPopup CreatePopup(string name, WritersRoom room)
		{
			WritersPopup popup = new WritersPopup(name, MAIN_MATERIAL, MIN_SIZE);
			popup.InitializePopup();
			popup.MiddleMenubarLabel.Text = GuiMgr.Loc["gui_writers_production"];
			WriterProductionArea area = popup.productionArea as WriterProductionArea;
			area.Icon.MouseClick +=
				delegate(object sender, MouseEventArgs e)
					{
						// if WorkButton was clicked with the right mouse button?
						if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton)
						{
							popup.ShowGenrePanel();
						}
					};

			// Dropping a Concept or Telecast on the icon calls FillSlot. The popup itself, which
			// implements IPreCheck, is passed along with the handler.
			DragDropData.EnableDrop(area.Icon, popup.FillSlot, popup, new Type[] { typeof(Concept), typeof(Telecast) });
			// The title is pushed with force both on submit and on losing focus, so edits are not
			// lost when the user simply clicks away.
			area.Title.Submit += delegate { popup.UpdateTitle(); };
			area.Title.LostFocus += delegate { popup.UpdateTitle(); };
			popup.Room = room;
			popup.SetControlFromPause();

			// When the room already has a production, the icon and employee panels are restored
			// from it. The cast assumes the room's production is a ConceptionProduction.
			if (popup.Room.Production != null)
			{
				ConceptionProduction production = popup.Room.Production as ConceptionProduction;
				area.Icon.MaterialSchemeName = production.Concept.LogoMaterial;
				popup.ResetEmployeesArea(EMPLOYEEPANELS_PER_ROW, EMPLOYEES_JobTypes, out popup.employees);
			}

			popup.SimulationUpdate();
			return popup;
		}


		private WritersPopup(string name, string material, Size size) : base(name, material, size)
		{
			MinSize = size;
			// The genre panel is built here but taken off the orphan list. ShowGenrePanel adds it
			// to the Gui's controls the first time it is shown.
			genrePanel = new WriterGenrePanel(name + "_GenrePanel", this);
			GuiManager.Singleton.OrphanControls.Remove(genrePanel);
		}

		public PopupType PopupType
		{
			get { return PopupType.Writers; }
		}

		public GameObjectList<Concept> Concepts
		{
			get { return genrePanel.Concepts; }
			set { genrePanel.Concepts = value; }
		}

		#region overriden methods

		protected override bool hasLeftPanel()
		{
			return false;
		}

		protected override int GetLeftPanelWidth()
		{
			return LEFTPANEL_WIDTH;
		}

		protected override ListPanel InitializeListArea()
		{
			ListPanel listArea = LayoutUtils.CreateListContainer(Name, 68, false, 2);
			return listArea;
		}

		/// <summary>
		/// This method will be called in the base constructor to initialize the bottom panel. If you override
		/// this method, some methods from outside will not work, as their input widgets are not initialized.
		/// </summary>
		protected override ProductionArea InitializeProductionArea()
		{
			ProductionArea productionArea = new WriterProductionArea(Name + "_FilmDetail", "MiddlePanel");
			return productionArea;
		}

		protected override Panel InitializeEmployeesArea()
		{
			return CreateEmptyEmployeesArea(this, Name, EMPLOYEEPANELS_PER_ROW, out employees);
		}

		#endregion

		#region Destroy

		protected override void Dispose(bool disposing)
		{
			DragDropData.ClearDrag((productionArea as WriterProductionArea).Icon);
			
			// The genre panel is disposed explicitly because it may never have been added to any
			// control tree.
			genrePanel.Dispose();
			base.Dispose(disposing);
		}

		#endregion

		#region star bar buttons

		/// <summary>
		/// Sets the stars.
		/// </summary>
		/// <param name="starbarIndex">Index of the starbar.</param>
		/// <param name="value">The value.</param>
		public void SetStarBarValue(int starbarIndex, int value)
		{
			productionArea.SetStarBarValue(starbarIndex, value);
		}

		public void SetStarBarMax(int starbarIndex, int max)
		{
			productionArea.SetStarBarMax(starbarIndex, max);
		}

		public void SetStarBarTime(int starbarIndex, int minutes)
		{
			productionArea.SetStarBarTime(starbarIndex, minutes);
		}

		#endregion

		/// <summary>
		/// Called when a concept or telecast is dropped on the icon in order to put the slot in the right place.
		/// </summary>
		/// <param name="data">Dropped item.</param>
		internal void FillSlot(object data)
		{
			WriterProductionArea area = productionArea as WriterProductionArea;
			// The genre panel is hidden first, so picking an entry from it also closes the list.
			genrePanel.Visible = false;

			// A running production is replaced only while it is untouched: more than one point,
			// any quality, or the same concept dropped again makes FillSlot return without change.
			// Example: with Points 1, CurrentQuality 0 and a different concept, the old production
			// is finished through ProductionFinishedDelegation and the new one starts.
			if (Room.Production != null)
			{
				//if the content is already in production or if the same concept is selected
				if (Room.Production.Points > 1 || Room.Production.CurrentQuality > 0 ||
				    ((ConceptionProduction) this.Room.Production).Concept == (data as Concept))
				{
					return;
				}
				Room.ProductionFinishedDelegation.Handle();
			}

			// Clearing the bottom panel's concept lets SimulationUpdate set up drag and display
			// again for the new production.
			if (area.BottomConceptPanel.Concept != null)
			{
				area.BottomConceptPanel.Concept = null;
			}

			// A dropped telecast starts work directly at the Production sub-step.
			Telecast telecast = data as Telecast;
			if (telecast != null)
			{
				area.Icon.MaterialSchemeName = telecast.LogoMaterial;
				//Start Work immediately
				StartProductionMessage workMessage = new StartProductionMessage(Room as WritersRoom, telecast, (int)ProductionSubStep.Production);
				Dispatcher.Dispatch(workMessage);
				return;
			}

			Concept concept = data as Concept;
			if (concept != null)
			{
				area.Icon.MaterialSchemeName = concept.LogoMaterial;
				StartProductionMessage message;

				// An unrated concept starts from its genre, chosen by top-level category; only
				// Movie, Series and Show are handled, and any other category throws. A rated
				// concept starts at the AddScoreAndAdjust sub-step. Data that is neither a
				// telecast nor a concept sends nothing.
				if (concept.Rating.Value == 0)
				{
					switch(concept.Telecast.TopLevelCategory)
					{
						case TelecastType.Movie:
							message = new StartProductionMessage(Room as WritersRoom, (concept.Telecast as Movie).Genre);
							break;

						case TelecastType.Series:
							message = new StartProductionMessage(Room as WritersRoom, (concept.Telecast as Series).Genre);
							break;

						case TelecastType.Show:
							message = new StartProductionMessage(Room as WritersRoom, (concept.Telecast as Show).Genre);
							break;

						default:
							throw new Exception("This telecast type can not be produced in the writers room");
					}
				}
				else
				{
					message = new StartProductionMessage(Room as WritersRoom, concept, (int)ProductionSubStep.AddScoreAndAdjust);
				}
				Dispatcher.Dispatch(message);
			}
		}

		/// <summary>
		/// Displays the telecasts that the given room is able to make.
		/// </summary>
		public void ShowGenrePanel()
		{
			// Without a Gui there is nowhere to attach the panel, so the call does nothing.
			if (Gui == null) { return; }

			if (!Gui.Controls.Contains(genrePanel))
				Gui.Controls.Add(genrePanel);

			// Aligns the panel's bottom-right corner with the popup's. Example: a popup at X 100
			// with width 613 and a panel width of 306 gives X = 100 + 613 - 306 = 407.
			genrePanel.Position = new Position(
				DerivedPosition.X + Width - genrePanel.Width, DerivedPosition.Y + Height - genrePanel.Height);

			// Entry states are rechecked before each showing.
			genrePanel.CheckButtons();
			genrePanel.Visible = true;
			genrePanel.BringToFront();
		}

		/// <summary>
		/// Hides the genre and filter panel.
		/// </summary>
		public void HideGenrePanel()
		{
			genrePanel.Visible = false;
		}

		/// <summary>
		/// Called per frame when the Studio is visible.
		/// </summary>
		public override void SimulationUpdate()
		{
			if (Room == null)
			{
				return;
			}

			ConceptionProduction production = Room.Production as ConceptionProduction;

			if (production == null)
			{
				return;
			}

			UpdateStarProgress();

			WriterProductionArea area = productionArea as WriterProductionArea;

			//editing title field
			if (production.Points <= 1 && production.CurrentQuality == 0 && production.IsPaused && production.Concept.Telecast.Serial == null)
			{
				// The title is editable only while the production is untouched (at most one point,
				// zero quality), paused, and its telecast has no Serial.
				area.Title.ReadOnly = false;
			}
			else
			{
				area.Title.ReadOnly = true;
			}
			// Without force, text is pushed only while the concept is still unnamed.
			UpdateTitle(production, area, false);

			// The bottom panel is filled and made draggable once per production. Its Concept stays
			// set afterwards until FillSlot clears it.
			if (area.BottomConceptPanel.Concept == null)
			{
				DragDropData.EnableDrag(area.BottomConceptPanel.Icon, production.Concept, new DragDropId(production.ObjectId, "result"), DragDropEffects.Move, null, null,
				                        DisposeComplete, true, null);
				area.BottomConceptPanel.Concept = production.Concept;
			}

			// The bottom panel refreshes only when quality is above zero and differs from the last
			// value seen, not on every frame.
			if (production.CurrentQuality > 0 && production.CurrentQuality != lastQuality)
			{
				lastQuality = production.CurrentQuality;
				area.BottomConceptPanel.Refresh();
			}

			SetControlFromPause();
			if (!isInitialized)
			{
				isInitialized = true;
			}

			base.SimulationUpdate();
		}

		private void UpdateTitle()
		{
			ConceptionProduction production = Room.Production as ConceptionProduction;
			WriterProductionArea area = productionArea as WriterProductionArea;
			if (area != null && production != null)
			{
				UpdateTitle(production, area, true);
			}
		}

		/// <summary>
		/// With force the IsNamed check is skipped. The text is sent to ConceptTitleChanged only
		/// when it is non-empty, the telecast has no Serial, and the text differs from the current
		/// base name, so repeated calls with unchanged text send nothing.
		/// </summary>
		private void UpdateTitle(ConceptionProduction prod, WriterProductionArea area, bool force)
		{
			if (prod.Concept != null)
			{
				if (force || !prod.Concept.IsNamed)
				{
					if (!String.IsNullOrEmpty(area.Title.Text) && prod.Concept.Telecast.Serial == null &&
					    prod.Concept.TelecastName.GetBaseName() != area.Title.Text)
					{
						prod.ConceptTitleChanged.Handle(area.Title.Text);
					}
					if (area.BottomConceptPanel != null)
					{
						area.BottomConceptPanel.RefreshTitle();
					}
				}
			}
		}

		protected override void OnProductionChanged()
		{
			base.OnProductionChanged();

			ConceptionProduction production = this.Room.Production as ConceptionProduction;
			WriterProductionArea area = productionArea as WriterProductionArea;
			if (production == null)
			{
				return;
			}
			// A new production brings a new concept logo and a fresh set of employee panels.
			area.Icon.MaterialSchemeName = production.Concept.LogoMaterial;

			ResetEmployeesArea(EMPLOYEEPANELS_PER_ROW, EMPLOYEES_JobTypes, out employees);
		}

		/// <summary>
		/// Updates the star progress.
		/// </summary>
		private void UpdateStarProgress()
		{
			// Example: with CurrentQuality 2, MaxQuality 4, MaxPoints 500 and Points 120, bars 0
			// and 1 show 1 of 1. Bar 2 shows 120 of 500. Bar 3 shows 1 of 100000, and bar 4 shows
			// 0 because 4 is not below MaxQuality.
			ProductionStep production = Room.Production;

			for (int i = 0; i < 5; i++)
			{
				SetStarBarTime(i, production.Durations[i]);

				if (i < production.CurrentQuality) //completed star bars
				{
					SetStarBarMax(i, 1);
					SetStarBarValue(i, 1);
				}
				else if (i > production.CurrentQuality) //not yet reached star bars
				{
					SetStarBarMax(i, 100000);
					SetStarBarValue(i, i < production.MaxQuality ? 1 : 0);
				}
				else if (production.CurrentQuality < 5)
				{
					if (production.CurrentQuality < production.MaxQuality)
					{
						SetStarBarMax(production.CurrentQuality, production.MaxPoints > 0 ? production.MaxPoints : 100000);
						SetStarBarValue(production.CurrentQuality, production.Points > 0 ? production.Points : 1);
					}
				}
				else
				{
					SetStarBarMax(4, 1);
					SetStarBarValue(4, 1);
				}
			}
		}

		private void DragRemoveCurrentConcept()
		{
			// The room's production is finished before this popup is disposed.
			this.Room.ProductionFinishedDelegation.Handle();
			Dispose();
		}

		#region IPreCheck Members

		/// <summary>
		/// News, series and show items are always refused, and otherwise the same lock as in
		/// FillSlot applies. rejectionMotiveKey is left empty in every case.
		/// </summary>
		public bool IsAllowed(GameObject item, out string rejectionMotiveKey)
		{
			rejectionMotiveKey = "";
			if (item is News || item is Series || item is Show)
			{
				return false;
			}
			if (Room.Production != null)
			{
				//if the content is already in production or if the same concept is selected
				if (Room.Production.Points > 1 || Room.Production.CurrentQuality > 0 || (this.Room.Production as ConceptionProduction).Concept == (item as Concept))
				{
					return false;
				}
			}
			return true;
		}

		public Form OwnerControl
		{
			get { return this; }
		}

		#endregion
	}
}
