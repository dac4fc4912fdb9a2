using System;
using System.Collections.Generic;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameActions.ClientToServer;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState.GameEvents;
using Seltalia.Crazytv.GameState.GameEvents.Conditions;
using Seltalia.Crazytv.GameState.JobFramework.Tasks;
using Seltalia.Crazytv.GameSystem;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.MadGui;

namespace Seltalia.Crazytv.GameState
{
    /// <summary>
    /// gameState class to handle the whole process of production
    /// responsible for managing the Workers, incrementing Quality and a few more things
    /// </summary>
    [System.Serializable]
    public abstract class ProductionStep : PausableProcess, INamedSlotContainer
    {
        /// <summary>
        /// the namepart, which every worker name should contain
        /// the naming convention is WORKER_PREFIX +workerindex
        /// (workerindex is starting with 0)
        /// </summary>
        public const string WORKER_PREFIX = "worker_";
        /// <summary>
        /// the name of the resultslot
        /// </summary>
        public const string RESULT_NAME = "result";
        /// <summary>
        /// the name of the inputslot
        /// </summary>
        public const string INPUT_NAME = "input";
        /// <summary>
        /// the maximum possible quality level, which can be reached during production
        /// </summary>
        private const int MAXIMUM_QUALITY = 6;

        /// <summary>
        /// the worker slot list
        /// </summary>
        protected readonly NetworkList<WorkerSlot> workers;
        /// <summary>
        /// the worker count
        /// </summary>
        protected readonly NetworkVar<int> workerCount;
        /// <summary>
        /// the working worker count
        /// </summary>
        protected readonly NetworkVar<int> workingWorkerCount;
        /// <summary>
        /// the worker slot count
        /// </summary>
        protected readonly NetworkVar<int> workerSlots;
        /// <summary>
        /// the current production quality level
        /// </summary>
        protected readonly NetworkVar<int> currentQuality;
        /// <summary>
        /// flags, that determines wether a production can go on or is halted, 
        /// e.g when there are no free workers or the highest possible quality is reached. 
        /// </summary>
        protected readonly NetworkVar<bool> isProducing;
        /// <summary>
        /// flags if a process has ever run
        /// </summary>
        protected readonly NetworkVar<bool> hasStarted;
        /// <summary>
        /// the point count neccessary to get from quality applyable to this gamestep to the next quality level
        /// </summary>
        protected readonly NetworkVar<float> points;
        /// <summary>
        /// the nescessary pointcount to reach a higher quality level
        /// </summary>
        protected readonly NetworkVar<int> nextQualPoints;
        /// <summary>
        /// the current highest possible  level to which can be produced
        /// </summary>
        protected readonly NetworkVar<int> highestPossibleQuality;
        /// <summary>
        /// the remaining duration in rounds for each quality level
        /// </summary>
        protected readonly NetworkList<int> durations;
        /// <summary>
        /// the id of the parent room
        /// </summary>
        protected readonly NetworkVar<int> roomId;

        /// <summary>
        /// list of Workers, which are working at this step
        /// </summary>
        public NetworkList<WorkerSlot> Workers
        {
            get { return workers; }
        }

        /// <summary>
        /// the count of Workers, which are assigned to this step
        /// </summary>
        public int WorkerCount
        {
            get { return workerCount; }
        }

        /// <summary>
        /// the count of worker slots of this step
        /// </summary>
        public int WorkerSlots
        {
            get { return workerSlots; }
        }

        /// <summary>
        /// current quality level
        /// </summary>
        public int CurrentQuality
        {
            get { return currentQuality; }
        }

        /// <summary>
        /// current points
        /// </summary>
        public int Points
        {
            // The stored points are a float, so this truncates them toward zero for display and
            // for the remaining-duration estimate.
            get { return (int)(float)points; }
        }

        /// <summary>
        /// max points
        /// </summary>
        public int MaxPoints
        {
            get { return nextQualPoints; }
        }

        /// <summary>
        /// heighest possible quality
        /// </summary>
        public int MaxQuality
        {
            get { return highestPossibleQuality; }
        }

