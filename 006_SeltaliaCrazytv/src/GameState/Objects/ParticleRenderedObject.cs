/*
 * Adds named particle effects to a scene node owned by a rendered game object, and removes them
 * when that object's visualization is torn down. Subclasses set the node. Effects are created only
 * while the object is visible and has a node. DestroyVisualization detaches and destroys every
 * effect before destroying the node itself, then lets the base class finish its teardown.
 */
using System;
using System.Collections.Generic;
using Mogre;
using Seltalia.Crazytv.Client;
using Seltalia.Crazytv.GameSystem.Network;


namespace Seltalia.Crazytv.GameState.Objects
{
    public abstract class ParticleRenderedObject : RenderedObject
    {
        [NonSerialized] protected SceneNode node;
        [NonSerialized] private List<ParticleSystem> particleSystems;

        protected ParticleRenderedObject(int objectID) : base(objectID)
        {
        }

        protected ParticleRenderedObject(bool autoUpdate) : base(autoUpdate)
        {
        }

        public void AddParticleEffect(string name)
        {
            if(!Visible) return;
            if(node == null) return;
            if(particleSystems == null) particleSystems = new System.Collections.Generic.List<Mogre.ParticleSystem>();
            // The scene name combines the object id and the current effect count, so effects on
            // object 42 are named ParticleSytem_Object_42_0, then ParticleSytem_Object_42_1, and
            // so on.
            ParticleSystem particleSystem = ClientMain.App.Scene.SceneManager.CreateParticleSystem("ParticleSytem_Object_" + ObjectId + "_" + particleSystems.Count, name);
            node.AttachObject(particleSystem);
            particleSystems.Add(particleSystem);
        }

        protected override void DestroyVisualization()
        {
            if (particleSystems != null)
            {
                foreach (ParticleSystem particleSystem in particleSystems)
                {
                    node.DetachObject(particleSystem);
                    ClientMain.App.Scene.SceneManager.DestroyParticleSystem(particleSystem);
                }
                particleSystems = null;
            }
            if (node != null)
            {
                node.DetachAllObjects();
                // A failure while destroying the scene node is swallowed, so the node is still
                // disposed and cleared and the base teardown still runs.
                try
                {
                    ClientMain.App.Scene.SceneManager.DestroySceneNode(node);
                }
                catch 
                {
                }
                node.Dispose();
                node = null;
            }
            base.DestroyVisualization();
        }
    }
}
