/*
 * Gives game objects a rendered presence in the Ogre scene through Mogre. WorldObject keeps its
 * mesh and material names in network variables. When its visualization is created it builds a
 * uniquely named entity under a new child of the root scene node, and each update copies its
 * location onto that node. AnimatedWorldObject adds a skeletal animation controller that is built
 * on demand, handed the entity's skeleton while it is shown, and registered with the scene's
 * animatable list. RoomTriggeredEffect places an optional mesh and particle system under a room's
 * scene node at a relative position and orientation, and DestroyFromScene tears them down again.
 */
using System;
using Mogre;
using Seltalia.Crazytv.Client.Visualization;
using Seltalia.Crazytv.Client.Visualization.Animation;
using Seltalia.Crazytv.GameSystem.Network;
using Seltalia.Crazytv.GameSystem.Types;

namespace Seltalia.Crazytv.GameState.Objects
{
    [Serializable]
    public class WorldObject : RenderedObject
    {
        /// <summary>
        /// Networked mesh file name; CreateVisualization hands it to the scene manager to build the
        /// entity.
        /// </summary>
        protected readonly NetworkVar<string> mesh;
        /// <summary>
        /// Networked material name that replaces the material of the entity's first sub-entity
        /// only.
        /// </summary>
        protected readonly NetworkVar<string> material;

        /// <summary>
        /// Render objects are not serialized; they exist only between CreateVisualization and
        /// DestroyVisualization and are built locally each time.
        /// </summary>
        [NonSerialized]
        protected Entity entity;
        [NonSerialized]
        protected SceneNode node;

        /// <summary>
        /// Counter shared by all instances that keeps entity names distinct: each created or cloned
        /// entity takes the current value and increments it, giving WorldObject_0, WorldObject_1
        /// and so on.
        /// </summary>
        private static int uniqueId;

        public WorldObject(int objectId) : base(objectId)
        {
        }

        /// <summary>
        /// Parameterless constructor used by Clone, which fills in the state afterwards.
        /// </summary>
        protected WorldObject() : base(true)
        {
        }

        public WorldObject(string mesh, string material) : base(true)
        {
            this.mesh.Set(mesh);
            this.material.Set(material);
        }

        /// <summary>
        /// The base visualization is set up first. The entity then gets a fresh counter-based name
        /// and is attached to a new, unnamed child of the root node, which UpdateVisualization
        /// later positions.
        /// </summary>
        protected override void CreateVisualization()
        {
            base.CreateVisualization();

            entity = ClientMain.App.Scene.SceneManager.CreateEntity("WorldObject_" + uniqueId++, mesh);
            if (material != null)
            {
                entity.GetSubEntity(0).MaterialName = material;
            }
            node = ClientMain.App.Scene.SceneManager.RootSceneNode.CreateChildSceneNode();
            node.AttachObject(entity);
        }

        protected override void DestroyVisualization()
        {
            base.DestroyVisualization();

            // Objects are detached before the node is disposed, and the entity is destroyed
            // through the scene manager before its wrapper is disposed; both fields end up null.
            node.DetachAllObjects();
            node.Dispose();
            node = null;
            ClientMain.App.Scene.SceneManager.DestroyEntity(entity);
            entity.Dispose();
            entity = null;
        }

        /// <summary>
        /// Copies the object's world position and orientation onto the node, so CreateVisualization
        /// must have run first.
        /// </summary>
        protected override void UpdateVisualization(bool initCall)
        {
            node.Position = Location.Position;
            node.Orientation = Location.Orientation;
        }

        /// <summary>
        /// Virtual so that subclasses return their own type; the instance comes from the
        /// parameterless constructor and is filled by the protected Clone overload.
        /// </summary>
        public virtual WorldObject Clone()
        {
            WorldObject go = new WorldObject();
            Clone(go);
            return go;
        }