        /// <summary>
        /// list of duration in rounds for each quality level
        /// </summary>
        public NetworkList<int> Durations
        {
            get { return durations; }
        }
        /// <summary>
        /// the remaining duration in rounds
        /// </summary>
        public int RemainingDuration
        {
            // Returns 0 once the top level is reached. Below level 0 it falls back to the first
            // entry, and past the end of the list it falls back to the last one, so an index never
            // goes out of range.
            get
            {
                // already reached maximum possible quality level
                if (currentQuality == MaxQuality)
                    return 0;
                // current quality is equals to starting quality 
                if (currentQuality < 0)
                    return Durations.Count > 0 ? Durations[0] : 0;
                // current quality is higher than array durations - maybe equal? - return highest duration known..
                if (currentQuality > Durations.Count - 1)
                    return Durations.Count > 0 ? Durations[Durations.Count - 1] : 0;
                return Durations[currentQuality];
            }
        }
        /// <summary>
        /// the complete production duration in rounds
        /// </summary>
        public int CompleteDuration
        {
            get
            {
                // Entry N-1 holds the cumulative rounds to reach level N, so this is the total for
                // the whole run. With a highest quality of 5 it reads Durations[4].
                return highestPossibleQuality - 1 >= 0 ? Durations[highestPossibleQuality - 1] : 0;
            }
        }

        /// <summary>
        /// the parent production room
        /// </summary>
        public ProductionRoom Room
        {
            get { return (ProductionRoom)Game.Instance.GetObject(roomId); }
        }


        #region event/delegates

        public event Action<ProductionStep, Worker> WorkQuitted;
        public event Action<ProductionStep> QualityRaised;
        public event Action<ProductionStep> MaximumQualityLevelReached;
        public event Action ProductionStarted;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor used while deserializing
        /// </summary>
        /// <param name="objectId"></param>
        public ProductionStep(int objectId)
            : base(objectId)
        {
        }

        /// <summary>
        /// normal constructor
        /// </summary>
        /// <param name="maxWorkerCount"></param>
        protected ProductionStep(int maxWorkerCount, int roomId)
        {
            // Durations always has MAXIMUM_QUALITY entries, one per level.
            // EvaluateRemainingDuration indexes it directly and relies on that length.
            for (int i = 0; i < MAXIMUM_QUALITY; i++)               //fill durations
                Durations.Add(0);

            this.roomId.Set(roomId);
            workers.Set(new List<WorkerSlot>());
            for (int i = 0; i < maxWorkerCount; i++)
            {
                Workers.Add(new WorkerSlot(i, ObjectId));
            }
            highestPossibleQuality.Set(0);
            currentQuality.Set(0);
            // A new step starts paused and only produces after an explicit switch to play.
            IsPaused = true;
            workerSlots.Set(maxWorkerCount);
            // Subscribes the per-slot events. This must run after the worker slots above exist,
            // because the server init loops over them.
            OnInitObject(false);
        }
        #endregion

        #region init
        /// <summary>
        /// subscribes the necassary events (server)
        /// </summary>
        /// <param name="isSaveGame"></param>
        protected override void OnInitObjectServer(bool isSaveGame)
        {
            base.OnInitObjectServer(isSaveGame);
            // Subscriptions are only added for a new object. A savegame path is expected to have
            // them restored another way.
            if (isSaveGame == false)
            {
                for (int i = 0; i < Workers.Count; i++)
                {
                    Workers[i].ObjectAdded += AddWorker;
                    Workers[i].ObjectRemoved += QuitWork;
                }
            }
        }

        /// <summary>
        /// subscribes the necassary events (client)
        /// </summary>
        public override void NetClass_ObjectCreated()
        {
            // some other OnInitObjects are eventually missing, so we cant make the init in the base
            InitClient();
            base.NetClass_ObjectCreated();
        }

        /// <summary>
        /// initialisation for the client
        /// </summary>
        public void InitClient()
        {
            for (int i = 0; i < Workers.Count; i++)
            {
                Workers[i].ObjectAdded += ProductionStep_WorkerAdded;
                // PreAdd lets CheckWorker veto a drop before ObjectAdded fires and the assignment
                // is sent to the server.
                Workers[i].PreAdd += CheckWorker;
            }
        }

        /// <summary>
        /// informs the server about the added worker
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        void ProductionStep_WorkerAdded(NamedDataSlot<Worker> arg1, Worker arg2)
        {
            GameActions.ClientToServer.Message message = new ProductionJobAssignmentMessage(arg2, Room);

            GameActions.ClientToServer.Dispatcher.Dispatch(message);
        }
        #endregion

