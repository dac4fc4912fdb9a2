/*
 * Films a concept in a studio room as a production step with one worker slot for each gender role
 * of the concept. The step only produces while every role slot holds a working worker. Each
 * quality raise sets the concept's telecast rating to one above the current quality, up to the
 * concept's own rating. An accepted worker needs a role quality attribute above the current
 * quality and, where the role names a sex, must match it. When the networked concept value is
 * created and whenever it changes, the room rebuilds its film scene.
 */
namespace Seltalia.Crazytv.GameState {
    using System;

    using Seltalia.Crazytv.GameSystem.Network;
    using Seltalia.Util.LogSystem;

    [Serializable]
    public class StudioProduction : ProductionStep {
        protected readonly NetworkVar<ConceptSlot> concept;

        protected readonly NetworkVar<int> maxRating;

        public Concept Concept {
            get {
                // The concept is held inside a ConceptSlot so that GetSource can return it as a
                // game object container.
                return ((ConceptSlot)this.concept).Object;
            }
        }

        public StudioProduction(int objectId) : base(objectId) {}

        public StudioProduction(Concept concept, StudioRoom room) : base(concept.GenderRoles.Count, room.ObjectId) {
            this.concept.Set(new ConceptSlot { Object = concept });
            this.maxRating.Set(this.Concept.Rating.Value);
        }

        public override void NetClass_ObjectCreated() {
            base.NetClass_ObjectCreated();
            this.concept.ValueHasChanged += this.concept_ValueHasChanged;
            // Called once directly so the scene is also built for the concept present at creation,
            // not only after later changes.
            concept_ValueHasChanged();
        }

        private void concept_ValueHasChanged() {
            ((StudioRoom) Room).CreateFilmScene();
            Room.AddParticleEffect("Build_6_5");
        }

        public override bool CheckForEnoughWorkers() {
            // Counts assigned workers, whereas IsAbleToProduce also requires all of them to be
            // working.
            return WorkerCount == this.Concept.GenderRoles.Count;
        }

        protected override bool IsAbleToProduce() {
            return base.IsAbleToProduce() && this.workingWorkerCount == Concept.GenderRoles.Count;
        }

        protected override void RaiseQuality() {
            // Example: at current quality 2, the telecast is rated 3 before the base step
            // advances.
            this.Concept.Telecast.Rating.SetRating(this.currentQuality + 1);
            base.RaiseQuality();
        }

        public override GenderRole GetGenderRoleOf(int idx) {
            try {
                return this.Concept.GenderRoles[idx];
            } catch (Exception ex) {
                Util.LogSystem.Logging.Error(ex);
                return new GenderRole(JobType.Unemployed);
            }
        }

        public override WorkerCheckResult CheckWorker(NamedDataSlot<Worker> slot, Worker worker) {
            int k = this.GetWorkerIdx(slot.DragDropName);
            if (k < 0 || k >= this.WorkerSlots) {
                return WorkerCheckResult.Fail;
            }
            // Once the concept's rating is reached, no worker can raise the quality further.
            if (this.currentQuality == this.maxRating) {
                return WorkerCheckResult.MaxReached;
            }
            var roleData = this.Concept.GenderRoles[k];

            // The attribute must exceed the current quality: at quality 2, an attribute of 2 is
            // Unskilled and 3 passes.
            if (worker[GameData.Instance.ProductionAttributes.GetJobRoleData(roleData.Job).QualityAttribute]
                <= this.currentQuality) {
                return WorkerCheckResult.Unskilled;
            }

            // Roles with Sex.undefined accept anyone; WrongGenre covers a worker whose sex does
            // not match the role.
            if ((roleData.Gender == Sex.Male && worker.Female) ||
                    (roleData.Gender == Sex.Female && !worker.Female)) {
                return WorkerCheckResult.WrongGenre;
            }
            return WorkerCheckResult.Success;
        }

        public override void TerminateProduction() {
            if (this.Concept != null) {
                this.Concept.Telecast.ReleaseFromProduction();
            }
            base.TerminateProduction();
        }

        protected override int GetQualityPoints(int qual) {
            // Example: quality 2, duration 30 and a genre scale factor of 2 need (2+1)*30*2 = 180
            // points before the studio_speed modifier.
            return (int)this.Room.ElevatorStation.TechTree.modifyValue(TechData.Modifier.studio_speed,
                            (qual + 1) *
                            this.Concept.Telecast.Duration *
                            GameData.Instance.GenreData.GetProductionScaleFactor(Concept.Telecast));
        }

        protected override void GetAttributes(int workerIndex, out int qualityValue, out int speedUpValue, out int speedDownValue) {
            if (this.Concept == null) {
                qualityValue = 0;
                speedUpValue = 0;
                speedDownValue = 0;
                return;
            }

            var roleData = Concept.GenderRoles[workerIndex];

            qualityValue = this.Workers[workerIndex].Object[
                            GameData.Instance.ProductionAttributes.GetJobRoleData(roleData.Job).
                                            QualityAttribute];
            speedUpValue = this.Workers[workerIndex].Object[
                            GameData.Instance.ProductionAttributes.GetJobRoleData(roleData.Job).
                                            SpeedUpAttribute];
            speedDownValue = this.Workers[workerIndex].Object[
                            GameData.Instance.ProductionAttributes.GetJobRoleData(roleData.Job).
                                            SpeedDownAttribute];
        }

        protected override void DoQuitWork(Worker worker) {
            // Any quit pauses the step, because production needs every role filled; the pause is
            // set before the base removes the worker.
            this.IsPaused = true;
            base.DoQuitWork(worker);
        }

        protected override void EvaluateHighestPossibleQuality() {
            base.EvaluateHighestPossibleQuality();

            if (this.highestPossibleQuality > this.maxRating) {
                this.highestPossibleQuality.Set(this.maxRating);
            }
        }

        protected override IGameObjectContainer GetResult() {
            var telecast = new TelecastSlot(RESULT_NAME, this.ObjectId);
            var studioRoom = (StudioRoom)this.Room;
            // Writes the room's final film info, built from the last worker bound to each
            // character, onto the telecast before the telecast becomes the result.
            Concept.Telecast.FilmInfo = studioRoom.FinalFilmInfo;
            telecast.Object = Concept.Telecast;

            return telecast;
        }

        protected override IGameObjectContainer GetSource() {
            return (ConceptSlot)this.concept;
        }

        protected override Telecast GetTelecast() {
            return this.Concept.Telecast;
        }

        protected override void Dispose(bool isDisposing) {
            if (isDisposing && Game.Instance.IsClient && this.Room != null) {
                // On the client, the studio plays the same particle effect when the step is
                // disposed as when its concept appears.
                this.Room.AddParticleEffect("Build_6_5");
            }
            base.Dispose(isDisposing);
        }
    }
}
