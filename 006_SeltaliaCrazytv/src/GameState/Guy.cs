/*
 * Abstract base for characters that take part in the job framework. Its name, status, tags, work
 * room, station, scene-point attachment and movement agent are each held in a NetworkVar.
 * ActiveJobManager decides which JobManager drives the guy, preferring the work room over the
 * station. On_ServerDispose removes the guy from that manager before disposal. Subclasses supply
 * Speed and may override the path finder and the visibility rule, and all three constructors end
 * in CommonInit, which sets the Standing status.
 */
namespace Seltalia.Crazytv.GameState
{
    using System;
    using System.Drawing;
    using Client.Visualization;
    using GameSystem;
    using GameSystem.Network;
    using GameSystem.Types;
    using JobFramework;
    using JobFramework.SceneData;
    using Mogre;
    using Objects;
    using Pathfinding;
    using Seltalia.Util;
    using Util;

    [Serializable]
    public abstract class Guy : VisualGuy, IJobGuy, ILocatable
    {
        #region GuyTags enum
        /// <summary>
        /// Flags, so a guy can carry both tags at once (value 3).
        /// </summary>
        [Flags]
        public enum GuyTags
        {
            IgnoreDayStartDayEnd = 1 << 0,
            Saboteur             = 1 << 1
        }
        #endregion

        protected readonly NetworkVar<GuyStatus> guyStatus = new NetworkVar<GuyStatus>();
        #region IJobGuy Members

        public GuyStatus GuyStatus
        {
            get { return guyStatus; }
            set { guyStatus.Set(value); }
        }

        protected readonly NetworkVar<ScenePoint> attachedTo = new NetworkVar<ScenePoint>();
        public ScenePoint AttachedTo
        {
            get { return attachedTo; }
            set { attachedTo.Set(value); }
        }

        protected readonly NetworkVar<string> firstName = new NetworkVar<string>();
        public string FirstName { get { return firstName; } }

        protected readonly NetworkVar<string> lastName = new NetworkVar<string>();

        public string LastName { get { return lastName; } }

        protected readonly NetworkVar<GuyTags> tags = new NetworkVar<GuyTags>();
        public bool HasTag(GuyTags tag)
        {
            // True only when every bit of tag is set, so HasTag(IgnoreDayStartDayEnd | Saboteur)
            // needs both tags.
            return (Tags & tag) == tag;
        }
        public void AddTag(GuyTags tag)
        {
            // AddTag and RemoveTag both write through the Tags setter and so through tags.Set;
            // removing a tag that is not present leaves Tags unchanged.
            Tags |= tag;
        }
        public void RemoveTag(GuyTags tag)
        {
            Tags = Tags & ~tag;
        }
        public GuyTags Tags
        {
            get { return tags; }
            set { tags.Set(value); }
        }
        #endregion

        protected readonly NetworkVar<Room> room = new NetworkVar<Room>();
        public Room WorkRoom
        {
            get { return room; }
            set { room.Set(value); }
        }

        public abstract float Speed { get; }

        protected readonly NetworkVar<ScenePoint> occupiedScenePoint = new NetworkVar<ScenePoint>();
        public ScenePoint OccupiedScenePoint
        {
            get { return occupiedScenePoint; }
            set { occupiedScenePoint.Set(value); }
        }

        protected readonly NetworkVar<ElevatorStation> station = new NetworkVar<ElevatorStation>();

        public ElevatorStation Station
        {
            get { return station; }
            set { station.Set(value); }
        }

        public JobManager ActiveJobManager
        {
            get
            {
                // Prefers the work room's job manager and falls back to the station's when no room
                // is set. It yields null when neither is set, which On_ServerDispose checks before
                // use.
                if (room == null && station == null)
                {
                    return null;
                }
                return room == null ? Station.JobManager : WorkRoom.JobManager;
            }
        }

        protected readonly NetworkVar<Agent> agent = new NetworkVar<Agent>();
        public Agent Agent
        {
            get { return agent; }
        }

        public virtual NetworkedPathFinder ActivePathFinder
        {
            get
            {
                // The default path finder is the station floor's; Avatar replaces it with the
                // floor at its player's level.
                return Station.Floor.Pathfinder;
            }
        }

        /// <summary>
        /// Construction from network
        /// </summary>
        /// <param name="objectId"></param>
        protected Guy(int objectId) : base(objectId)
        {
            CommonInit();
        }

        /// <summary>
        /// Construction for new guy in game
        /// </summary>
        /// <param name="female">If true make female, else make male</param>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <param name="station"></param>
        public Guy(string id, bool female, string firstName, string lastName, ElevatorStation station, System.Drawing.Point cellPosition, System.Drawing.PointF cellPrecisePosition, float yaw)
            : base(id, female, cellPosition, cellPrecisePosition, yaw)
        {
            this.firstName.Set(firstName);
            this.lastName.Set(lastName);
            // A new guy starts without a work room, so ActiveJobManager resolves to the station's
            // manager.
            room.Set(null);
            this.station.Set(station);
            // Each guy gets its own Agent, which Dispose releases.
            agent.Set(new Agent(this));
            CommonInit();
        }

        /// <summary>
        /// The parameterless form passes a null id, male, empty cell positions and a zero yaw to
        /// the base.
        /// </summary>
        protected Guy()
            : base(null, false, Point.Empty, PointF.Empty, new Radian())
        {
            CommonInit();
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // The agent is disposed and cleared only on explicit disposal, before the base
                // class is disposed.
                if (Agent != null) Agent.Dispose();
                agent.Set(null);
            }
            base.Dispose(isDisposing);
        }
        private void CommonInit()
        {
            guyStatus.Set(GuyStatus.Standing);
        }

        public override void NetClass_ObjectCreated()
        {
            base.NetClass_ObjectCreated();
            // save games Guys does not have a station at this point
            bool shouldBeVisible = Station != null && Game.Instance.GetLocalPlayer().FloorLevel == Station.FloorLevel;

            // Without a station the guy is hidden, because there is no floor level to compare.
            Visible = shouldBeVisible;
        }

        public override void On_ServerDispose()
        {
            // Removing the guy first lets the manager reset its jobs and free any attached scene
            // point before base disposal.
            if (ActiveJobManager != null)
            {
                ActiveJobManager.RemoveGuy(this);
            }
            base.On_ServerDispose();
        }

        protected override bool ShouldBeVisibleCheck()
        {
            // Same floor test as NetClass_ObjectCreated, used for later visibility checks.
            return Station != null && Station.FloorLevel == Game.Instance.GetLocalPlayer().FloorLevel;
        }
    }
}