        /// <summary>
        /// called, when the production should be forced to close
        /// </summary>
        public virtual void TerminateProduction()
        {
            QuitAllWorkers(false);
        }

        /// <summary>
        /// called per round, during the active production process
        /// </summary>
        public override void On_SimulationUpdate()
        {
            base.On_SimulationUpdate();
            // Keeps isProducing in step with the current conditions and reports only real changes,
            // so OnPlayPauseChanged does not fire every round.
            if (isProducing != IsAbleToProduce())
            {
                isProducing.Set(!isProducing);
                OnPlayPauseChanged(isProducing);
            }

            if (!isProducing)
            {
                return;
            }

            // A zero target means the level's point cost has not been computed yet, for example on
            // the first producing round.
            if (nextQualPoints == 0)
            {
                nextQualPoints.Set(GetQualityPoints(currentQuality));
            }

            if (!hasStarted)
            {
                if (ProductionStarted != null)
                    ProductionStarted();
                hasStarted.Set(true);
            }

            // quitWork is true here, so computing the speed can also remove workers whose quality
            // skill no longer exceeds the current level.
            float speed = EvaluateSpeed(currentQuality, true);
            points.Set(points + speed);

            // This runs before the level-up check so the estimate uses the points of this round.
            EvaluateRemainingDuration(speed);

            // Surplus points are dropped on a level-up rather than carried over into the next
            // level.
            if (points >= nextQualPoints)
            {
                points.Set(0);
                nextQualPoints.Set(GetQualityPoints(currentQuality + 1));
                RaiseQuality();
            }

            // Skill growth only happens on rounds that actually produce, because of the early
            // return above.
            IncreaseWorkerSkills();
            OnGuiUpdateRequired();
        }

        /// <summary>
        /// a prestep to increase the worker skills
        /// </summary>
        private void IncreaseWorkerSkills()
        {
            for (int i = 0; i < WorkerSlots; i++)
            {
                // Only workers who have a work room gain experience, so workers that are assigned
                // but not yet in the room gain nothing.
                if (Workers[i].Object != null && Workers[i].Object.WorkRoom != null)
                {
                    GenderRole role = GetGenderRoleOf(i);
                    Workers[i].Object.IncreaseAttributePoints(GameData.Instance.ProductionAttributes.GetJobRoleData(role.Job).QualityAttribute, GameData.Instance.AttributeData.GetQualityXpUsageValue(Workers[i].Object[GameData.Instance.ProductionAttributes.GetJobRoleData(role.Job).QualityAttribute]));
                    Workers[i].Object.IncreaseAttributePoints(GameData.Instance.ProductionAttributes.GetJobRoleData(role.Job).SpeedUpAttribute, GameData.Instance.AttributeData.GetSpeedUpXpUsageValue(Workers[i].Object[GameData.Instance.ProductionAttributes.GetJobRoleData(role.Job).SpeedUpAttribute]));
                    Workers[i].Object.DecreaseAttributePoints(GameData.Instance.ProductionAttributes.GetJobRoleData(role.Job).SpeedDownAttribute, GameData.Instance.AttributeData.GetSpeedDownXpUsageValue(Workers[i].Object[GameData.Instance.ProductionAttributes.GetJobRoleData(role.Job).SpeedDownAttribute]));
                    if (Room.ActiveSabotage != null)
                    {
                        // This assumes the values of EmployeeAttribute run from 0 with no gaps,
                        // because each index is cast back to the enum.
                        for (int j = 0; j < Enum.GetValues(typeof(EmployeeAttribute)).Length; j++)
                            Workers[i].Object.DecreaseAttributePoints((EmployeeAttribute)j, Room.ActiveSabotage.ProductionEmployeeAttributeModifier);
                    }
                }

            }
        }

