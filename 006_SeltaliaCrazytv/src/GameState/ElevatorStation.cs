/*
 * Holds one floor's station state: its floor, room builder, tech tree, money, employees and job
 * manager, with the networked values kept in NetworkVar fields. Employees are tracked in two
 * lists, every hire and the currently free ones. Adding a worker also registers it with the job
 * manager and gives it an idle task, while resigning first detaches it from its work room. Money
 * changes go through one private method that notifies local listeners and, for a Station, sends a
 * change message. Client visibility is pushed down to workers, to player avatars on the same floor
 * level and to the floor itself.
 */
#region Using directives

using System;
using System.Collections.Generic;
using Seltalia.Crazytv.GameActions.ServerToClient;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Crazytv.GameState.JobFramework.Tasks;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Serialization;
using Seltalia.Util.Threading;

#endregion

namespace Seltalia.Crazytv.GameState
{
    [Serializable]
    public class ElevatorStation : GameObject
    {
        /// <summary>
        /// Created by the full constructor, started in OnInitObjectServer, and disposed and set to
        /// null in On_ServerDispose, so the JobManager property returns null after disposal.
        /// </summary>
        protected JobManager jobManager;

        protected readonly GameObjectList<Worker> employees;

        /// <summary>
        /// Subset of employees without work; AddEmployee puts a new hire in both lists and
        /// RemoveEmployee takes it out of both.
        /// </summary>
        protected readonly GameObjectList<Worker> freeEmployees;


        protected readonly NetworkVar<Floor> floor;

        protected readonly NetworkVar<byte> floorLevel;

        protected readonly NetworkVar<RoomBuilder> roomBuilder;

        protected readonly NetworkVar<TechTree> techTree;

        protected readonly NetworkVar<int> money;

        /// <summary>
        /// Raised after each nonzero change made through IncreaseMoney or DecreaseMoney; SetMoney
        /// does not raise it.
        /// </summary>
        [NonSerialized] public Action OnMoneyChanged;

        private bool clientVisible;

        public JobManager JobManager
        {
            get { return jobManager; }
        }

        public GameObjectList<Worker> Employees
        {
            get { return employees; }
        }

        public GameObjectList<Worker> FreeEmployees
        {
            get { return freeEmployees; }
        }

        public Floor Floor
        {
            get { return floor; }
        }

        public byte FloorLevel
        {
            get { return floorLevel; }
        }

        public RoomBuilder RoomBuilder
        {
            get { return roomBuilder; }
        }

        public TechTree TechTree
        {
            get { return techTree; }
        }

        public int Money
        {
            get { return money; }
        }

        public bool ClientVisible
        {
            get { return clientVisible; }
            set
            {
                // Returning early when the value is unchanged avoids walking every station's
                // players again for a no-op assignment.
                if (clientVisible == value)
                {
                    return;
                }

                clientVisible = value;

                foreach (Worker worker in Employees)
                {
                    worker.Visible = value;
                }

                // Avatars are matched by floor level across all stations, so avatars from other
                // stations standing on this floor are toggled too.
                foreach (Station station in Game.Instance.Stations)
                {
                    foreach (Player player in station.Players)
                    {
                        if (player.FloorLevel == FloorLevel && player.Avatar != null)
                        {
                            player.Avatar.Visible = value;
                        }
                    }
                }
                Floor.ClientVisible = value;
            }
        }

        public ElevatorStation(int objectId)
            : base(objectId)
        {
        }

        public ElevatorStation(byte floorLevel) : this(floorLevel, Game.CurrentFloorSideLength)
        {
        }

        public override void OnPreDeserialization(SerializationContext context)
        {
            base.OnPreDeserialization(context);
        }

        /// <summary>
        /// Builds a fresh floor with the given side length; the room builder is created after the
        /// floor because it receives Floor.
        /// </summary>
        public ElevatorStation(byte floorLevel, int floorSideLength)
        {
            floor.Set(new Floor(floorLevel, floorSideLength));
            techTree.Set(new TechTree(null));
            this.floorLevel.Set(floorLevel);
            roomBuilder.Set(new RoomBuilder(Floor));
            jobManager = new JobManager(false, false);
        }

