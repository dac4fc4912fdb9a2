/*
 * Shows a studio room's production. Dropping a concept on the top slot dispatches a start request,
 * five star bars track quality, and the finished telecast can be dragged out of the bottom slot.
 * CreatePopup sets Room before InitializePopup, registers the drop target and runs a first
 * SimulationUpdate. Each SimulationUpdate reads Room.Production, redraws the star bars and moves
 * dragging from the concept to the telecast once quality first rises above zero. FillSlot and
 * ConceptDrag move the room between having a production and having none. IsAllowed refuses items
 * while a production exists.
 */
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameState;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.MadGui.Chart;


namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class StudioPopup : ProductionPopup, IPreCheck, IRoomPopup
    {
        private const int MIN_HEIGHT = 502;
        private const int EMPLOYEE_PANELS = 4;
        private const int EMPLOYEEPANELS_PER_ROW = 2;
        /// <summary>
        /// Number of star bars. StudioProductionArea builds this many, and the start message
        /// carries the same count.
        /// </summary>
        public const int STARBAR_NUMBER = 5;

        private static readonly Size MIN_SIZE = new Size(613, MIN_HEIGHT);

        public static StudioPopup CreatePopup(string name, Seltalia.Crazytv.GameState.StudioRoom room)
        {
            StudioPopup popup = new StudioPopup(name, MAIN_MATERIAL, MIN_SIZE);
            popup.Room = room;
            popup.InitializePopup();

            // The drop target accepts only Concept objects and routes them to FillSlot. The cast
            // assumes productionArea is the StudioProductionArea made by InitializeProductionArea.
            DragDropData.EnableDrop(((StudioProductionArea)popup.productionArea).TopConceptPanel.Icon, popup.FillSlot,
                popup, typeof(Concept));

            popup.SetControlFromPause();

            if (popup.Room.Production != null)
            {
                // Rebuilds the employee panels from the running concept's gender roles, passing 4
                // / 2 = 2.
                popup.ResetEmployeesArea(EMPLOYEE_PANELS / EMPLOYEEPANELS_PER_ROW, room.CurrentProduction.Concept.GenderRoles, out popup.employees);

                // While quality is still 0 the concept can be dragged back out of the top slot.
                // Once a star is reached, only the telecast is draggable.
                if (popup.Room.Production.CurrentQuality == 0)
                {
                    popup.EnableConceptDrag((Seltalia.Crazytv.GameState.StudioProduction)popup.Room.Production);
                }
            }
            // Fills the slots and star bars for a production that is already running, so the popup
            // does not open empty.
            popup.SimulationUpdate();
            return popup;
        }

        private StudioPopup(string name, string material, Size size)
            : base(name, material, size)
        {
            MinSize = size;
        }

        public PopupType PopupType
        {
            get { return PopupType.Studio; }
        }

        /// <summary>
        /// There is no left panel, which is why GetLeftPanelWidth reports 0.
        /// </summary>
        protected override bool hasLeftPanel()
        {
            return false;
        }

        protected override int GetLeftPanelWidth()
        {
            return 0;
        }

        protected override ListPanel InitializeListArea()
        {
            ListPanel listContainer = LayoutUtils.CreateListContainer(Name, 68, false);
            return listContainer;
        }

        protected override ProductionArea InitializeProductionArea()
        {
            ProductionArea productionArea = new StudioProductionArea(Name + "_FilmDetail", "MiddlePanel");
            return productionArea;
        }

        protected override Miyagi.Controls.Panel InitializeEmployeesArea()
        {
            return CreateEmptyEmployeesArea(this, Name, EMPLOYEEPANELS_PER_ROW, out employees);
        }

        public void SetStarBarValue(int starbarIndex, int value)
        {
            productionArea.SetStarBarValue(starbarIndex, value);
        }

        public void SetStarBarMax(int starbarIndex, int max)
        {
            productionArea.SetStarBarMax(starbarIndex, max);
        }

        private void SetStarBarTime(int starbarIndex, int minutes)
        {
            productionArea.SetStarBarTime(starbarIndex, minutes);
        }

        public override void SimulationUpdate()
        {
            // Nothing is drawn until a room is set and its production is a StudioProduction; other
            // production types are ignored.
            if (Room == null)
            {
                return;
            }

            StudioProduction production = Room.Production as StudioProduction;
            if (production == null)
            {
                return;
            }

            UpdateStarProgress();

            StudioProductionArea studioProductionArea = (StudioProductionArea)productionArea;

            // Set concept in StudioProductionArea
            if (studioProductionArea.TopConceptPanel.Concept == null)
            {
                studioProductionArea.TopConceptPanel.Concept = production.Concept;
                // An empty top slot means this popup has not shown the production yet. The concept
                // and its employee layout are therefore filled in once here.
                ResetEmployeesArea(EMPLOYEE_PANELS / EMPLOYEEPANELS_PER_ROW, production.Concept.GenderRoles, out employees);
            }

            // After the first TimeStep the Concept is transformed into a Telecast, and we move this to the right area.
            if (production.CurrentQuality > 0 && production.CurrentQuality != lastQuality)
            {
                // lastQuality makes this block run once per quality change. Going from 0 to 1
                // hands dragging from the concept to the telecast; going from 1 to 2 only
                // refreshes the bottom panel.
                lastQuality = production.CurrentQuality;
                bool wasEmpty = studioProductionArea.BottomProgramPanel.Program == null;

                if (wasEmpty)
                {
                    // Dragging is moved, not added: the concept icon stops being draggable, and
                    // the bottom icon now drags the telecast under the id "result".
                    DragDropData.ClearDrag(studioProductionArea.TopConceptPanel.Icon);
                    DragDropData.EnableDrag(studioProductionArea.BottomProgramPanel.Icon, production.Concept.Telecast, new DragDropId(production.ObjectId, "result"), DragDropEffects.Move, null, null, null, false, null);
                    studioProductionArea.BottomProgramPanel.Program = production.Concept.Telecast;
                }

                studioProductionArea.BottomProgramPanel.Refresh();
            }

            base.SimulationUpdate();
        }

        /// <summary>
        /// Drop handler for the top slot. With no production it just requests a start. With a
        /// production that has at most 1 point and no star, it first returns the old concept to the
        /// local avatar's inventory and ends that production, so the drop swaps concepts. In any
        /// other case the drop is ignored.
        /// </summary>
        private void FillSlot(object obj)
        {
            if (!(obj is Concept))
            {
                return;
            }
            StudioProductionArea studioProductionArea = (StudioProductionArea)productionArea;
            Concept concept = (Concept)(obj);

            // Its an exchange: Delete the output concept and move it to the inventory
            if (Room.Production != null)
            {
                if (Room.Production.Points > 1 || Room.Production.CurrentQuality > 0)
                {
                    return;
                }
                else
                {
                    Game.Instance.GetLocalPlayer().Avatar.Inventory.Add(studioProductionArea.TopConceptPanel.Concept);
                    studioProductionArea.TopConceptPanel.Concept = null;
                    Room.ProductionFinishedDelegation.Handle();
                }
            }

            // The production is not created here. It is requested through a dispatched message
            // carrying the room, the concept and the star bar count.
            StartProductionMessage message = new StartProductionMessage(Room, concept, STARBAR_NUMBER);
            Dispatcher.Dispatch(message);
        }

        /// <summary>
        /// Makes the concept in the top slot draggable under the id "input". ConceptDrag is passed
        /// as two of the callbacks, so taking the concept away resets the slot.
        /// </summary>
        public void EnableConceptDrag(StudioProduction production)
        {
            StudioProductionArea studioProductionArea = (StudioProductionArea)productionArea;
            DragDropData.EnableDrag(studioProductionArea.TopConceptPanel.Icon, production.Concept, new DragDropId(production.ObjectId, "input"), DragDropEffects.Move, ConceptDrag, null, ConceptDrag, true, null);
        }

        /// <summary>
        /// The concept is disposed before ConceptDrag runs, because ConceptDrag clears the panel's
        /// reference to it.
        /// </summary>
        private void ConceptDelete(Miyagi.Controls.BaseControl c)
        {
            ((StudioProductionArea)productionArea).TopConceptPanel.Concept.Dispose();
            ConceptDrag(c);
        }

        /// <summary>
        /// Ends the room's production and empties the top slot. It zeroes the max, value and time
        /// of all five star bars, then registers the drop target again so a new concept can be
        /// dropped.
        /// </summary>
        private void ConceptDrag(Miyagi.Controls.BaseControl c)
        {
            StudioProductionArea studioProductionArea = (StudioProductionArea)productionArea;
            Room.ProductionFinishedDelegation.Handle();
            studioProductionArea.TopConceptPanel.Concept = null;

            //reset starbars
            for (int i = 0; i < STARBAR_NUMBER; i++)
            {
                SetStarBarMax(i, 0);
                SetStarBarValue(i, 0);
                SetStarBarTime(i, 0);
            }

            studioProductionArea.TopConceptPanel.Refresh();

            DragDropData.EnableDrop(studioProductionArea.TopConceptPanel.Icon, FillSlot, this, typeof(Concept));
        }

        /// <summary>
        /// Updates star progress
        /// </summary>
        private void UpdateStarProgress()
        {
            // Update star progress
            ProductionStep production = Room.Production;
            // Example with CurrentQuality 2 and MaxQuality 4. Bars 0 and 1 are full (1 of 1). Bar
            // 2 shows RemainingDuration and Points of MaxPoints. Bar 3 shows CompleteDuration at 1
            // of 100000. Bar 4 shows 0 of 100000 with no time.
            for (int i = 0; i < STARBAR_NUMBER; i++)
            {
                if (i < production.CurrentQuality)
                {
                    SetStarBarTime(i, 0);
                    SetStarBarMax(i, 1);
                    SetStarBarValue(i, 1);
                }
                else if (i > production.CurrentQuality)
                {
                    // Only set time in last step
                    if (i == production.MaxQuality - 1)
                    {
                        SetStarBarTime(i, production.CompleteDuration);
                    }
                    else
                    {
                        SetStarBarTime(i, 0);
                    }
                    // A max of 100000 keeps a value of 1 visually near empty.
                    SetStarBarMax(i, 100000);
                    // we have to display something if not discovered (while the visuals are having a green dot)
                    SetStarBarValue(i, (i < production.MaxQuality)? 1 : 0);
                }
                // Maxquality reached (e.g. 4 of 5 stars), starbar = 0
                else if (production.CurrentQuality < STARBAR_NUMBER)
                {
                    // When quality has already reached MaxQuality, the current bar is left as it
                    // is.
                    if (production.CurrentQuality >= production.MaxQuality)
                    {
                        continue;
                    }
                    SetStarBarTime(production.CurrentQuality, production.RemainingDuration);
                    // A MaxPoints or Points of 0 is replaced by 100000 or 1, so an unset maximum
                    // still gives a near-empty bar with a visible sliver.
                    SetStarBarMax(production.CurrentQuality, production.MaxPoints > 0 ? production.MaxPoints : 100000);
                    SetStarBarValue(production.CurrentQuality, production.Points > 0 ? production.Points : 1);
                }
                else // (production.CurrentQuality == STARBAR_NUMBER == MAXQUALITY)
                {
                    SetStarBarTime(STARBAR_NUMBER-1, 0);
                    SetStarBarMax(STARBAR_NUMBER - 1, 1);
                    SetStarBarValue(STARBAR_NUMBER - 1, 1);
                }
            }
        }

        /// <summary>
        /// While the room has any production, every item is refused with a rejection key. Otherwise
        /// the key stays empty and the item is allowed.
        /// </summary>
        public bool IsAllowed(GameObject item, out string rejectionMotiveKey)
        {
            rejectionMotiveKey = string.Empty;
            if (Room.Production != null)
            {
                rejectionMotiveKey = "feedback_text_38";
                return false;
            }
            return true;
        }

        /// <summary>
        /// The popup itself is the owning form.
        /// </summary>
        public Miyagi.Controls.Form OwnerControl
        {
            get { return this; }
        }
    }
}