        /// <summary>
        /// evaluates the production speed
        /// </summary>
        /// <param name="quitWork"></param>
        /// <returns></returns>
        private float EvaluateSpeed(int quality, bool quitWork)
        {
            float speed = 0;
            int qualityValue, speedUpValue, speedDownValue;
            for (int i = 0; i < WorkerSlots; i++)
            {
                if (Workers[i].Object == null)
                {
                    continue;
                }
                GetAttributes(i, out qualityValue, out speedUpValue, out speedDownValue);

                if (IsQualityAttributeHighEnough(qualityValue, quality))
                {
                    if (!Workers[i].Object.IsWorking && quitWork)
                    {
                        continue;
                    }
                    // Each speed-down point costs twice a speed-up point, and every eligible
                    // worker adds at least 1. Example: up 5, down 3 gives 5-6=-1, which is clamped
                    // to 1.
                    int value = speedUpValue - (2 * speedDownValue);
                    if (value < 1)
                    {
                        value = 1;
                    }
                    speed += value;
                }
                else if (quitWork)
                {
                    // This raises WorkQuitted here, and DoQuitWork raises it again through the
                    // slot's removal event.
                    if (WorkQuitted != null)
                        WorkQuitted(this, Workers[i].Object);
                    QuitWork(i);
                }
            }

            // A sabotage divides the speed. Example: a multiplier of 2 turns 8 points per round
            // into 4.
            return speed / (Room.ActiveSabotage == null ? 1 : Room.ActiveSabotage.ProductionTimeMultiplicator);
        }

        /// <summary>
        /// evaluates the remaining production duration
        /// </summary>
        /// <param name="speed"></param>
        private void EvaluateRemainingDuration(float speed)
        {
            // Adding half the speed rounds to the nearest round instead of truncating. Example: 10
            // points left at speed 4 gives (10+2)/4 = 3 rounds.
            Durations[currentQuality] = speed > 0 ? (int)((MaxPoints - Points + (0.5f * speed)) / speed) : 0;
            if (Durations[currentQuality] < 0)
                Durations[currentQuality] = 0;
            // Later levels add up from the previous entry, each at the speed the current workers
            // would reach for that level.
            for (int i = currentQuality + 1; i < highestPossibleQuality; i++)
            {
                int qualityPoints = GetQualityPoints(i);
                speed = EvaluateSpeed(i, false);

                // If no worker qualifies for level i, speed is 0 and this divides by zero. In
                // float arithmetic that gives infinity or NaN before the int cast.
                Durations[i] = Durations[i - 1] + (int)((qualityPoints + (0.5f * speed)) / speed);
                if (Durations[i] < 0)
                    Durations[i] = 0;
            }
            // Levels beyond the reachable maximum are cleared so stale estimates do not stay in
            // the list.
            for (int i = highestPossibleQuality; i < MAXIMUM_QUALITY; i++)
            {
                Durations[i] = 0;
            }
        }

        protected virtual bool IsAbleToProduce()
        {
            return CheckForEnoughWorkers() && currentQuality < highestPossibleQuality && !IsPaused;
        }

        /// <summary>
        /// raises the quality
        /// </summary>
        protected virtual void RaiseQuality()
        {
            currentQuality.Set(currentQuality + 1);

            if (QualityRaised != null)
                QualityRaised(this);
            // Reaching the cap ends the step: all workers are released and a completion event is
            // raised. Otherwise, workers whose skill no longer exceeds the new level are released.
            if (currentQuality == highestPossibleQuality)
            {
                if (MaximumQualityLevelReached != null)
                    MaximumQualityLevelReached(this);
                AudioManager.PlayEffect("finishitem", Room.ElevatorStation as Station);
                QuitAllWorkers(true);
            }
            else
            {
                int qualityValue, speedUpValue, speedDownValue;
                for (int i = 0; i < WorkerSlots; i++)
                {
                    if (Workers[i].Object == null)
                    {
                        continue;
                    }

                    GetAttributes(i, out qualityValue, out speedUpValue, out speedDownValue);
                    // The check is qualityValue <= currentQuality, which mirrors
                    // IsQualityAttributeHighEnough: a worker must exceed the level to work on it.
                    if (qualityValue <= currentQuality)
                    {
                        QuitWork(i);
                    }
                }

                AudioManager.PlayEffect("productionstar", Room.ElevatorStation as Station);
            }


            GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(Room.ElevatorStation as Station, new Condition_Produce(Room, GetTelecast())));

            OnGuiUpdateRequired();
        }

        /// <summary>
        /// quits the work of all workers to this process
        /// </summary>
        /// <param name="maxQuality">whether the max quality of this step is reached</param>
        private void QuitAllWorkers(bool maxQuality)
        {
            for (int i = 0; i < WorkerSlots; i++)
            {
                if (Workers[i].Object != null)
                    QuitWork(i);
            }
            // The extra true argument marks that this event stands for a finished step, not just a
            // raised level.
            if (maxQuality)
            {
                GameEventManager.ServerInstance.CallGameEvent(new ConditionArgs(Room.ElevatorStation as Station, new Condition_Produce(Room, GetTelecast(), true)));
            }
        }

