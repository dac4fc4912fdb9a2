using Seltalia.Crazytv.GameSystem.Network;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// Conception process gameState class
    /// </summary>
    [System.Serializable]
    public class ConceptionProduction : ProductionStep
    {
        /// <summary>
        /// maximum worker count, which can work at the Conception
        /// </summary>
        private const int MAX_WRITER_COUNT = 4;
        /// <summary>
        /// maximum possible quality of a Series to edit
        /// </summary>
        private const int MAX_QUALITY = 5;

        /// <summary>
        /// the concept which is created
        /// </summary>
        protected readonly NetworkVar<Concept> concept;
        protected readonly NetworkVar<ClientToServerDelegate_String> conceptTitleChanged;

        /// <summary>
        /// the concept which is created
        /// </summary>
        public Concept Concept
        {
            get { return concept; }
        }

        public ClientToServerDelegate_String ConceptTitleChanged
        {
            get { return conceptTitleChanged; }
        }
        #region constructor

        /// <summary>
        /// Constructor used while deserializing
        /// </summary>
        /// <param name="objectId"></param>
        public ConceptionProduction(int objectId) : base(objectId)
        {
        }

        /// <summary>
        /// constructor for a new Movieconcept
        /// </summary>
        /// <param name="movieGenre">the basic genre</param>
        /// <param name="room">the writers room</param>
        public ConceptionProduction(GenreMovie movieGenre, WritersRoom room)
            : base(MAX_WRITER_COUNT, room.ObjectId)
        {
            this.concept.Set(new Concept(new Movie(movieGenre)));
            // Concepts always cap at MAX_QUALITY here, whatever the workers' skills. Adding or
            // removing a worker later recomputes it from their skills.
            highestPossibleQuality.Set(MAX_QUALITY);
            OnInitObject(false);
        }

        /// <summary>
        /// constructor for a new Series concept
        /// </summary>
        /// <param name="seriesGenre">the basic genre</param>
        /// <param name="room">the writers room</param>
        public ConceptionProduction(GenreSeries seriesGenre, WritersRoom room)
            : base(MAX_WRITER_COUNT, room.ObjectId)
        {
            this.concept.Set(new Concept(new Series(seriesGenre, true)));

            highestPossibleQuality.Set(MAX_QUALITY);
            OnInitObject(false);
        }

        /// <summary>
        /// constructor for a new Show concept
        /// </summary>
        /// <param name="showGenre">the basic genre</param>
        /// <param name="room">the writers room</param>
        public ConceptionProduction(GenreShow showGenre, WritersRoom room)
            : base(MAX_WRITER_COUNT, room.ObjectId)
        {
            this.concept.Set(new Concept(new Show(showGenre)));

            highestPossibleQuality.Set(MAX_QUALITY);
            OnInitObject(false);
        }

        /// <summary>
        /// constructor for an existing concept
        /// </summary>
        /// <param name="concept">the concept, whose rating is the already reached quality level</param>
        /// <param name="room">the writers room</param>
        public ConceptionProduction(Concept concept, WritersRoom room)
            : base(MAX_WRITER_COUNT, room.ObjectId)
        {
            this.concept.Set(concept);
            // Production continues from the concept's existing rating instead of starting from 0.
            currentQuality.Set(concept.Rating.Value);

            highestPossibleQuality.Set(MAX_QUALITY);

            OnInitObject(false);
        }

        /// <summary>
        /// constructor for a existing Series or Show
        /// </summary>
        /// <param name="previousTelecast">the last production</param>
        /// <param name="room">the writers room</param>
        public ConceptionProduction(Telecast previousTelecast, WritersRoom room)
            : base(MAX_WRITER_COUNT, room.ObjectId)
        {
            if (previousTelecast.Serial == null)
            {
                // A serial is created on first reuse. Only series get a random episode count.
                previousTelecast.StartSerial(previousTelecast is Series ? Series.GetRandomEpisodeCount(true) : 0);
            }
            this.concept.Set(new Concept(previousTelecast.Clone()));
            // The name is cloned so that renaming this episode does not rename the previous one.
            this.Concept.TelecastName = Concept.TelecastName.Clone();
            this.Concept.Telecast.IsPostProduced = false;
            this.Concept.Rating.SetRating(0);



            // The new episode is added to the serial when it is created, before any production
            // happens.
            previousTelecast.Serial.AddEpisode(this.Concept.Telecast);

            highestPossibleQuality.Set(MAX_QUALITY);
            OnInitObject(false);
        }

        #endregion

        protected override void OnInitObjectServer(bool isSaveGame)
        {
            base.OnInitObjectServer(isSaveGame);
            if(isSaveGame == false)
            {
                // The rename delegate is created on the server only, and only for new objects. For
                // savegames it is restored along with the object.
                conceptTitleChanged.Set(new ClientToServerDelegate_String(RenameConcept));
            }
        }

        private void RenameConcept(string newName)
        {
            if (this.Concept != null)
            {
                this.Concept.TelecastName = new TelecastName(newName);
            }
        }

        /// <summary>
        /// flag, that determines wether a production is able to produce
        /// a movie concept needs no producer to be produceable, so its overridden from productionstep 
        /// </summary>
        /// <returns></returns>
        protected override bool IsAbleToProduce()
        {
            return base.IsAbleToProduce() && (this.Concept.Telecast != null);
        }

        /// <summary>
        /// raises the quality
        /// overrriden for setting the new rating
        /// </summary>
        protected override void RaiseQuality()
        {
            // The rating is set before the base raise, so event handlers and the produce condition
            // see the new rating.
            this.Concept.Telecast.Rating.SetRating(currentQuality + 1);
            base.RaiseQuality();
        }

        /// <summary>
        /// gets the role of the worker at the given index
        /// </summary>
        /// <param name="idx">index of the worker</param>
        /// <returns></returns>
        public override GenderRole GetGenderRoleOf(int idx)
        {
            return new GenderRole(JobType.Writer);
        }

        /// <summary>
        /// decides, whether the given worker is assignable or not for the given slot
        /// </summary>
        /// <param name="slot">the slot to which a worker should be tested</param>
        /// <param name="worker">the worker which should be tested</param>
        /// <returns>a tri state, which informs about the result</returns>
        public override WorkerCheckResult CheckWorker(NamedDataSlot<Worker> slot, Worker worker)
        {
            int index = GetWorkerIdx(slot.DragDropName);
            if ((index < 0) || (index >= WorkerSlots))
                return WorkerCheckResult.Fail;
            // MAX_QUALITY is compared directly, even though highestPossibleQuality may be lower
            // because of the workers' skills.
            if (currentQuality == MAX_QUALITY)
                return WorkerCheckResult.MaxReached;
            if (worker[GameData.Instance.ProductionAttributes.WriterAttributes.QualityAttribute] <= currentQuality)
                return WorkerCheckResult.Unskilled;
            return WorkerCheckResult.Success;
        }

        /// <summary>
        /// returns the necessary points to reach the next quality level
        /// overriden to determine whether the concept is a new one or just for raising the quality
        /// </summary>
        /// <param name="qual">the current quality level</param>
        /// <returns></returns>
        protected override int GetQualityPoints(int qual)
        {
            float modifier = 1;
            if (Concept.Telecast.Serial != null)
            {
                // The speed-up only applies once the serial has at least two episodes and this
                // level is still below the rating of the episode before last. Otherwise the
                // speed-down modifier applies.
                if (Concept.Telecast.Serial.Count > 1 && qual < Concept.Telecast.Serial.NextToLastEpisode.Rating.Value)
                { //doesn't make sense to do it when the serial doesn't have at least 2 episodes & when the new episode won't have global quality lower than highest other episode 
                    modifier = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.serial_production_speed_up);
                }
                else
                {
                    modifier = Game.Instance.TechData.getModifierDefaultValue(TechData.Modifier.serial_production_speed_down);
                }
            }
            // The cost grows linearly with the level and the telecast duration before the tech
            // tree adjusts it. Example: level 2 at duration 30 with modifier 1 gives 3*30 = 90
            // before the tech tree changes it.
            return (int)Room.ElevatorStation.TechTree.modifyValue(TechData.Modifier.writersroom_speed, modifier * (qual + 1) * Concept.Telecast.Duration);
        }

        /// <summary>
        /// returns the attributes, which are needed to determine the speed of production
        /// </summary>
        /// <param name="workerIndex"></param>
        /// <param name="qualityValue"></param>
        /// <param name="speedUpValue"></param>
        /// <param name="speedDownValue"></param>
        protected override void GetAttributes(int workerIndex, out int qualityValue, out int speedUpValue, out int speedDownValue)
        {
            qualityValue = Workers[workerIndex].Object[GameData.Instance.ProductionAttributes.WriterAttributes.QualityAttribute];
            speedUpValue = Workers[workerIndex].Object[GameData.Instance.ProductionAttributes.WriterAttributes.SpeedUpAttribute];
            speedDownValue = Workers[workerIndex].Object[GameData.Instance.ProductionAttributes.WriterAttributes.SpeedDownAttribute];
        }

        /// <summary>
        /// called when the worker quits the production
        /// </summary>
        /// <param name="worker"></param>
        protected override void DoQuitWork(Worker worker)
        {
            base.DoQuitWork(worker);
            if (WorkerCount == 0)
            {
                // The step is paused once the last writer leaves, so it does not resume on its own
                // when a new writer is assigned.
                IsPaused = true;
            }
        }

        protected override IGameObjectContainer GetResult()
        {
            return new ConceptSlot(ProductionStep.RESULT_NAME, ObjectId) {Object = this.Concept};
        }

        protected override Telecast GetTelecast()
        {
            return Concept.Telecast;
        }

        /// <summary>
        /// disposepattern
        /// </summary>
        /// <param name="isDisposing"></param>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
        }
    }
}
