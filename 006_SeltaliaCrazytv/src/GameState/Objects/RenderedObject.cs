/*
 * Base for game objects that have a scene visualization and a networked location. Visibility has
 * two layers: the server owns serverVisible, replicated through a NetworkVar, while each client
 * keeps its own clientVisible. A visualization exists only when both flags hold,
 * ShouldBeVisibleCheck agrees and the object has a scene representation. On the client, the
 * Visible setter, the scene create and destroy notifications and the per-frame On_RenderUpdate
 * create or destroy the visualization to keep it in line with those flags.
 */
using System;
using Mogre;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.Client.Visualization.Animation;
using Seltalia.Crazytv.GameState.JobFramework;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;
using Seltalia.Crazytv.GameState.JobFramework.Tasks;
using Seltalia.Crazytv.GameState.Pathfinding;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;
using Seltalia.Util;
using Seltalia.Util.Threading;

namespace Seltalia.Crazytv.GameState.Objects
{
    [Serializable]
    public abstract class RenderedObject : GameObject, ILocatable
    {
        /// <summary>
        /// Being NonSerialized, this is false after deserialization, which lets On_RenderUpdate
        /// create the visualization again when the flags call for it.
        /// </summary>
        [NonSerialized]
        private bool visualizationExists = false;
        protected readonly NetworkVar<bool> serverVisible;
        protected bool clientVisible = false;
        protected readonly NetworkVar<PositionAndOrientation> location;

        public RenderedObject(int objectId) :
            base(objectId)
        {
        }

        /// <param name="autoUpdate">
        /// Should this object have the client render update function?
        /// </param>
        protected RenderedObject(bool autoUpdate)
        {
            // Adds this object to UpdaterRenderFrame; SetAutoUpdate can later add or remove it.
            if(autoUpdate)
                Game.Instance.Time.UpdaterRenderFrame.Add(this);
        }

        public override void On_ClientDispose()
        {
            // Clearing Visible first destroys the visualization on a client before the scene is
            // notified.
            Visible = false;

            if (Game.Instance.IsClient && HasSceneRepresentation)
                NotifySceneDestroy();

            base.On_ClientDispose();
        }

        protected void SetAutoUpdate(bool autoUpdate)
        {
            if (autoUpdate)
                Game.Instance.Time.UpdaterRenderFrame.Add(this);
            else
                Game.Instance.Time.UpdaterRenderFrame.Remove(this);
        }

        /// <summary>
        /// Overrides must call base, because the client's Visible getter reads visualizationExists;
        /// a missing base call in either method leaves that flag out of step with the scene.
        /// </summary>
        protected virtual void CreateVisualization()
        {
            this.visualizationExists = true;
        }

        protected virtual void DestroyVisualization()
        {
            this.visualizationExists = false;
        }

        private void CreateAndInitVisualization()
        {
            CreateVisualization();
            UpdateVisualization(true);
        }

        protected abstract void UpdateVisualization(bool initCall);

        public virtual bool Visible
        {
            get
            {
                if (ThreadManager.IsServer)
                    return ServerVisible;

                // On the client, Visible reports whether a visualization exists, not the requested
                // flag.
                return visualizationExists; 
            }
            set
            {
                if (ThreadManager.IsServer)
                {
                    if( ServerVisible != value )
                        serverVisible.Set(value);
                    return;
                }

                // On the client, a change is only recorded when the server has hidden the object
                // or there is no scene representation yet; On_RenderUpdate or NotifySceneCreate
                // builds the visualization later.
                if (clientVisible == value)
                    return;

                clientVisible = value;

                if (ServerVisible)
                {
                    if (!HasSceneRepresentation)
                        return;

                    if (clientVisible) CreateAndInitVisualization();
                    else DestroyVisualization();
                }
            }
        }

        private bool ShouldBeVisible
        {
            get
            {
                return ShouldBeVisibleCheck() && ServerVisible && clientVisible;
            }
        }

        protected virtual bool ShouldBeVisibleCheck()
        {
            return true;
        }

        private bool ServerVisible
        {
            // Client-only objects always count as server-visible.
            get { return serverVisible || isClientOnly; }
            set { serverVisible.Set(value); }
        }

        public override void On_RenderUpdate()
        {
            base.On_RenderUpdate();

            if (ThreadManager.IsServer)
                return;

            if (!HasSceneRepresentation)
                return;

            // When the visualization's existence differs from what the flags require, it is
            // created or destroyed and the frame ends there; creation already calls
            // UpdateVisualization(true).
            if (Visible != ShouldBeVisible)
            {
                if (ShouldBeVisible)
                    CreateAndInitVisualization();
                else 
                    DestroyVisualization();
                return;
            }

            if (Visible)
                UpdateVisualization(false);
        }

        public virtual PositionAndOrientation Location
        {
            get { return location; }
            set { location.Set(new PositionAndOrientation(value)); }
        }

        public float HeightOffset
        {
            get { return Location.Position.y; }
            set
            {
                if (HeightOffset == value)
                    return;
                Location.Position = new Vector3(Location.Position.x, value, Location.Position.z);
            }
        }

        public override bool NotifySceneCreate()
        {
            if (!base.NotifySceneCreate())
                return false;

            if (ShouldBeVisible)
                CreateAndInitVisualization();

            return true;
        }

        public override void NotifySceneDestroy()
        {
            base.NotifySceneDestroy();

            if (Visible)
                DestroyVisualization();
        }
    }
}