        /// <summary>
        /// quits the work of the specified worker
        /// </summary>
        /// <param name="worker"></param>
        public void QuitWork(Worker worker)
        {
            for (int i = 0; i < WorkerSlots; i++)
            {
                if (Workers[i].Object == worker)
                {
                    QuitWork(i);
                    break;
                }
            }
        }

        /// <summary>
        /// quits the work of the worker in the worker slot
        /// </summary>
        /// <param name="workerIndex"></param>
        public void QuitWork(int workerIndex)
        {
            Worker worker = Workers[workerIndex].Object;
            if(worker == null)
            {
                return;
            }

            // Removing the object from the slot fires ObjectRemoved on the server, which leads to
            // DoQuitWork. The bookkeeping happens there, not here.
            Workers[workerIndex].RemoveGameObject(worker);
        }

        /// <summary>
        /// is called, when the work should be quitted
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="worker"></param>
        public void QuitWork(NamedDataSlot<Worker> slot, Worker worker)
        {
            DoQuitWork(worker);
        }

        /// <summary>
        /// really performs the worker removal
        /// </summary>
        /// <param name="worker"></param>
        protected virtual void DoQuitWork(Worker worker)
        {
            if (WorkQuitted != null)
                WorkQuitted(this, worker);
            worker.GenderRole = new GenderRole(JobType.Unemployed);
            // The working count only changes for workers who actually started work, which keeps it
            // equal to the number of IsWorking workers.
            if (worker.IsWorking == true)
            {
                worker.IsWorking = false;
                workingWorkerCount.Set(workingWorkerCount - 1);
            }
            if (!worker.Station.FreeEmployees.Contains(worker))
                worker.Station.FreeEmployees.Add(worker);

            // The highest quality is recomputed after the count changes, because the news override
            // depends on WorkerCount.
            workerCount.Set(workerCount - 1);
            EvaluateHighestPossibleQuality();
            OnGuiUpdateRequired();
        }

        /// <summary>
        /// returns the worker slot list
        /// </summary>
        /// <param name="workers"></param>
        public void GetEmployees(out List<WorkerSlot> workers)
        {
            // This is the live backing list, not a copy, so changes made by the caller affect this
            // step.
            workers = (List<WorkerSlot>)this.workers;
        }

        /// <summary>
        /// invoked when a worker was added
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="worker"></param>
        private void AddWorker(NamedDataSlot<Worker> slot, Worker worker)
        {
            // The worker gets a StartWork task and is not marked as working until
            // StartWork(Worker) is called.
            worker.Station.JobManager.SetTask(worker, new StartWork(Game.Instance.GetObject(roomId) as ProductionRoom), true);
            if (worker.Station.FreeEmployees.Contains(worker))
                worker.Station.FreeEmployees.Remove(worker);
            workerCount.Set(workerCount + 1);
            EvaluateHighestPossibleQuality();
            OnGuiUpdateRequired();
            Game.Instance.SendMultipleAddressMessage((Room.ElevatorStation as Station).Players, new WorkerChangedMessage(Room.GetPopupType(), Room)); //can't do it client-side because all clients have updated anyways before the server was able to send something
        }

        public void StartWork(Worker worker)
        {
            for (int i = 0; i < WorkerSlots; i++)
            {
                WorkerSlot slot = Workers[i];
                if (slot.Object == worker)
                {
                    if (!slot.Object.IsWorking)
                    {
                        slot.Object.IsWorking = true;
                        slot.Object.GenderRole = GetGenderRoleOf(i);
                        workingWorkerCount.Set(workingWorkerCount + 1);
                    }
                    break;
                }
            }
        }

