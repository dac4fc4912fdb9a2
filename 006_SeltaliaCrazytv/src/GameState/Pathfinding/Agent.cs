/*
 * Moves a guy along a pathfinder route and drives its walking or segway animation. CreatePath asks
 * the guy's active pathfinder for a route from the guy's current position and stores it through
 * SetPath. Each render frame, UpdateAgentPosition samples that path at the current game time,
 * moves and turns the guy, and sets bShouldWalk; UpdateAnim then acts on it. bShouldWalk is what
 * the current frame wants and bIsWalking is what the previous frame applied, so animations change
 * only on transitions. The path itself is not serialized: saving keeps only its final waypoint,
 * and loading builds a new route to that point.
 */
using System;
using System.IO;
using Mogre;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Crazytv.GameState;
using Seltalia.Pathfinding;

namespace Seltalia.Crazytv.GameState.Pathfinding
{
    [Serializable]
    [Network(isNetworked = false)]
    public class Agent : GameObject
    {
        /// <summary>
        /// Turns guy speed into animation playback rate: a speed of 40 plays at rate 1.0 and a
        /// speed of 50 at 1.25.
        /// </summary>
        private const float ANIMATION_SPEED_RELATION = 40.0f;
        public static float WalkSpeed = 50;
        /// <summary>
        /// Shared by every agent built from a guy, so each one gets a distinct name within the
        /// running process: Agent_0, Agent_1 and so on.
        /// </summary>
        private static uint agentCounter = 0;

        /// <summary>
        /// States of the animation machine in UpdateAnimSegway, which runs only while
        /// bShouldUseSegway is set.
        /// </summary>
        private enum SegwayState
        {
            not_on_segway,
            on_segway,
            entering_segway,
            leaving_segway,
        }

        //not synchronized vars
        protected readonly NetworkVar<string> name;
        [NonSerialized]
        protected readonly NetworkVar<NetworkedPathObject> agentPath;
        /// <summary>
        /// Destination and out-of-grid flag of the last waypoint. They are filled just before
        /// saving and used once after loading to rebuild the path.
        /// </summary>
        protected Vector3? saveDestination;
        protected bool saveIsOutOfGrid;
        
        protected readonly NetworkVar<Guy> guy;

        private bool bShouldUseSegway;
        private bool bIsOnSegway;
        private bool bChangeingSegwayState;
        /// <summary>
        /// UpdateAnim copies bShouldWalk into bIsWalking at its end, so the two differ only on the
        /// frame walking starts or stops.
        /// </summary>
        private bool bShouldWalk;
        private bool bIsWalking;
        private SegwayState segwayState;
        
        public string Name
        {
            get { return name; }
            set { name.Set(value); }
        }

        public PathObject AgentPath
        {
            get { return ((NetworkedPathObject) agentPath).Path; }
            // Disposes any previous path before storing the new one.
            set
            {
                if (AgentPath != null)
                    AgentPath.Dispose();
                agentPath.Set(new NetworkedPathObject(value));
            }
        }

        public int WPCount
        {
            get { return AgentPath == null ? 0 : AgentPath.Waypoints.Count; }
        }

        internal Guy Guy
        {
            get { return guy; }
        }

        public bool PathFinished
        {
            get
            {
                if (AgentPath == null)
                    return true;
                // A path counts as finished once its finish time is at or before the current game
                // time; having no path also counts as finished.
                return AgentPath.PathFinishedTime <= Game.Instance.Time.GameTime;
            }
        }

        public Agent(int objectId) : base(objectId)
        {
        }

        internal Agent(Guy guy)
        {
            this.Name = "Agent_" + agentCounter++;
            this.guy.Set(guy);
            // Registers for render-frame updates, which call On_RenderUpdate.
            Game.Instance.Time.UpdaterRenderFrame.Add(this);
        }

        protected override void Dispose(bool isDisposing)
        {          
            if (isDisposing)
            {
                SetPath(null);
            }
            base.Dispose(isDisposing);
        }

        public override void OnPreSaveGame()
        {
            if (AgentPath == null)
            {
                saveDestination = null;
            }
            else
            {
                // Advances the agent along the current path first, so the guy's stored location is
                // current when saved.
                HACK_UpdateAgentPosition();
                Waypoint wp = AgentPath.Waypoints.Last.Value;
                saveDestination = wp.Position;
                saveIsOutOfGrid = wp.Node_type == NodeType.OUT_OF_GRID;
            }
            base.OnPreSaveGame();
        }

