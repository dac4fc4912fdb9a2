/*
 * Base for rooms that host one production step at a time and link it to players and workers.
 * Worker start, suspend and quit calls are forwarded to the step; start and suspend are followed
 * by virtual hooks, and quits come back through the step's WorkQuitted event. The station
 * constructor creates two network delegates through which clients reach the server: one ends the
 * production and one removes the worker at a slot index. A subclass stores a new step in
 * production and then calls NewProductionStarted to wire its events. TerminateProduction notifies
 * the station, terminates and disposes the step, and clears it.
 */
namespace Seltalia.Crazytv.GameState {
    using System;

    using Seltalia.Crazytv.Client;
    using Seltalia.Crazytv.GameActions.ServerToClient;
    using Seltalia.Crazytv.GameSystem.Network;
    using Seltalia.Crazytv.MadGui;
    using Seltalia.Util.Threading;

    [Serializable]
    public abstract class ProductionRoom : Room {
        /// <summary>
        /// Subscribers to GuiUpdateRequired are kept here and are not serialized with the room.
        /// </summary>
        [NonSerialized]
        private Action guiUpdateRequired;

        protected readonly NetworkVar<ProductionStep> production;

        protected readonly NetworkVar<ClientToServerDelegate_Int32> quitWorker;

        protected readonly NetworkVar<ClientToServerDelegate> productionFinished;

        public event Action GuiUpdateRequired {
            add { this.guiUpdateRequired += value; }
            remove { this.guiUpdateRequired -= value; }
        }

        public event Action ProductionStarted;

        public abstract PopupType GetPopupType();

        public ProductionStep Production {
            get {
                return this.production;
            }
        }

        public ClientToServerDelegate_Int32 QuitWorkerDelegation {
            get {
                return this.quitWorker;
            }
        }

        public ClientToServerDelegate ProductionFinishedDelegation {
            get {
                return this.productionFinished;
            }
        }

        public ProductionRoom(int objectId) : base(objectId) {}

        /// <summary>
        /// Only this constructor creates the two client-to-server delegates; the objectId
        /// constructor leaves them unset.
        /// </summary>
        public ProductionRoom(Station station, string roomTypeId, System.Drawing.Point position,
                                 Orientation orientation)
                : base(station, roomTypeId, position, orientation) {
            this.productionFinished.Set(new ClientToServerDelegate(TerminateProduction));
            this.quitWorker.Set(new ClientToServerDelegate_Int32(QuitWorkerAt));
        }

        public override void On_ServerDispose() {
            // Ending the production first lets the step run its own termination before the room is
            // disposed.
            TerminateProduction();

            base.On_ServerDispose();
        }

        protected override void OnInitObjectServer(bool isSaveGame) {
            base.OnInitObjectServer(isSaveGame);

            if (this.Production != null) {
                // On a save-game load, only the GUI relay is attached here.
                this.Production.GuiUpdateRequired += OnGuiUpdateRequired;
                if (!isSaveGame) {
                    this.Production.WorkQuitted +=
                            (room, worker) => JobManager.Production_OnQuitWork(worker);
                }
            }
        }

        public void QuitWork(Worker worker) {
            if (this.Production != null) {
                this.Production.QuitWork(worker);
            }
        }

        public void SuspendWork(Worker worker) {
            if (this.Production != null) {
                this.Production.SuspendWork(worker);
                OnSuspendWork(worker);
            }
        }

        public void StartWork(Worker worker) {
            if (this.Production != null) {
                this.Production.StartWork(worker);
                OnStartWork(worker);
            }
        }

        /// <summary>
        /// Call this only after the new step is stored in production, because every subscription
        /// goes through Production.
        /// </summary>
        protected void NewProductionStarted() {
            this.Production.GuiUpdateRequired += OnGuiUpdateRequired;
            this.Production.WorkQuitted += ((room, worker) => JobManager.Production_OnQuitWork(worker));
            this.Production.WorkQuitted += OnQuitWork;
            this.Production.ProductionStarted += OnProductionStarted;
        }

        private void OnGuiUpdateRequired() {
            // Broadcasts to every player of the station, tagged with the subclass's popup type.
            Game.Instance.SendMultipleAddressMessage(this.Station.Players, new GuiUpdateRequiredMessage(GetPopupType(), this));
        }

        protected virtual void OnSuspendWork(Worker worker) {}

        protected virtual void OnStartWork(Worker worker) {}

        protected virtual void OnQuitWork(ProductionStep production, Worker worker) {}

        protected virtual void OnProductionStarted() {
            if (this.ProductionStarted != null) {
                this.ProductionStarted();
            }

            AudioManager.PlayEffect("productionstart", Station);
        }

        /// <summary>
        /// Empty hook that TerminateProduction calls while Production is still set, before the step
        /// is terminated and disposed.
        /// </summary>
        public virtual void ProductionFinished() {}

        protected virtual void TerminateProduction() {
            if (this.production == null)
                return;

            ProductionFinishedMessage infoMessage = new ProductionFinishedMessage(this);
            Game.Instance.SendMultipleAddressMessage(Station, infoMessage);

            // Runs before termination so overrides can still reach the current step; StudioRoom
            // uses this to unhook its pause handler.
            ProductionFinished();

            Production.TerminateProduction();

            Production.Dispose();
            // Clearing the value lets a new production start later; StudioRoom refuses to start
            // one while a step is set.
            this.production.Set(null);

            AudioManager.PlayEffect("productionabort", Station);
        }

        protected override void Dispose(bool isDisposing) {
            // Disposes the step and both delegates and clears their network values before the base
            // room is disposed.
            if (Production != null) {
                Production.Dispose();
                production.Set(null);
            }

            if (this.QuitWorkerDelegation != null) {
                this.QuitWorkerDelegation.Dispose();
                quitWorker.Set(null);
            }

            if (this.ProductionFinishedDelegation != null) {
                this.ProductionFinishedDelegation.Dispose();
                this.productionFinished.Set(null);
            }

            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Target of the quit delegate: index is the worker slot within the step, and nothing
        /// happens when there is no production.
        /// </summary>
        private void QuitWorkerAt(int index) {
            if (this.Production != null) {
                this.Production.QuitWork(index);
            }
        }
    }
}