        public override void NetClass_ObjectCreated()
        {
            base.NetClass_ObjectCreated();
            // Subscribed here so client-side visibility is applied to workers hired after the
            // object exists.
            employees.GameObjectAdded += OnEmployeeAdded;
            employees.GameObjectRemoved += OnEmployeeRemoved;
        }

        /// <summary>
        /// A new station's job manager starts in its constructor; a loaded one starts here.
        /// </summary>
        protected override void OnInitObjectServer(bool isSaveGame)
        {
            base.OnInitObjectServer(isSaveGame);
            jobManager.OnInitObjectServer(isSaveGame);
        }

        private void OnEmployeeAdded(object sender, GameObjectEventArgs eventArgs)
        {
            if (ThreadManager.IsClient)
            {
                Worker worker = eventArgs.AffectedGameObject as Worker;
                if (worker == null)
                {
                    return;
                }

                // A new worker is made visible only when the local player is on this floor;
                // otherwise its visibility is left as it is.
                if (Floor.FloorLevel == Game.Instance.GetLocalPlayer().FloorLevel)
                {
                    worker.Visible = true;
                }
            }
        }

        private void OnEmployeeRemoved(object sender, GameObjectEventArgs eventArgs)
        {
            if (ThreadManager.IsClient)
            {
                Worker worker = eventArgs.AffectedGameObject as Worker;
            }
        }

        public override void On_ServerDispose()
        {
            // The job manager is disposed before base disposal.
            jobManager.Dispose();
            jobManager = null;
            base.On_ServerDispose();
        }

        public List<Worker> GetEmployeesByTag(Guy.GuyTags tag)
        {
            // Returns a new list, empty when no employee has the tag; changing it does not alter
            // the employees list.
            List<Worker> employeesByTag = new List<Worker>();
            foreach (Worker employee in employees)
            {
                if (employee.HasTag(tag))
                {
                    employeesByTag.Add(employee);
                }
            }
            return employeesByTag;
        }

        public virtual void AddEmployee(Worker worker)
        {
            // The Contains checks keep each worker at most once per list, so a second call for the
            // same worker adds no duplicate, though its task is still reset to Idle.
            if (!employees.Contains(worker))
            {
                employees.Add(worker);
            }

            if (!freeEmployees.Contains(worker))
            {
                freeEmployees.Add(worker);
            }

            JobManager.AddGuy(worker);
            JobManager.SetTask(worker, new Idle(), true);
        }

        public virtual void RemoveEmployee(Worker worker)
        {
            if (employees.Contains(worker))
            {
                employees.Remove(worker);
            }

            if (freeEmployees.Contains(worker))
            {
                freeEmployees.Remove(worker);
            }
        }

        public virtual void ResignEmployee(Worker worker)
        {
            if (worker == null)
            {
                return;
            }

            // A worker with a work room is first taken out of the job manager it is active in and
            // loses its room, then leaves both lists.
            if (worker.WorkRoom != null)
            {
                if (worker.ActiveJobManager != null)
                {
                    worker.ActiveJobManager.RemoveGuy(worker);
                }
                worker.WorkRoom = null;
            }

            RemoveEmployee(worker);
        }

        public virtual void IncreaseMoney(int value, MoneyIncreaseReason reason)
        {
            ChangeMoney(value);
        }

        public virtual void DecreaseMoney(int value, MoneyDecreaseReason reason)
        {
            ChangeMoney(-value);
        }

        /// <summary>
        /// Overwrites the balance without raising OnMoneyChanged or sending a message.
        /// </summary>
        internal virtual void SetMoney(int value)
        {
            money.Set(value);
        }

        private void ChangeMoney(int difference)
        {
            // A zero change is dropped so no event fires and no message is sent. Example: with
            // 100, DecreaseMoney(30) passes -30, the balance becomes 70, listeners run, and a
            // Station sends a message carrying -30.
            if (difference == 0)
            {
                return;
            }

            money.Set(money + difference);

            if (OnMoneyChanged != null)
            {
                OnMoneyChanged();
            }
            if (this is Station)
            {
                Game.Instance.SendMultipleAddressMessage(this as Station, new MoneyChangedMessage(this as Station, difference));
            }
        }
    }
}