        public override void OnPostLoadGame()
        {
            base.OnPostLoadGame();
            if (saveDestination != null)
            {
                // Builds a new route from the guy's loaded position instead of restoring the old
                // path, so the route and its timing can differ from those before the save.
                CreatePath((Vector3)saveDestination, saveIsOutOfGrid);
                saveDestination = null;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public override void On_RenderUpdate()
        {
            UpdateAgentPosition();
            base.On_RenderUpdate();
        }

        private void UpdateAgentPosition()
        {
            // A newly assigned path, or no path, resets the walk wish; the status read below can
            // set it again in the same frame.
            if (agentPath._WasUpdated || AgentPath == null)
                bShouldWalk = false;
            
            if (AgentPath != null)
            {
                // Each frame the path is pointed at the logic manager of the guy's current
                // pathfinder before it is queried.
                AgentPath.LogicManager = Guy.ActivePathFinder.GetInternalPathfinder().LogicManager;
                // A null status sets the guy to waiting and leaves its location unchanged.
                PathQuery? status = AgentPath.GetStatus(Game.Instance.Time.GameTime);

                if (status.HasValue)
                {
                    if (status.Value.Walking && !status.Value.PathFinished)
                    {
                        VisualSetWalking();
                    }
                    else
                    {
                        VisualSetWaiting();
                    }
                    VisualSetLocation(status.Value.Position, status.Value.Rotation);
                }
                else
                    VisualSetWaiting();
            }
            UpdateAnim();
        }

        public void setIdle()
        {
            VisualSetIdle();
        }

        public void HACK_UpdateAgentPosition()
        {
            if (AgentPath == null)
                return;
            int i = AgentPath.Waypoints.Count;
            // Runs UpdateAgentPosition one time more than the waypoint count: with 3 waypoints, i
            // takes the values 3, 2, 1 and 0, giving 4 calls.
            while (i-- >= 0)
                UpdateAgentPosition();
        }

        public void CancelPath()
        {
            SetPath(null);
        }

        public bool CreatePath(Vector3 destination, bool allowOutOfGrid)
        {
            //update older path to current time
            if (AgentPath != null)
                HACK_UpdateAgentPosition();

            Vector3 position = Guy.Location.Position;
            // The route starts 100 game-time units from now at the guy's current position. If no
            // route is found, SetPath still disposes the old path, so a failed request leaves the
            // agent with no route.
            PathObject newPath = Guy.ActivePathFinder.GetInternalPathfinder().GetPath(Game.Instance.Time.GameTime + 100, position,
                destination, Guy.Speed, allowOutOfGrid);
            SetPath(newPath);

            return newPath != null;
        }

        private void SetPath(PathObject po)
        {
            // With no old path and no new one there is nothing to change, so the walk flags stay
            // as they are.
            if (AgentPath != null)
                AgentPath.Dispose();
            else if (po == null)
                return;

            AgentPath = po;

            //reset animations
            bShouldWalk = false;
            bIsWalking = false;
        }

        private void UpdateAnim()
        {
            // Without a guy or a skeletal controller nothing is animated, and bIsWalking keeps its
            // previous value.
            if (guy == null || Guy.GetSkeletalController() == null)
                return;

            if (bShouldUseSegway)
                UpdateAnimSegway();
            else
                UpdateAnimWalking();

            bIsWalking = bShouldWalk;
        }

        private void UpdateAnimWalking()
        {
            if (bShouldWalk)
            {
                // The walk animation is started only on the frame walking begins and removed only
                // on the frame it ends.
                if (bIsWalking)
                    return;
                Guy.GetSkeletalController().SetAnimation("walk", Guy.Speed / ANIMATION_SPEED_RELATION);
            }
            else
            {
                if (!bIsWalking)
                    return;
                Guy.GetSkeletalController().RemoveAnimation("walk", false);
            }
        }

        private void UpdateAnimSegway()
        {
            const string inAnim = "stand_segway_in_bag";
            const string outAnim = "stand_segway_out_bag";
            const string idleAnim = "stand_segway_idle_bag";

            switch (segwayState)
            {
                // Switches to the idle loop once the entry animation is no longer active or has
                // reached its end.
                case SegwayState.entering_segway:
                    //wait till animation is over
                    if (Guy.GetSkeletalController().ActiveAnimation() == inAnim)
                        if (Guy.GetSkeletalController().GetTimeToEnd() > 0)
                            break;

                    //segway animation is over.. go into idle animation
                    Guy.GetSkeletalController().SetAnimation(idleAnim, Guy.Speed / ANIMATION_SPEED_RELATION);
                    segwayState = SegwayState.on_segway;
                    break;

                case SegwayState.not_on_segway:
                    // Starting clears every running animation, so only the entry animation plays.
                    if (bShouldWalk == false)
                        break;
                    //start segway animation
                    Guy.GetSkeletalController().RemoveAllAnimations(false);
                    Guy.GetSkeletalController().SetAnimation(inAnim, Guy.Speed / ANIMATION_SPEED_RELATION, true);
                    segwayState = SegwayState.entering_segway;
                    break;

                case SegwayState.on_segway:
                    if (bShouldWalk)
                        break;
                    //start anim to leave the segway
                    Guy.GetSkeletalController().SetAnimation(outAnim, Guy.Speed / ANIMATION_SPEED_RELATION);
                    segwayState = SegwayState.leaving_segway;
                    break;

                // Waits while walking is still wanted. Once it is not, animations are cleared only
                // if the exit animation has ended, but the state returns to not_on_segway either
                // way.
                case SegwayState.leaving_segway:
                    if (bShouldWalk)
                        break;

                    if (Guy.GetSkeletalController().GetTimeToEnd() == 0)
                        Guy.GetSkeletalController().RemoveAllAnimations(false);
                    segwayState = SegwayState.not_on_segway;
                    break;
            }
        }

        /// <summary>
        /// Each visual setter also reloads bShouldUseSegway from the guy's visuals, so a change
        /// there takes effect on the next animation update.
        /// </summary>
        public void VisualSetIdle()
        {
            bShouldWalk = false;
            if (Guy != null && Guy.PersonVisuals != null)
                bShouldUseSegway = Guy.PersonVisuals.Segway;
        }

        private void VisualSetWalking()
        {
            bShouldWalk = true;
            if (Guy != null && Guy.PersonVisuals != null)
                bShouldUseSegway = Guy.PersonVisuals.Segway;
        }

        private void VisualSetWaiting()
        {
            bShouldWalk = false;
            if (Guy != null && Guy.PersonVisuals != null)
                bShouldUseSegway = Guy.PersonVisuals.Segway;
        }

        private void VisualSetLocation(Vector3 position, Quaternion orientation)
        {
            Vector3 direction = position - Guy.Location.Position;

            // With no movement, both position and orientation stay as they are.
            if (direction == Vector3.ZERO)
                return;

            Guy.Location.Position = position;

            Vector2 direction2d = new Vector2(direction.x, direction.z);
            // Tiny or purely vertical moves keep the old facing: a step of (0.01, 0, 0.01) has a
            // squared length of 0.0002 and does not turn the guy.
            if (direction2d.SquaredLength > 0.001f)
            {
                Quaternion? q = GetNormalizedLookatQuaternion(direction2d, Vector3.UNIT_Y);
                if (q != null)
                    Guy.Location.Orientation = (Quaternion) q;
            }
        }

        /// <summary>
        /// Builds a rotation about up from a 2D direction whose components are world x and z. ATan2
        /// gets x first, so angle 0 faces +z: (1, 0) gives pi/2, and (-1, 0) gives -pi/2, which is
        /// wrapped to 3pi/2 to keep angles in [0, 2pi). Returns null for a zero direction.
        /// </summary>
        public static Quaternion? GetNormalizedLookatQuaternion(Vector2 direction, Vector3 up)
        {
            if (direction == Vector2.ZERO)
                return null;

            Radian rot = Mogre.Math.ATan2(direction.x, direction.y);
            if (rot.ValueRadians < 0)
                rot += new Radian((float) (2*System.Math.PI));
            return new Quaternion(rot, up);
        }

        /// <summary>
        /// Adds nothing to the base serialization.
        /// </summary>
        protected override void NetClass_SerializeComplete(BinaryWriter outStream)
        {
            base.NetClass_SerializeComplete(outStream);
        }

        protected override void NetClass_SerializeUpdate(BinaryWriter outStream)
        {
            base.NetClass_SerializeUpdate(outStream);
        }

        protected override void NetClass_Deserialize(BinaryReader inStream)
        {
            base.NetClass_Deserialize(inStream);
        }
    }
}