        public void SuspendWork(Worker worker)
        {
            for (int i = 0; i < WorkerSlots; i++)
            {
                WorkerSlot slot = Workers[i];
                if (slot.Object == worker)
                {
                    if (slot.Object.IsWorking)
                    {
                        slot.Object.IsWorking = false;
                        slot.Object.GenderRole = new GenderRole(JobType.Unemployed);
                        workingWorkerCount.Set(workingWorkerCount - 1);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// evaluates the heighest possible quality level to which can be produced
        /// </summary>
        protected virtual void EvaluateHighestPossibleQuality()
        {
            // The maximum skill of the assigned workers gives the reachable level, so with no
            // workers the cap is 0 and IsAbleToProduce is false.
            highestPossibleQuality.Set(0);
            int qualityValue, speedUpValue, speedDownValue;
            for (int i = 0; i < WorkerSlots; i++)
            {
                if (Workers[i].Object == null)
                    continue;
                GetAttributes(i, out qualityValue, out speedUpValue, out speedDownValue);
                // its actually qual + 1 , but since worker slots start with 0 its abbreviated
                if (highestPossibleQuality < qualityValue)
                    highestPossibleQuality.Set(qualityValue);
            }
        }

        #region getter/setter
        public abstract WorkerCheckResult CheckWorker(NamedDataSlot<Worker> slot, Worker worker);

        /// <summary>
        /// returns the worker at the specified index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public WorkerSlot GetWorkerAt(int index)
        {
            return Workers[index];
        }
        /// <summary>
        /// returns the index of the given worker
        /// </summary>
        /// <param name="worker"></param>
        /// <returns></returns>
        public int GetIndexOf(Worker worker)
        {
            for (int i = 0; i < WorkerSlots; i++)
                if (Workers[i].Object != null && Workers[i].Object.ObjectId == worker.ObjectId)
                    return i;
            return -1;
        }

        public abstract GenderRole GetGenderRoleOf(int idx);
        protected virtual bool IsQualityAttributeHighEnough(int qualityAttribute, int quality)
        {
            // A worker can lift quality from level q only if their skill exceeds q. Example: skill
            // 3 can produce levels 0 to 2.
            return qualityAttribute > quality;
        }
        public GenderRole GetGenderRoleOf(Worker worker)
        {
            int index = GetIndexOf(worker);
            if (index < 0)
                return new GenderRole(JobType.Unemployed);
            return GetGenderRoleOf(index);
        }
        #endregion

        public virtual bool CheckForEnoughWorkers()
        {
            return WorkerCount > 0;
        }

        public override bool CheckForSwitchToPlayPossible()
        {
            bool canWork = CheckForEnoughWorkers();
            if (!canWork)
            {
                string feedback = "feedback_text_11";
                // The feedback key is prefixed with the name of the open popup, so each popup can
                // have its own text.
                FeedbackDialog.Show(ClientMain.ModeGame.CurrentPopup, string.Format("{0}_{1}", ClientMain.ModeGame.CurrentPopup.Name, feedback), feedback, null);
            }
            return canWork;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                foreach (var workerSlot in workers)
                {
                    workerSlot.Dispose();
                }
                workers.Set(null);
                workerSlots.Set(0);
                MaximumQualityLevelReached = null;
                QualityRaised = null;
                WorkQuitted = null;

                isPaused.Set(true);
            }

            base.Dispose(isDisposing);
        }



        public bool ContainsSlot(string sName)
        {
            return GetSlot(sName) != null;
        }
        /// <summary>
        /// returns a slot with the given Name, if it was registered here
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        public IGameObjectContainer GetSlot(string sName)
        {
            if (sName == RESULT_NAME)
                return GetResult();
            if(sName == INPUT_NAME)
                return GetSource();
            if (sName.StartsWith(WORKER_PREFIX))
            {
                int workerIdx = GetWorkerIdx(sName);
                    // int.Parse throws on a suffix that is not numeric, and an index outside the
                    // list throws from the indexer.
                    return Workers[workerIdx];
            }
            return null;
        }

        /// <summary>
        /// source slot e.g. contansminight (ref)
        /// </summary>
        /// <returns></returns>
        protected virtual IGameObjectContainer GetSource()
        {
            return null;
        }

        protected int GetWorkerIdx(string name)
        {
            if (name.StartsWith(WORKER_PREFIX))
            {
                // Example: "worker_2" gives 2.
                return int.Parse(name.Replace(WORKER_PREFIX, ""));
            }
            else
            {
                throw new Exception("unexpected Name");
            }
        }
        protected abstract void GetAttributes(int workerIndex, out int qualityValue, out int speedUpValue, out int speedDownValue);
        protected abstract int GetQualityPoints(int qual);
        protected abstract IGameObjectContainer GetResult();

        protected abstract Telecast GetTelecast();
    }

        


}
