/*
 * Runs one tech research at a time plus a sabotage-buy countdown; the station constructor
 * registers the room with the simulation updater, and each update ticks both down once. The names
 * of running techs are shared through the station's ActiveResearchProcesses, so one tech cannot be
 * researched in two rooms of a station at once. When the research countdown reaches zero, the
 * station's tech level rises, ResearchFinished is raised and the tech is cleared. The sabotage
 * countdown raises its event and a sabotage game event once each time ResetSabotageTimer restarts
 * it.
 */
namespace Seltalia.Crazytv.GameState {
    using System;

    using Crazytv.GameState.GameEvents;

    using Seltalia.Crazytv.GameSystem.Network;


    [Serializable]
    public class ResearchRoom : Room {
        [NonSerialized]
        private Action guiUpdateRequired;

        private Action sabotageTimerFinished;

        private Action researchFinished;

        protected readonly NetworkVar<int> sabotageBuyTimer;

        protected readonly NetworkVar<int> sabotageBuyTimerMax;

        /// <summary>
        /// Set once the sabotage countdown has fired, which keeps it from firing again until the
        /// next reset.
        /// </summary>
        protected readonly NetworkVar<bool> sabotageTimerAtZero;

        public readonly NetworkVar<int> researchTimer;

        /// <summary>
        /// Starting length of the current research; researchTimer counts down from this value.
        /// </summary>
        protected readonly NetworkVar<int> researchDuration;

        protected readonly NetworkVar<Tech> currentResearchTech;

        #region properties

        public int SabotageBuyTimer {
            get {
                return this.sabotageBuyTimer;
            }

            set {
                this.sabotageBuyTimer.Set(value);
            }
        }

        public int SabotageBuyTimerMax {
            get {
                return this.sabotageBuyTimerMax;
            }
        }

        public int ResearchTimer {
            get {
                return this.researchTimer;
            }

            set {
                this.researchTimer.Set(value);
            }
        }

        public int ResearchDuration {
            get {
                return this.researchDuration;
            }
        }

        public Tech CurrentResearchTech {
            get {
                return this.currentResearchTech;
            }

            // Null zeroes the timer and frees the tech name in the station. A tech already active
            // anywhere in the station is ignored; any other tech is stored and registered, and its
            // BuildTimeInMinutes becomes the timer.
            set {
                if (value == null) {
                    this.ResearchTimer = 0;

                    if (currentResearchTech != null) {
                        this.Station.ActiveResearchProcesses.Remove(CurrentResearchTech.Name);
                    }
                    currentResearchTech.Set(null);

                    return;
                }
                if (this.Station.ActiveResearchProcesses.Contains(value.Name)) {
                    return;
                }

                this.currentResearchTech.Set(value);
                this.Station.ActiveResearchProcesses.Add(value.Name);

                this.ResearchTimer = value.BuildTimeInMinutes;
            }
        }

        public event Action GuiUpdateRequired {
            // Every subscriber, including the new one, is notified as soon as a handler is added.
            add {
                this.guiUpdateRequired += value;
                OnGuiUpdateRequired();
            }
            remove {
                this.guiUpdateRequired -= value;
            }
        }

        public event Action SabtageTimerFinished {
            add {
                this.sabotageTimerFinished += value;
            }
            remove {
                this.sabotageTimerFinished -= value;
            }
        }

        public event Action ResearchFinished {
            add {
                this.researchFinished += value;
            }
            remove {
                this.researchFinished -= value;
            }
        }

        #endregion

        public ResearchRoom(int objectId) : base(objectId) {}

        public ResearchRoom(Station station, System.Drawing.Point position,
                                    Orientation orientation) : base(station, "research", position, orientation) {
            Game.Instance.Time.UpdaterSimulation.Add(this);
            // The full sabotage countdown is the tech-modified timer value rounded to a whole
            // number of updates.
            this.sabotageBuyTimerMax.Set((int)Math.Round(station.TechTree.modifyValue(TechData.Modifier.sabotage_timer)));
            // A timer at zero with the fired flag set means nothing fires until ResetSabotageTimer
            // is called.
            this.SabotageBuyTimer = 0;
            this.sabotageTimerAtZero.Set(true);

            OnInitObject(false);
        }

        public void StartResearch(Tech tech) {
            // A tech already running in this station is neither started nor charged.
            if (this.Station.ActiveResearchProcesses.Contains(tech.Name)) {
                return;
            }
            // The setter registers the tech name and sets the timer before the price is deducted.
            this.CurrentResearchTech = tech;
            this.ElevatorStation.DecreaseMoney(tech.Price, MoneyDecreaseReason.Research);
            this.ResearchTimer = tech.BuildTimeInMinutes;
            this.researchDuration.Set(this.ResearchTimer);
        }

        public void AbortResearch() {
            this.CurrentResearchTech = null;
        }

        public override void On_SimulationUpdate() {
            base.On_SimulationUpdate();

            // Example: after a reset to 5, the timer counts down over five updates; the sixth
            // update fires once and sets the flag, and later updates do nothing.
            if (this.SabotageBuyTimer > 0) {
                this.SabotageBuyTimer--;
            } else if (this.sabotageBuyTimer == 0 && this.sabotageTimerAtZero == false) {
                if (this.sabotageTimerFinished != null) {
                    this.sabotageTimerFinished();
                }

                GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(ElevatorStation as Station, new GameEvents.Conditions.Condition_Sabotage(this, GameEvents.Parameters.Param_Custom.SABOTAGE_TIMER, string.Empty)));

                this.sabotageTimerAtZero.Set(true);
            }

            if (this.ResearchTimer > 0) {
                this.ResearchTimer--;
            } else if (this.CurrentResearchTech != null) {
                this.Station.TechTree.increaseTechLevel(this.CurrentResearchTech.TechType);

                if (this.researchFinished != null) {
                    this.researchFinished();
                }
                // Clearing through the setter also removes the name from the station's active
                // list, so StartResearch accepts the tech again.
                this.CurrentResearchTech = null;
            }
        }

        public override void On_RenderUpdate() {
            base.On_RenderUpdate();
            // Each render update notifies the GUI subscribers.
            OnGuiUpdateRequired();
        }

        private void OnGuiUpdateRequired() {
            if (this.guiUpdateRequired != null) {
                this.guiUpdateRequired();
            }
        }

        public void ResetSabotageTimer() {
            // Restarts the countdown from the tech-modified length and arms it to fire once more
            // at zero.
            this.SabotageBuyTimer = (int)Math.Round(this.Station.TechTree.modifyValue(TechData.Modifier.sabotage_timer));
            this.sabotageTimerAtZero.Set(false);
        }

        protected override void Dispose(bool isDisposing) {
            if (isDisposing) {
                this.guiUpdateRequired = null;
            }
            // Clearing the tech through the setter frees its name in the station's active list.
            this.CurrentResearchTech = null;
            base.Dispose(isDisposing);
        }
    }
}
