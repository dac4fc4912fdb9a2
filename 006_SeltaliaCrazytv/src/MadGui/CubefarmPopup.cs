/*
 * Runs the training screen for the one worker placed in a cubefarm room. The worker's photo can be
 * dragged out of the room or onto a trashcan to fire them. An attribute is chosen through the
 * panel's education checks, and a start/stop button asks for confirmation before it sends the
 * start to the server or pauses the room's process. CreatePopup builds the controls, then wires
 * the logic, then refreshes the experience bar. The selectedAttribute field is kept in step with
 * the attribute the room's process accepts, and the handlers InitializeLogic adds are removed in
 * Dispose.
 */
using System;
using Seltalia.Crazytv.GameState;
using Miyagi.Core;
using Miyagi.Controls;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameSystem.Network;
using static Seltalia.Crazytv.GameState.TechData;
using System.Diagnostics;
using Seltalia.Crazytv.Client;

namespace Seltalia.Crazytv.MadGui
{
    [Network(isNetworked = false)]
    public class CubefarmPopup : Popup, IRoomPopup
    {
        private static readonly Size MIN_SIZE = new Size(300, 400);
        private const int MIN_WIDTH = 300, MIN_HEIGHT = 400;
        private Panel centerPanel;
        private EmployeeCubePanel ecPanel;
        private StartStopButton menubar_playswitch;
        /// <summary>
        /// Null while nothing is chosen. Otherwise it holds the last attribute the room's process
        /// accepted through TrySetAttribute, or the attribute that was already rising when the
        /// popup opened.
        /// </summary>
        private EmployeeAttribute? selectedAttribute;
        private CubefarmRoom room;


        public static CubefarmPopup CreatePopup(string name, CubefarmRoom room)
        {
            CubefarmPopup result = new CubefarmPopup(name, MAIN_MATERIAL, MIN_SIZE, room);

            // Order matters: InitializeLogic uses ecPanel and menubar_playswitch, which exist only
            // after InitializePopup. SimulationUpdate then fills the experience bar from the state
            // the logic restored.
            result.InitializePopup();
            result.InitializeLogic(room);
            result.SimulationUpdate();
            return result;
        }

        private CubefarmPopup(string name, string material, Size size,CubefarmRoom room)
            :base(name, material, size)
        {
            MinSize = size;
            this.room = room;
        }

        public PopupType PopupType
        {
            get { return PopupType.Cubefarm; }
        }

        protected override void InitializePopup()
        {
            SuspendLayout();
            InitializeCenterPanel();
            Controls.Add(centerPanel);
            ResumeLayout();
        }

        private void InitializeCenterPanel()
        {
            centerPanel = new Panel(Name + "_CenterPanel");

            Panel menubar = LayoutUtils.CreateMenubar(centerPanel.Name + "_menubarUp", DockStyle.Top, true);

            Button cmdClose = LayoutUtils.CreateCloseButton(this);
            menubar.Controls.Add(cmdClose);

            ecPanel = new EmployeeCubePanel(centerPanel.Name + "_ecPanel", "ItemPanel") { Dock = DockStyle.Fill };

            menubar_playswitch = new StartStopButton(centerPanel.Name + "_PlaySwitch") { Anchor = AnchorStyles.Top | AnchorStyles.Left };

            Panel menubarDown = LayoutUtils.CreateMenubar(centerPanel.Name + "_menubarDown", DockStyle.Bottom, true);
            menubarDown.Controls.Add(menubar_playswitch);

            Controls.Add(ecPanel);
            Controls.Add(menubar);
            Controls.Add(menubarDown);
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the same two handlers that InitializeLogic adds, so the player's station
            // stops calling into this popup once it is disposed.
            ClientMain.App.Player.Station.TechTree.OnTechTreeChanged -= OnTechTreeChanged;
            ClientMain.App.Player.Station.OnMoneyChanged -= OnMoneyChanged;
            DisposeLogic();
            base.Dispose(disposing);
        }


        public CubefarmRoom Room
        {
            get { return room; }
        }


        #region Logic