        /// <summary>
        /// Copies the networked mesh, material and location plus visibility into the target. The
        /// entity is cloned under a new counter-based name only when this object currently has one,
        /// and the target gets no scene node here.
        /// </summary>
        protected virtual void Clone(WorldObject cloned)
        {
            if(entity != null)
                cloned.entity = entity.Clone("WorldObject_" + uniqueId++);
            
            cloned.mesh.Set(mesh);
            cloned.material.Set(material);
            cloned.location.Set(location);
            cloned.Visible = Visible;
        }
    }

    [Serializable]
    public class AnimatedWorldObject : WorldObject, IAnimatable, ILocatable
    {
        /// <summary>
        /// Networked holder of the skeletal controller; the private property below reads it by cast
        /// and writes it through Set.
        /// </summary>
        protected readonly NetworkVar<SkeletalAnimation> _skeletalController;

        private SkeletalAnimation skeletalController                { get { return (SkeletalAnimation)_skeletalController; }
                                                                    set { _skeletalController.Set(value); } }

        public AnimatedWorldObject(int objectId) : base(objectId)
        {
        }

        protected AnimatedWorldObject()
        {
        }

        public AnimatedWorldObject(string mesh, string material) : base(mesh, material)
        {
        }

        /// <summary>
        /// Adds this object to the scene's animatable list, and does nothing when no scene exists
        /// yet.
        /// </summary>
        private void RegisterInScene()
        {
            if (ClientMain.App.Scene != null)
            {
                ClientMain.App.Scene.AddAnimatable(this);
            }
        }

        /// <summary>
        /// Makes the copy an AnimatedWorldObject; the base Clone does not copy the skeletal
        /// controller, so the copy builds its own on demand.
        /// </summary>
        public override WorldObject Clone()
        {
            AnimatedWorldObject ago = new AnimatedWorldObject();
            Clone(ago);
            return ago;
        }
        /// <summary>
        /// Builds the controller at most once, and only on the client thread; on the server it
        /// stays null. With an entity present it reads that entity's skeleton and animation states.
        /// Without one it creates a temporary entity from the mesh just to read them, destroys it
        /// right away, and passes true instead of false as the third argument.
        /// </summary>
        private void InitSkeletalController()
        {
            if (Seltalia.Util.Threading.ThreadManager.IsClient && skeletalController == null)
            {
                skeletalController = new SkeletalAnimation();
                if (entity != null)
                {
                    skeletalController.Initialize(entity.Skeleton, entity.AllAnimationStates, false);
                }
                else
                {
                    SceneManager sceneMgr = ClientMain.App.Scene.SceneManager;
                    Entity overrideEntity = sceneMgr.CreateEntity("__dummy_object__", mesh);
                    skeletalController.Initialize(overrideEntity.Skeleton, overrideEntity.AllAnimationStates, true);
                    sceneMgr.DestroyEntity(overrideEntity);
                    overrideEntity.Dispose();
                    overrideEntity = null;
                }
            }
        }

        /// <summary>
        /// The order matters. The base call creates the entity, so the controller can be
        /// initialized from it. Then MakeNonSimulated is given the new entity's skeleton and
        /// states, even when the controller already existed, and only after that is the object
        /// registered for animation.
        /// </summary>
        protected override void CreateVisualization()
        {
            base.CreateVisualization();
            InitSkeletalController();
            skeletalController.MakeNonSimulated(entity.Skeleton, entity.AllAnimationStates);
            // The office chair mesh gets its sit_in animation marked Finalized; every other mesh
            // keeps its default animation types.
            if (mesh == "go_office_chair.mesh")
            {
                skeletalController.GetAnimationData("sit_in").AnimationType = SkeletalType.Finalized;
            }
            RegisterInScene();
        }

        /// <summary>
        /// Reverses CreateVisualization. Unregistering and MakeSimulated happen before the base
        /// call destroys the entity whose skeleton the controller was given.
        /// </summary>
        protected override void DestroyVisualization()
        {
            if (ClientMain.App.Scene != null)
            {
                ClientMain.App.Scene.RemoveAnimatable(this);
            }
            skeletalController.MakeSimulated();
            base.DestroyVisualization();
        }

