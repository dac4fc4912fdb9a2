/*
 * Shows a popup list of the concepts the writers room can start, filtered by telecast category,
 * and hands a clicked concept back to the owning WritersPopup through FillSlot. Setting Concepts
 * connects the collection to AddConcept and RemoveConcept through CollectionUtils, then reapplies
 * the current filter. FilterList rebuilds the visible entries by calling AddConcept for each
 * matching concept. Each entry's Active state follows the local player's tech levels.
 * CheckButtonStatus and CheckButtons can switch entries off again when the station's concept
 * modifiers are zero. Disposing detaches the collection by setting it to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miyagi.Controls;
using Miyagi.Core;
using Miyagi.Events;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;
using static Seltalia.Crazytv.GameState.TechData;

namespace Seltalia.Crazytv.MadGui
{
	/// <summary>
	/// Lists the concepts that can be started in the writers room.
	/// </summary>
	[Network(isNetworked = false)]
	public class WriterGenrePanel : Popup
	{
		private const int MIN_WIDTH = 306;
		private const int MIN_HEIGHT = 280;
		private static readonly Size MIN_SIZE = new Size(MIN_WIDTH, MIN_HEIGHT);

		private ViewableContentFilterPanel genreFilter;
		private ListPanel genrePanel;
		private WritersPopup owner;
		private GameObjectList<Concept> concepts;

		public WriterGenrePanel(string name, WritersPopup owner) : base(name, "Popup", MIN_SIZE)
		{
			this.owner = owner;
			InitializePopup();
		}

		#region Initialization

		/// <summary>
		/// Runs from the constructor after owner is stored. Layout is suspended while the menubar,
		/// the bottom filter bar and the list container are built and added. The filter callback is
		/// attached last, once genreFilter and genrePanel both exist, because FilterList reads
		/// both.
		/// </summary>
		protected override void InitializePopup()
		{
			SuspendLayout();

			Panel menubar = LayoutUtils.CreateMenubar(Name, DockStyle.Top, true);
			// Closing only hides the panel, so WritersPopup.ShowGenrePanel can show the same
			// instance again.
			Button closeButton = LayoutUtils.CreateCloseButton(this, () => Visible = false);

			menubar.Controls.Add(closeButton);

			Panel filterPanel = LayoutUtils.CreateMenubar(Name, DockStyle.Bottom, false);
			genreFilter = new ViewableContentFilterPanel(filterPanel.Name + "_GenreFilter", string.Empty, false)
			              	{
			              		Position = new Position(55, 0)
			              	};
			filterPanel.Controls.Add(genreFilter);

			genrePanel = LayoutUtils.CreateListContainer(Name, 68, true, 4);
			genrePanel.Position = new Position(5, 40);
			genrePanel.Size = new Size(MIN_HEIGHT, 150);
			genrePanel.Dock = DockStyle.None;

			Controls.Add(menubar);
			Controls.Add(filterPanel);
			Controls.Add(genrePanel);


			ResumeLayout();

			CollectionUtils.SetTelecastFilter(genreFilter, FilterList, false);
		}

		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the entire collection of Concepts.
		/// </summary>
		/// <value>The concepts.</value>
		public GameObjectList<Concept> Concepts
		{
			get { return concepts; }

			set
			{
				// SetCollection swaps the stored list, using AddConcept and RemoveConcept as its
				// callbacks. The filter is then reapplied with the filter's current button so the
				// shown entries match the active category.
				CollectionUtils.SetCollection(ref concepts, value, AddConcept, RemoveConcept);
				FilterList(genreFilter.FilterButtons, genreFilter.ShowFilter);
			}
		}

		#endregion

		#region Destruction

		protected override void Dispose(bool disposing)
		{
			// Passing null detaches the current collection before the base control is torn down.
			CollectionUtils.SetCollection(ref concepts, null, AddConcept, RemoveConcept);
			base.Dispose(disposing);
		}

		#endregion

		private void AddConcept(Concept concept)
		{
			// The entry is named after the panel name plus the concept's ObjectId. RemoveConcept
			// looks entries up by this same name, so the two must stay in step.
			GenrePanel panel = new GenrePanel(Name + concept.ObjectId) {Concept = concept};
			panel.ActiveChanged += delegate { LayoutUtils.ModifyActive(panel.Active, panel); };
			CheckButtonStatus(panel);
			// A click fills the writers popup slot only when it uses the grabbing mouse button and
			// the entry is active, so inactive entries ignore clicks.
			panel.MouseClick += delegate(object sender, MouseEventArgs e)
				{
					if (e.MouseButton == GuiMgr.InputManager.GrabbingMouseButton && panel.Active)
					{
						owner.FillSlot(concept);
					}
				};

			genrePanel.AddControl(panel);

			// Series and movie entries depend on the tech level; CheckButtonStatus runs again
			// afterwards so an entry it disables stays inactive.
			if (concept.Telecast.TopLevelCategory == TelecastType.Series)
				panel.Active = (Game.Instance.GetLocalPlayer().Station.TechTree.getTechLevel(TechType.make_series_concept) > 0);
			else if (concept.Telecast.TopLevelCategory == TelecastType.Movie)
				panel.Active = (Game.Instance.GetLocalPlayer().Station.TechTree.getTechLevel(TechType.make_movie_concept) > 0);
			CheckButtonStatus(panel);
		}

		private void RemoveConcept(Concept concept)
		{
			CollectionUtils.RemoveFromPanel(Name + concept.ObjectId, genrePanel);
		}

		/// <summary>
		/// Highlights the pressed button and derives a telecast category from it, or "all". It then
		/// redisplays the list with only the matching concepts, building each entry through
		/// AddConcept. Example: with the movie filter pressed and all false, only concepts whose
		/// telecast's top-level category is Movie are shown.
		/// </summary>
		private void FilterList(List<Button> buttonList, Button pressedButton)
		{
			bool all;
			CollectionUtils.HighlightFilterButton(buttonList, pressedButton);

			TelecastType type = CollectionUtils.GetTelecastFilterFromButton(pressedButton, out all);

			Func<Concept, bool> isMatchingFilter = delegate(Concept element)
			                                       	{
			                                       		return all || element.Telecast.TopLevelCategory == type;
			                                       	};

			IEnumerable<Concept> filteredConcepts = this.Concepts.Where(isMatchingFilter);

			CollectionUtils.DisplayFilteredElements(genrePanel, filteredConcepts, AddConcept);

		}
		/// <summary>
		/// Deactivates a movie entry when the station's make_movie_concept modifier is zero, and a
		/// series entry when make_series_concept is zero. It only ever sets Active to false and
		/// never re-enables an entry.
		/// </summary>
		internal void CheckButtonStatus(GenrePanel panel)
		{
			if (ClientMain.App.Player.Station.TechTree.modifyValue(Modifier.make_movie_concept) == 0 &&
					panel.Concept.Telecast is Movie ||
					ClientMain.App.Player.Station.TechTree.modifyValue(Modifier.make_series_concept) == 0 &&
					 panel.Concept.Telecast is Series)
			{
				panel.Active = false;
			}
		}

		/// <summary>
		/// Re-runs the status check on every GenrePanel in the list and skips other controls.
		/// WritersPopup calls this just before showing the panel, so modifier changes made after
		/// the entries were built are taken into account.
		/// </summary>
		internal void CheckButtons()
		{
			foreach(BaseControl c in genrePanel.GetItems())
			{
				if(c is GenrePanel) CheckButtonStatus((GenrePanel)c);
			}
		}
	}
}