        private void InitializeLogic(CubefarmRoom room)
        {
            selectedAttribute = null;

            //create drop target
            ecPanel.Worker = room.Worker;
            // Dropping a Worker on the trashcan calls ResignWorker with the dropped object, which
            // opens a confirmation before anything is sent.
            DragDropData.EnableDrop(ecPanel.Trashcan, ResignWorker, null, typeof(Worker));
            DragDropData.EnableDropAt(ecPanel.Photo, room.Worker.DragDropId, room.Worker, typeof(Worker));

            // The photo is also a drag source that carries the current worker with a Move effect.
            // The callback given here releases the worker from the room and ignores its argument.
            DragDropData.EnableDrag(ecPanel.Photo, ecPanel.Worker.Object, null, DragDropEffects.Move, null, null, c => ReleaseWorker(), false, null);

            // Worker_PreAdd can veto placing a new worker in the slot. EduCheckChanged sends check
            // changes to AttributeSelected.
            ecPanel.Worker.PreAdd += Worker_PreAdd;
            ecPanel.EduCheckChanged += AttributeSelected;

            menubar_playswitch.MouseClick += (sender, e) =>
                {
                    if (e.MouseButton == GuiManager.Singleton.InputManager.GrabbingMouseButton )
                    {
                        StartButton_Clicked();
                    }
                };

            // When a process already exists, the panel is reset for the current worker. If an
            // attribute is already rising, that attribute is selected again, so the checks and the
            // bar match the running training.
            if( room.Process != null)
            {
                ChangeWorker();

                if (!room.Process.LevelUpAttributeIsNull)
                {
                    selectedAttribute = room.Process.LevelUpAttribute;
                    AttributeSelected(selectedAttribute.Value);
                }
            }

            ClientMain.App.Player.Station.TechTree.OnTechTreeChanged += OnTechTreeChanged;
            ClientMain.App.Player.Station.OnMoneyChanged += OnMoneyChanged;

        }

        private void ReleaseWorker()
        {
            room.ReleaseWorkerDelegation.Handle();
        }

        private void DisposeLogic()
        {
            DragDropData.ClearDrop(ecPanel.Trashcan);
            DragDropData.ClearDrop(ecPanel.Photo);
            DragDropData.ClearDrag(ecPanel.Photo);
            ecPanel.Worker.PreAdd -= Worker_PreAdd;
            ecPanel.EduCheckChanged -= AttributeSelected;
        }

        /// <summary>
        /// Blocks placing a worker only after the room's process has been paid for. With no
        /// process, or with an unpaid one, the add goes through.
        /// </summary>
        private WorkerCheckResult Worker_PreAdd(NamedDataSlot<Worker> arg1, Worker arg2)
        {
            if (room.Process != null && room.Process.HasPayed)
            {
                return WorkerCheckResult.Fail;
            }
            return WorkerCheckResult.Success;
        }

        /// <summary>
        /// Precondition: selectedAttribute must be set, because Value on a null nullable throws
        /// InvalidOperationException. The method refreshes the worker's data, re-applies the
        /// attribute to redraw the bar and shows the button as stopped.
        /// </summary>
        public void AttributeRaised()
        {
            ecPanel.WorkerChanged(room);
            AttributeSelected(selectedAttribute.Value);

            menubar_playswitch.Stop();
        }


        /// <summary>
        /// Asks the process to take attr. If the process refuses, the previous selection is offered
        /// again; when that is accepted, its education panel is shown and selectedAttribute stays
        /// unchanged. For example, with Y selected and X refused, the panel falls back to Y.
        /// </summary>
        private void AttributeSelected(EmployeeAttribute attr)
        {
            if (room.Process == null)
            {
                return;
            }

            if (!room.Process.TrySetAttribute(attr))
            {
                if (selectedAttribute.HasValue && room.Process.TrySetAttribute(selectedAttribute.Value))
                {
                    ecPanel.SetEduPanel(selectedAttribute.Value);
                }
                return;
            }
            ecPanel.SetEduPanel(attr);
            selectedAttribute = attr;


            // Shows a preview of the chosen attribute: current points, points needed for the next
            // level, and a duration the process calculates for this attribute, since nothing may
            // be rising yet.
            ecPanel.SetExperienceBar(room.Worker.Object.GetAttributePoints(selectedAttribute.Value),
                room.Worker.Object.GetLevelUpPoints(selectedAttribute.Value),
                room.Process.CalculateRemainingDuration(selectedAttribute.Value),
                attr);
            SimulationUpdate();
        }