        protected override void UpdateVisualization(bool initCall)
        {
            base.UpdateVisualization(initCall );
        }

        /// <summary>
        /// World objects have no texture animation, so callers get null.
        /// </summary>
        public TextureAnimation GetTextureController()
        {
            return null;
        }

        /// <summary>
        /// Can be called before any visualization exists, in which case the controller is built
        /// from a temporary entity. On the server it returns null.
        /// </summary>
        public SkeletalAnimation GetSkeletalController()
        {
            InitSkeletalController();
            return skeletalController;
        }
    }

    [Serializable]
    public class RoomTriggeredEffect : GameObject
    {
        /// <summary>
        /// Networked description of the effect: a trigger name, an optional mesh file and particle
        /// system template name, the offset within the room, angles in degrees and an alternative
        /// orientation string.
        /// </summary>
        protected readonly NetworkVar<string> trigger, meshFileEx, particleSystemName;
        protected readonly NetworkVar<Vector3> relPosition;
        protected readonly NetworkVar<float> pitch, roll, yaw;
        protected readonly NetworkVar<string> orientation;
        /// <summary>
        /// Scene references are local only; InitSceneNode sets them and DestroyFromScene clears
        /// them.
        /// </summary>
        [NonSerialized]
        private SceneManager sceneManager;
        [NonSerialized]
        private SceneNode roomSceneNode, particleSceneNode;
        [NonSerialized]
        private ParticleSystem particleSystem;
        [NonSerialized]
        private Entity entity;
        /// <summary>
        /// Value set as UserObject on the created mesh and particle system; it is not serialized,
        /// and the objectId constructor leaves it null.
        /// </summary>
        [NonSerialized]
        private object identifier;

        public String Trigger { get { return trigger; } }

        public void SetMesh(String meshOverride)
        {
            meshFileEx.Set(meshOverride);
        }

        public RoomTriggeredEffect(int objectId)
            : base(objectId)
        {
        }

        /// <summary>
        /// Angles arrive as strings and are parsed only when no orientation string is given;
        /// otherwise they stay unset. With the orientation empty, a null or malformed angle makes
        /// float.Parse throw.
        /// </summary>
        public RoomTriggeredEffect(String trigger, String meshFileEx, String particleSystemName, Vector3 position, String pitch, String roll, String yaw, String orientation, object identifier)
        {
            this.identifier = identifier;
            this.trigger.Set(trigger);
            this.meshFileEx.Set(meshFileEx);
            this.particleSystemName.Set(particleSystemName);
            this.relPosition.Set(position);
            if (orientation == null || orientation == "")
            {
                this.pitch.Set(float.Parse(pitch));
                this.roll.Set(float.Parse(roll));
                this.yaw.Set(float.Parse(yaw));
            }
            this.orientation.Set(orientation);
        }

        /// <summary>
        /// Builds a new effect from the stored description, so the copy has no scene objects until
        /// InitSceneNode runs. Angles are turned back into strings for the constructor, and the
        /// identifier reference is shared.
        /// </summary>
        public RoomTriggeredEffect clone()
        {
            return new RoomTriggeredEffect(trigger, meshFileEx, particleSystemName, relPosition, pitch.ToString(), roll.ToString(), yaw.ToString(), orientation, identifier);
        }

        /// <summary>
        /// Scene objects are torn down before the base dispose runs.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            DestroyFromScene();
            base.Dispose(isDisposing);
        }

