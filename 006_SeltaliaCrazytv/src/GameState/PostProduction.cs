/*
 * Runs the post-production step for one telecast, in which a single worker slot raises the
 * telecast's rating by exactly one level and marks it as post-produced. The telecast constructor
 * sets the target to the current rating plus one and starts the step's quality at the current
 * rating. It rejects a telecast that is already post-produced, so the step cannot run twice on one
 * telecast. Workers are accepted only while the step is paused, and the step pauses itself once
 * its last worker quits.
 */
namespace Seltalia.Crazytv.GameState {
    using System;

    using Seltalia.Crazytv.GameSystem.Network;

    [Serializable]
    public class PostProduction : ProductionStep {
        /// <summary>
        /// Slot count that the telecast constructor passes to the base step.
        /// </summary>
        private const int MAX_CUTTERS = 1;
        protected readonly NetworkVar<Telecast> telecast;

        protected readonly NetworkVar<int> maxRating;

        public Telecast Telecast {
            get {
                return this.telecast;
            }
        }

        public PostProduction(int objectId) : base(objectId) {}

        public PostProduction(Telecast telecast,
                        PostProductionRoom room) : base(MAX_CUTTERS, room.ObjectId) {
            if (telecast.IsPostProduced) {
                throw new Exception("The given telecast has already been post produced!");
            }

            this.telecast.Set(telecast);
            // Example: a telecast rated 3 gets a target of 4, and the step starts at quality 3.
            this.maxRating.Set(telecast.Rating.Value + 1);
            this.currentQuality.Set(telecast.Rating.Value);
        }

        protected override bool IsAbleToProduce() {
            return base.IsAbleToProduce() && !this.Telecast.IsPostProduced;
        }

        /// <summary>
        /// The required points ignore qual and depend only on the target rating and the length; for
        /// example, a target of 4 and a duration of 30 give 120 before the postproduction_speed
        /// modifier.
        /// </summary>
        protected override int GetQualityPoints(int qual) {
            return (int)this.Room.ElevatorStation.TechTree.modifyValue(TechData.Modifier.postproduction_speed, (int)this.maxRating * this.Telecast.Duration);
        }

        protected override bool IsQualityAttributeHighEnough(int qualityAttribute, int quality) {
            return qualityAttribute >= quality;
        }

        protected override void GetAttributes(int workerIndex, out int qualityValue, out int speedUpValue, out int speedDownValue) {
            qualityValue = this.Workers[workerIndex].Object[GameData.Instance.ProductionAttributes.PostProductionAttributes.QualityAttribute];
            speedUpValue = this.Workers[workerIndex].Object[GameData.Instance.ProductionAttributes.PostProductionAttributes.SpeedUpAttribute];
            speedDownValue = this.Workers[workerIndex].Object[GameData.Instance.ProductionAttributes.PostProductionAttributes.SpeedDownAttribute];
        }

        protected override void RaiseQuality() {
            // The rating and the post-produced flag are set before the base step advances, so
            // IsAbleToProduce reports false from then on.
            this.Telecast.Rating.SetRating(this.maxRating);
            this.Telecast.IsPostProduced = true;
            base.RaiseQuality();
        }

        public override GenderRole GetGenderRoleOf(int idx) {
            return new GenderRole(JobType.PostProducer);
        }

        public override WorkerCheckResult CheckWorker(NamedDataSlot<Worker> slot, Worker worker) {
            int k = this.GetWorkerIdx(slot.DragDropName);
            if (k < 0 || k >= this.WorkerSlots) {
                return WorkerCheckResult.Fail;
            }
            // Workers can only be placed while the step is paused and the telecast is not yet
            // post-produced.
            if (!this.IsPaused || this.Telecast.IsPostProduced) {
                return WorkerCheckResult.Fail;
            }
            // An attribute equal to the current rating is enough: with rating 3, an attribute of 3
            // passes and an attribute of 2 is Unskilled.
            if (worker[GameData.Instance.ProductionAttributes.PostProductionAttributes.QualityAttribute] <
                this.Telecast.Rating.Value) {
                return WorkerCheckResult.Unskilled;
            }
            return WorkerCheckResult.Success;
        }

        public override void TerminateProduction() {
            this.Telecast.ReleaseFromProduction();
            base.TerminateProduction();
        }

        protected override void DoQuitWork(Worker worker) {
            base.DoQuitWork(worker);
            // Pausing when the last worker leaves lets CheckWorker accept a replacement, because
            // it refuses workers while the step runs.
            if (this.WorkerCount == 0) {
                this.IsPaused = true;
            }
        }

        protected override void EvaluateHighestPossibleQuality() {
            // The reachable quality is set to the fixed target, whatever the workers' attributes.
            this.highestPossibleQuality.Set(this.maxRating);
        }

        protected override IGameObjectContainer GetResult() {
            return new TelecastSlot(RESULT_NAME, this.ObjectId) { Object = Telecast };
        }

        protected override Telecast GetTelecast() {
            return this.Telecast;
        }
    }
}