        private void ClearAttribute()
        {
            selectedAttribute = null;
            ecPanel.ClearEduChecks();
            ecPanel.ResetExperienceBar();
        }

        /// <summary>
        /// Called when the room's worker changes. The old selection is cleared before the panel
        /// reloads the new worker, and training is shown as stopped.
        /// </summary>
        public void ChangeWorker()
        {
            ClearAttribute();
            ecPanel.WorkerChanged(room);

            menubar_playswitch.Stop();
        }


        private void StartAttributeRise()
        {
            if (room.Process == null)
            {
                return;
            }
            // Sends the start only when no attribute is rising yet and one is selected, so nothing
            // is sent from here while a rise is already set.
            if (room.Process.LevelUpAttributeIsNull && selectedAttribute.HasValue)
            {
                StartAttributeRiseMessage toSend = new StartAttributeRiseMessage(room, selectedAttribute.Value);
                GameActions.ClientToServer.Dispatcher.Dispatch(toSend);
            }
        }

        /// <summary>
        /// While an attribute rises, the bar uses the process's own RemainingDuration and the base
        /// update runs. Otherwise the bar is cleared only when nothing is selected, which keeps the
        /// preview from AttributeSelected, and the base update is skipped.
        /// </summary>
        public override void SimulationUpdate()
        {
            if (room.Process == null)
            {
                return;
            }

            if (!room.Process.LevelUpAttributeIsNull)
            {
                EmployeeAttribute attr = room.Process.LevelUpAttribute;
                ecPanel.SetExperienceBar(room.Worker.Object.GetAttributePoints(attr),
                    room.Worker.Object.GetLevelUpPoints(attr),
                    room.Process.RemainingDuration,
                    attr);
            }
            else
            {
                if (selectedAttribute == null)
                {
                    ecPanel.ResetExperienceBar();
                }
                return;
            }
            base.SimulationUpdate();

        }



        private void ResignWorker(object data)
        {
            // The cast holds because the trashcan drop was registered for typeof(Worker).
            WorkerDialog.Show(this, "ResignWorkerDialog", (Worker)data, ConfirmationMode.Other, "confirmation_worker_fire", this.ResignConfirmed);
        }

        private void ResignConfirmed(Worker worker)
        {
            ResignWorkerMessage toSend = new ResignWorkerMessage(worker);
            GameActions.ClientToServer.Dispatcher.Dispatch(toSend);
            // The resign message goes out for whichever worker was dropped, but the room slot is
            // released only when that worker is the one shown here.
            if (ecPanel.Worker.Object == worker)
            {
                ReleaseWorker();
            }
            AudioManager.PlayEffect("stafffire");

        }

        /// <summary>
        /// After a tech change the prices are refreshed and the bar is redrawn.
        /// </summary>
        private void OnTechTreeChanged()
        {
            if (ecPanel != null)
            {
                ecPanel.UpdatePrices(room);
            }
            SimulationUpdate();
        }

        private void OnMoneyChanged()
        {
            if (ecPanel != null)
            {
                ecPanel.UpdateButtons(room);
            }
        }

        private void StartButton_Clicked()
        {
            // A stopped button with an attribute selected asks to start; on confirmation the start
            // message is sent and the process resumes. A running button asks to pause instead. A
            // stopped button with no selection does nothing.
            if (menubar_playswitch.State == StartStopState.Stopped && selectedAttribute != null)
            {
                WorkerDialog.Show(this, "RaiseConfirm", ecPanel.Worker.Object, ConfirmationMode.Other, "confirmation_worker_train", worker =>
                {
                    StartAttributeRise();
                    PausableProcessPopupHelper.Resume(room.Process, menubar_playswitch);
                });
            }
            else if (menubar_playswitch.State == StartStopState.Running)
            {
                WorkerDialog.Show(this, "RaiseConfirm", ecPanel.Worker.Object, ConfirmationMode.Other, "confirmation_worker_stoptrain", worker => PausableProcessPopupHelper.Pause(room.Process, menubar_playswitch));
            }

            
        }

        #endregion
    }
}