        public void DestroyFromScene()
        {
            // Does nothing if the scene manager's native object is gone or no scene node was
            // made, so it is safe to call again.
            if (sceneManager != null && sceneManager.NativePtr != IntPtr.Zero && particleSceneNode != null)
            {
                // If the room node's native object is already gone, only the unlinking is skipped;
                // the particle node is still destroyed.
                if (roomSceneNode != null && roomSceneNode.NativePtr != IntPtr.Zero)
                {
                    roomSceneNode.RemoveChild(particleSceneNode);
                }
                particleSceneNode.DetachAllObjects();
                if (particleSystem != null)
                {
                    sceneManager.DestroyParticleSystem(particleSystem);
                    particleSystem.Dispose();
                    particleSystem = null;
                }
                if (entity != null)
                {
                    sceneManager.DestroyEntity(entity);
                    entity.Dispose();
                    entity = null;
                }
                sceneManager.DestroySceneNode(particleSceneNode);
                particleSceneNode.Dispose();
                particleSceneNode = null;
                roomSceneNode = null;
                particleSystem = null;
                sceneManager = null;
            }
        }

        /// <summary>
        /// Returns with a warning while a mesh or particle system already exists. The child node is
        /// named from the trigger and uniqueName and moved by the relative position. It is then
        /// rotated either by pitch, roll and yaw in that order (the rotations compose, so the order
        /// changes the result) or by a quaternion built from the orientation string.
        /// </summary>
        public void InitSceneNode(String uniqueName, SceneManager sceneManager, SceneNode roomSceneNode)
        {
            if (particleSystem != null || entity != null)
            {
                Seltalia.Util.LogSystem.Logging.Warn("Couldn't start particle system (RommTriggeredEffect) " + uniqueName +
                                                       ", particle system already started...");
                return; // already existing particle system
            }
            this.sceneManager = sceneManager;
            this.roomSceneNode = roomSceneNode;
            particleSceneNode = roomSceneNode.CreateChildSceneNode(trigger + " " + uniqueName);
            particleSceneNode.Translate((Vector3)relPosition);
            if ((string)orientation == null || (string)orientation == "")
            {
                particleSceneNode.Pitch(new Radian(new Degree(pitch)));
                particleSceneNode.Roll(new Radian(new Degree(roll)));
                particleSceneNode.Yaw(new Radian(new Degree(yaw)));
            }
            else
            {
                // Commas and spaces both act as separators and empty pieces are dropped, so "1, 0,
                // 0, 0" and "1 0 0 0" both give four parts. Fewer than four parts throws, and the
                // values reach the Quaternion constructor in the order written.
                String[] parts = ((string)orientation).Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Quaternion quaternion = new Quaternion(float.Parse(parts[0]), float.Parse(parts[1]), float.Parse(parts[2]), float.Parse(parts[3]));
                particleSceneNode.Orientation = quaternion;
            }
            // A mesh is attached only when the file name is non-empty; an effect can have a mesh,
            // a particle system, both or neither.
            if ((string)meshFileEx != null && ((string)meshFileEx).Length > 0)
            {
                entity = sceneManager.CreateEntity(uniqueName, meshFileEx);
                // the identifier as user object, so that a raycast hit on the mesh leads back to the effect's creation information
                entity.UserObject = identifier;
                particleSceneNode.AttachObject(entity);
            }
            if (particleSystemName != null && particleSystemName != "")
            {
                string usePSName = particleSystemName;
                // search for the particle system in the template system...
                ParticleSystemManager.ParticleSystemTemplateIterator it = ParticleSystemManager.Singleton.GetTemplateIterator();
                while (it.MoveNext( ))
                {
                    // not case sensitive
                    if (it.CurrentKey.Equals(particleSystemName, StringComparison.OrdinalIgnoreCase))
                    {
                        usePSName = it.CurrentKey; // keep in mind - the current key retains the real spelling
                        break;
                    }
                }
                // If no template matched case-insensitively, the name is passed on as given. For
                // example, "smoke" becomes "Smoke" only when a template with that spelling exists.
                particleSystem = sceneManager.CreateParticleSystem(uniqueName, usePSName);
                // the identifier as user object, so that a raycast hit on the particle system leads back to the effect's creation information
                particleSystem.UserObject = identifier;
                particleSceneNode.AttachObject(particleSystem);
            }
        }
    }
}
