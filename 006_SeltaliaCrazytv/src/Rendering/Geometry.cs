using System;
using System.Collections.Generic;

using Mogre;
using Mogre.InstancedGeometry;

using Seltalia.MogreUtil;
using Seltalia.Util;

namespace Seltalia.Crazytv.Rendering
{
    /// <summary>
    /// The wrapper class is not a thin wrapper and therefore not 100% complete
    /// It provides the following basic features:
    /// - NON_BATCHED types: provides MovableObject creation functionality (_CreateNonBatched, _DestroyNonBatched)
    /// - Mesh and Material API
    /// - Attachment API (Parent scene node (read-write, used for meshes), attachments to bones, attachments (read-only). Hides internal scene node-object tree and position calculations. 
    /// - Position, Orientation, Scale API
    /// - World position, world orientation, world scale API (read-only)
    /// - Batching support:
    ///   - Types: NON_BATCHED, STATIC, INSTANCED, NOT_RENDERED. 
    ///   - Hides complete physical instanced objects, static handling is completely done outside of the class.
    ///   - Changes: batch type changed, transformation changed, attachments changed
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Geometry {name} ({batchType,nq})")]
    public class Geometry : IDisposable
    {
        #region Types

        /// <summary>
        /// Describes how this object will be rendered:
        /// - NON_BATCHED: Usual Ogre::MovableObject creation / destruction
        /// - STATIC: Static rendering - sorted inside a big static geometry object
        /// - INSTANCED: Instanced rendering - sorted inside a big instance batch
        /// - NOT_RENDERED: The entity is not rendered
        /// </summary>
        [Flags]
        public enum GeometryBatchType
        {
            /// <summary>
            /// Zero means no flag is set, so NON_BATCHED cannot be tested with a bitwise AND; the
            /// Is* helpers compare for equality instead.
            /// </summary>
            NON_BATCHED = 0,
            STATIC = 1,
            INSTANCED = 2,
            /// <summary>
            /// No Is* helper tests NOT_RENDERED, so IsCreated throws NotImplementedException for it
            /// and for any combined flag value.
            /// </summary>
            NOT_RENDERED = 4
        }

        /// <summary>
        /// Describes what the change was
        /// </summary>
        public enum GeometryChange
        {
            TransformationChange,
            Animation,
            NoAnimation,
            AttachedToBone,
            DetachedFromBone,
            AttachmentAdded,
            AttachmentRemoved,
            BatchTypeChanged
        }

        #endregion

        #region Fields

        private string name;

        private string mesh;

        /// <summary>
        /// Holds only non-empty names, because SetMaterial removes the entry for a null or empty
        /// value. Sub-entities with no entry keep the mesh's own material.
        /// </summary>
        private Dictionary<uint, String> subEntityMaterials = new Dictionary<uint, String>();

        private bool castShadows = true;

        private bool visible;

        //Determines how this geometry should be rendered (optimization technique)
        private GeometryBatchType batchType;

        //If non-null, is called when something chanes on one of the attributes
        private System.Action<Geometry, String, GeometryChange> changeCallback;

        //If non-null, is called when an internal ogre object has been created/ recreated
        private System.Action<Geometry> geometryRecreatedCallback;

        /// <summary>
        /// used by the batch manager: key for static objects
        /// </summary>
        public String CurrentKey;

        private SceneNode parentSceneNode; //The parent scene node or null

        //must be a property because contains dependency to the world transform
        private Boolean isAttached;

        //Direct world transform, without parent (the parent scene node transform is ignored, exception: when attached object)
        //Is used for read-only attention
        private MultiNodeTransformProxy directWorldTransformProxy = new MultiNodeTransformProxy();

        //Direct world transform, taking into account the parent (this is where are the attachments are nested)
        private ParentChildSpaceTransformProxy parentChildWorldTransformProxy = new ParentChildSpaceTransformProxy();

        //Is directly writable (when not attached), or directly readable when attached 
        //Depends on the child - parent world transform proxy depending on the attached state
        private MultiNodeTransformProxy activeWorldTransformProxy = new MultiNodeTransformProxy();
        //Local transformation - not used when attached
        private MultiNodeTransformProxy localTransformProxy = new MultiNodeTransformProxy();

        private List<BoneAttachment> boneAttachments; //Contains the attached objects to specific bones
        //Non-null if the geometry type is NON_BATCHED
        private Entity nonBatchedEntity;
        private SceneNode localSceneNode;
        //Only available when INSTANCED.
        private InstancedObject instancedEntity;

        //only available for convenience
        private String firstMaterial;

        //The original, "untransformed" bounds (unscaled, unoriented, unpositioned)
        //should not change over time.
        private AxisAlignedBox originalBounds;

        private uint activeWorldTransformKey = 0;
        private uint worldTransformKey = 0;
        private uint localTransformKey = 0;

        private bool requiresCustomData = false;

        private GeometryState geometryState = new GeometryState();

        //User-referenced bone transform proxies (world space) for proper interpolation, based on activeWorldTransformProxy
        private Dictionary<String, ParentChildSpaceTransformProxy> boneTransforms = new Dictionary<String, ParentChildSpaceTransformProxy>();

        protected GeometryManager manager;

        #endregion

        #region Properties

        public String Name
        {
            get { return name; }
        }

        /// <summary>
        /// The mesh this geometry should use
        /// </summary>
        public String Mesh
        {
            get { return mesh; }
        }

        /// <summary>
        /// Attaches the given material to the given subentity
        /// </summary>
        public void SetMaterial(uint subEntityIdx, String material)
        {
            // The entry is written first and then removed if empty, so clearing an index that was
            // never set is harmless.
            subEntityMaterials[subEntityIdx] = material;
            if (String.IsNullOrEmpty(material))
            {
                subEntityMaterials.Remove(subEntityIdx);
            }
        }

        /// <summary>
        /// Returns the given material for the specified subentity. Returns an empty string if none is set
        /// </summary>
        public String GetMaterial(uint subEntityIdx)
        {
            String value;
            // An unset index gives "" rather than null, so partition keys built from material 0
            // still format as an empty segment.
            if (subEntityMaterials.TryGetValue(subEntityIdx, out value))
            {
                return value;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Whether to enable shadow casting for this geometry (default by true)
        /// </summary>
        public bool CastShadows
        {
            get { return castShadows; }
            set
            {
                // Returning early on an unchanged value avoids touching the entity. A value set
                // before creation is applied later by CreateEntityCopy.
                if (castShadows == value)
                {
                    return;
                }
                castShadows = value;

                // Only a NON_BATCHED entity is updated live. Instanced and static objects keep
                // whatever shadow setting their batch had when it was built.
                if (IsNonBatched && nonBatchedEntity != null)
                {
                    nonBatchedEntity.CastShadows = castShadows;
                }
            }
        }

        /// <summary>
        /// Whether this geometry is not culled and rendered. Semantically same as NOT_RENDERED, but works
        /// with resource bundle management. Sets or unsets the Ogre::SceneNode to be attached to the SceneManager.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                // The early return keeps the manager from getting a second AddGeometry or
                // RemoveGeometry for the same state.
                if (visible == value)
                {
                    return;
                }

                visible = value;
                if (visible)
                {
                    // The constructor sets Visible = true as its last step, so every new geometry
                    // is registered with the manager as soon as it is built.
                    manager.AddGeometry(this);
                }
                else
                {
                    manager.RemoveGeometry(this);
                }
            }
        }

        /// <summary>
        /// Determines the rendering (or non rendering) type of this geometry.
        /// See <see cref="GeometryBatchType" />
        /// </summary>
        public GeometryBatchType BatchType
        {
            get { return batchType; }
            set
            {
                // Only the field and the callback change here. Destroying and recreating the
                // render objects is left to whoever handles BatchTypeChanged.
                if (batchType == value)
                {
                    return;
                }

                batchType = value;
                DoChangeCallback(GeometryChange.BatchTypeChanged);
            }
        }

        /// <summary>
        /// The external callback that is called when something in the geometry was changed. See <see cref="GeometryChange" />
        /// </summary>
        public Action<Geometry, String, GeometryChange> ChangeCallback
        {
            get { return changeCallback; }
            set { changeCallback = value; }
        }

        /// <summary>
        /// The external callback that is called when an object was created or recreated.
        /// </summary>
        public Action<Geometry> GeometryRecreatedCallback
        {
            get { return geometryRecreatedCallback; }
            set { geometryRecreatedCallback = value; }
        }

        /// <summary>
        /// The world position of this geometry
        /// </summary>
        public Vector3 WorldPosition
        {
            get { return activeWorldTransformProxy.Position; }
        }

        /// <summary>
        /// The world scale of this geometry
        /// </summary>
        public Vector3 WorldScale
        {
            get { return activeWorldTransformProxy.Scale; }
        }

        /// <summary>
        /// The world orientation of this geometry
        /// </summary>
        public Quaternion WorldOrientation
        {
            get { return activeWorldTransformProxy.Orientation; }
        }

        /// <summary>
        /// The relative position of this geometry, can be read/ written all the time
        /// </summary>
        public Vector3 Position
        {
            get { return localTransformProxy.Position; }
            // Writes go to the local proxy, which is a child of parentChildWorldTransformProxy.
            // That chain reaches the world callbacks only while the object is unattached.
            set { localTransformProxy.Position = value; }
        }

        /// <summary>
        /// The relative orientation of this geometry, can be read/ written all the time
        /// </summary>
        public Quaternion Orientation
        {
            get { return localTransformProxy.Orientation; }
            set { localTransformProxy.Orientation = value; }
        }

        /// <summary>
        /// The relative scale of this geometry, can be read/ written all the time
        /// </summary>
        public Vector3 Scale
        {
            get { return localTransformProxy.Scale; }
            set { localTransformProxy.Scale = value; }
        }

        /// <summary>
        /// The position, scale and orientation handlers all report the same TransformationChange.
        /// Listeners cannot tell which component moved.
        /// </summary>
        private void OnWorldPositionChanged(Vector3 position)
        {
            DoChangeCallback(GeometryChange.TransformationChange);
        }

        private void OnWorldScaleChanged(Vector3 scale)
        {
            DoChangeCallback(GeometryChange.TransformationChange);
        }

        private void OnWorldOrientationChanged(Quaternion orientation)
        {
            DoChangeCallback(GeometryChange.TransformationChange);
        }

        /// <summary>
        /// A snapshot of the node's derived position, orientation and scale.
        /// </summary>
        private static MultiNodeTransformProxy DerivedTransformOf(SceneNode node)
        {
            MultiNodeTransformProxy world = new MultiNodeTransformProxy();

            world.Position = node._getDerivedPosition();
            world.Orientation = node._getDerivedOrientation();
            world.Scale = node._getDerivedScale();

            return world;
        }

        /// <summary>
        /// The parent scene node. Used for non-attached objects; can be used all the time to build up
        /// a graphical hierarchy (eg. a weapon mesh can be attached to a mamba's head mesh)
        ///
        /// Setting the parent while attached is not defined - but works anyway
        /// </summary>
        public SceneNode ParentMovableObject
        {
            get { return parentSceneNode; }
            set
            {
                if (parentSceneNode == value)
                {
                    return;
                }

                //Set the parent world node only, if unattached. Is specified via the value, or is cleared when
                // value is null
                if (!isAttached)
                {
                    if (value != null)
                    {
                        parentChildWorldTransformProxy.ParentWorldTransform = DerivedTransformOf(value);
                    }
                    else
                    {
                        parentChildWorldTransformProxy.ParentWorldTransform = null;
                    }
                }

                //Set parent node
                if (IsCreated && !isAttached)
                {
                    if (parentSceneNode != null)
                    {
                        parentSceneNode.RemoveChild(localSceneNode);
                    }
                    if (value != null)
                    {
                        value.AddChild(localSceneNode);
                    }
                }

                parentSceneNode = value;
            }
        }

        /// <summary>
        /// Whether this object is attached on something else, eg. another Squid. Determines how the local
        /// transformation is rendered and how the model is physically integrated (uses more batching space when
        /// attached).
        ///
        /// Must be a property because an internal proxy depends on the attached value.
        /// </summary>
        public Boolean IsAttached
        {
            get { return isAttached; }
            set
            {
                if (isAttached == value)
                {
                    return;
                }

                isAttached = value;

                //Replace the active world transform proxy with the proper one, as he has to take over
                //his settings. This happens automatically.
                if (isAttached)
                {
                    // The active proxy is moved from the parent-child chain to the direct chain.
                    // Its key must be released from the chain that issued it before it is added to
                    // the other one.
                    parentChildWorldTransformProxy.ParentWorldTransform = null;
                    activeWorldTransformKey = parentChildWorldTransformProxy.Remove(activeWorldTransformKey);
                    activeWorldTransformKey = directWorldTransformProxy.Add(activeWorldTransformProxy);
                }
                else
                {
                    // The parent snapshot is restored from parentSceneNode, so after detaching,
                    // WorldPosition follows the parent again.
                    if (parentSceneNode != null)
                    {
                        parentChildWorldTransformProxy.ParentWorldTransform = DerivedTransformOf(parentSceneNode);
                    }
                    activeWorldTransformKey = directWorldTransformProxy.Remove(activeWorldTransformKey);
                    activeWorldTransformKey = parentChildWorldTransformProxy.Add(activeWorldTransformProxy);
                }

                // This rewires the scene node to match the new mode. It does nothing until the
                // object is created, and DoGeometryChangeUpdate applies it after creation.
                SetCurrentTransform();
            }
        }

        /// <summary>
        /// Called on OnChanged, or OnParentChanged callback
        /// </summary>
        private void SetCurrentTransform()
        {
            if (isAttached)
            {
                SetAttachedTransform();
            }
            else
            {
                SetUnattachedTransform();
            }
        }

        /// <summary>
        /// Resets everything
        /// </summary>
        private void ResetTransforms()
        {
            // Each Remove returns a new key, presumably an empty one, so calling this twice, or
            // before any Add, is expected.
            localTransformKey = localTransformProxy.Remove(localTransformKey);
            worldTransformKey = activeWorldTransformProxy.Remove(worldTransformKey);

            if (localSceneNode != null && localSceneNode.Parent != null)
            {
                localSceneNode.Parent.RemoveChild(localSceneNode);
            }
        }

        private void SetAttachedTransform()
        {
            if (!IsCreated)
            {
                return;
            }

            ResetTransforms();

            // When attached, the node sits directly under the root node and its transform feeds
            // the world proxy. Local Position, Orientation and Scale no longer drive it.
            manager.SceneManager.RootSceneNode.AddChild(localSceneNode);

            worldTransformKey = activeWorldTransformProxy.Add(new SceneNodeTransformProxy(localSceneNode));
        }

        private void SetUnattachedTransform()
        {
            if (!IsCreated)
            {
                return;
            }

            ResetTransforms();

            if (parentSceneNode != null)
            {
                parentSceneNode.AddChild(localSceneNode);
            }

            // When unattached, the local proxy drives the node. This gives the reverse direction
            // of data flow from the attached case.
            localTransformKey = localTransformProxy.Add(new SceneNodeTransformProxy(localSceneNode));
        }

        private void DoGeometryChangeUpdate()
        {
            if (!IsCreated)
            {
                return;
            }

            //Reattach given necessary transform updates
            SetCurrentTransform();

            //Update texture settings
            _SetTextures();

            //Update material parameters
            _SetCustomParameters();
        }

        /// <summary>
        /// Direct reference to a created Entity object, or null when the batch type is different
        /// </summary>
        public Entity _OgreEntity
        {
            get { return nonBatchedEntity; }
        }

        /// <summary>
        /// The local bounding box that is maintained by the underlying ogre objects. 
        /// Does not include the world transformation
        /// </summary>
        public AxisAlignedBox LocalBoundingBox
        {
            get { return originalBounds; }
        }

        /// <summary>
        /// True if the underlying ogre objects are existant; false if the object was not rendered yet (= batch type dependent)
        /// </summary>
        public bool IsCreated
        {
            get
            {
                if (IsNonBatched)
                {
                    // localSceneNode is non-null for instanced objects as well, so the check must
                    // go through the batch type and not the node alone.
                    return localSceneNode != null;
                }
                if (IsInstanced)
                {
                    return instancedEntity != null;
                }
                if (IsStatic)
                {
                    // Static objects have no render object of their own, so the transform,
                    // texture, parameter and bone methods all do nothing for them.
                    return false;
                }
                throw new NotImplementedException();
            }
        }

        private bool IsNonBatched
        {
            get { return batchType == GeometryBatchType.NON_BATCHED; }
        }

        private bool IsInstanced
        {
            get { return batchType == GeometryBatchType.INSTANCED; }
        }

        private bool IsStatic
        {
            get { return batchType == GeometryBatchType.STATIC; }
        }

        /// <summary>
        /// The direct world transform (not including any parents, even when attached). 
        /// Can be used to track world coordinates (read-only)
        /// </summary>
        public TransformProxy DirectWorldTransformProxy
        {
            get { return directWorldTransformProxy; }
        }

        /// <summary>
        /// An object that requires custom data must use the INSTANCED batch type, as it is a feature of Ogre::InstancedGeometry
        /// Can be used to map several objects to certain materials which collect those data (is GPU friendly)
        /// </summary>
        public bool RequiresCustomData
        {
            get { return requiresCustomData; }
            set
            {
                if (requiresCustomData == value)
                {
                    return;
                }

                requiresCustomData = value;

                DoChangeCallback(GeometryChange.BatchTypeChanged);
            }
        }

        #endregion
        
        public Geometry(GeometryManager manager, String name, String mesh, String material)
        {
            this.manager = manager;

            //Hierarchically link the relative transformations with the active world proxy transformation
            parentChildWorldTransformProxy.LocalTransform = localTransformProxy;
            // The key for the initial unattached wiring is kept, so IsAttached can later remove
            // the active proxy from this chain.
            activeWorldTransformKey = parentChildWorldTransformProxy.Add(activeWorldTransformProxy);

            /*Redirect writes to active world transforms to notify the world transform change dependency*/
            var infoNode = new CallbackTransformProxy();

            infoNode.CallbackPositionChange = OnWorldPositionChanged;
            infoNode.CallbackScaleChange = OnWorldScaleChanged;
            infoNode.CallbackOrientationChange = OnWorldOrientationChanged;

            // Its key is not stored, so this callback node stays on the active proxy for the whole
            // life of the geometry.
            activeWorldTransformProxy.Add(infoNode);

            this.name = name;
            this.mesh = mesh;
            SetMaterial(0, material);

            // The field is assigned directly so no BatchTypeChanged callback fires during
            // construction. The mesh must be non-null here, or StartsWith throws.
            batchType = EvalBestType();

            Visible = true;
        }

        public void Dispose()
        {
            if (boneAttachments != null)
            {
                // DetachObjectFromBone removes the item from the list, so the loop runs backward
                // to keep the indices valid.
                for (int i = boneAttachments.Count - 1; i >= 0; i--) //Go reverse since those are deleted in the callback
                {
                    BoneAttachment attachment = boneAttachments[i];
                    DetachObjectFromBone(attachment.AttachedObject);
                }
            }
            Visible = false;
        }

        /// <summary>
        /// Called by the manager on geometry recreation
        /// (or for manual, on geometry creation to register a manually created instancedObject)
        ///
        /// The geometry will then use the "registered" instanced entity
        /// </summary>
        public void _RegisterInstancedEntity(InstancedObject instancedObject, AxisAlignedBox boundingBox, String materialName)
        {
            SceneManager sceneManager = manager.SceneManager;

            instancedEntity = instancedObject;
            originalBounds = boundingBox;
            firstMaterial = materialName;
            // A fresh node is created on each registration, so _ClearInstancedEntity must run
            // before registering again, or the previous node is left behind.
            localSceneNode = sceneManager.CreateSceneNode();
            localSceneNode.AttachObject(instancedObject);
            // This adds the local binding directly, and DoGeometryChangeUpdate then resets it and
            // rebinds it to suit the attached state.
            localTransformKey = localTransformProxy.Add(new SceneNodeTransformProxy(localSceneNode));

            DoGeometryChangeUpdate();

            if (geometryRecreatedCallback != null)
            {
                geometryRecreatedCallback(this);
            }
        }

        /// <summary>
        /// Called by the manager on geometry recreation (or for manual, on geometry destruction)
        /// Eg. clears the given instanced entity
        /// </summary>
        public void _ClearInstancedEntity()
        {
            if (instancedEntity == null)
            {
                return;
            }

            localTransformKey = localTransformProxy.Remove(localTransformKey);
            worldTransformKey = activeWorldTransformProxy.Remove(worldTransformKey);

            instancedEntity = null;

            SceneManager sceneManager = manager.SceneManager;

            if (parentSceneNode != null)
            {
                parentSceneNode.RemoveChild(localSceneNode);
            }
            localSceneNode.DetachAllObjects();
            // As in _DestroyNonBatched, localSceneNode is set to null once the node is destroyed.
            sceneManager.DestroySceneNode(localSceneNode);
            localSceneNode = null;

            DoGeometryChangeUpdate();
        }

        /// <summary>
        /// Called by the manager on geometry recreation
        /// (or for manual, on geometry creation to register a manually created instancedObject)
        ///
        /// The geometry will then use the "registered" static entity
        /// </summary>
        public void _RegisterStaticEntity(AxisAlignedBox boundingBox)
        {
            originalBounds = boundingBox;

            if (geometryRecreatedCallback != null)
            {
                geometryRecreatedCallback(this);
            }
        }

        /// <summary>
        /// Creates the usual Ogre::MovableObject for the scene manager to render (eg. non batched rendering)
        /// (AS REQUIRED FROM THE GEOMETRYMANAGER)
        ///
        /// Use if you know what you are doing
        /// </summary>
        public void _CreateNonBatched()
        {
            // A second call would create another node and entity and drop the material, texture
            // and parameter overrides already applied to the first one.
            if (nonBatchedEntity != null) return; //Maintained by manager, prevent settings wipe

            SceneManager sceneManager = manager.SceneManager;

            localSceneNode = sceneManager.CreateSceneNode();
            // Each geometry gets its own entity, so per-object material, texture and parameter
            // overrides do not leak to other users of the mesh.
            nonBatchedEntity = CreateEntityCopy(); //Needed to modify e.g. the color of an instance
            localSceneNode.AttachObject(nonBatchedEntity);
            localTransformKey = localTransformProxy.Add(new SceneNodeTransformProxy(localSceneNode));
            originalBounds = nonBatchedEntity.BoundingBox;

            DoGeometryChangeUpdate();

            if (geometryRecreatedCallback != null)
            {
                geometryRecreatedCallback(this);
            }
        }

        /// <summary>
        /// Inverse method to CreateNonBatched, cleans out the manager-maintained object
        /// (AS REQUIRED FROM THE GEOMETRYMANAGER)
        ///
        /// Use if you know what you are doing
        /// </summary>
        public void _DestroyNonBatched()
        {
            if (nonBatchedEntity == null)
            {
                return;
            }

            // As in _ClearInstancedEntity, both keys are removed here, and the parent is
            // detached by hand before the node is destroyed.
            localTransformKey = localTransformProxy.Remove(localTransformKey);
            worldTransformKey = activeWorldTransformProxy.Remove(worldTransformKey);

            SceneManager sceneManager = manager.SceneManager;

            if (parentSceneNode != null)
            {
                parentSceneNode.RemoveChild(localSceneNode);
            }

            localSceneNode.DetachAllObjects();
            sceneManager.DestroySceneNode(localSceneNode);
            localSceneNode.Dispose();

            localSceneNode = null;

            DestroyEntityCopy(ref nonBatchedEntity);

            DoGeometryChangeUpdate();
        }

        private GeometryBatchType EvalBestType()
        {
            // The batch type is chosen only by the mesh name prefix, and the check is
            // case-sensitive. For example "floor_01" and "wall_a" are STATIC, and everything else
            // is NON_BATCHED.
            if (mesh.StartsWith("floor"))
            {
                return GeometryBatchType.STATIC;
            }
            else if (mesh.StartsWith("wall"))
            {
                return GeometryBatchType.STATIC;
            }
            else
            {
                return GeometryBatchType.NON_BATCHED;
            }
        }

        /// <summary>
        /// Creates an Entity copy object of the current configuration.
        /// </summary>
        public Entity CreateEntityCopy()
        {
            SceneManager sceneManager = manager.SceneManager;
            // The smallest suffix not yet in use is chosen. For example, if "box_0" and "box_1"
            // exist, the new entity is named "box_2", so several copies of one geometry can live
            // together.
            int nextFreeNumeric = Utils.FindSmallestMatch(i => !sceneManager.HasEntity(name + "_" + i));

            Entity entity = sceneManager.CreateEntity(name + "_" + nextFreeNumeric, mesh);
            for (uint i = 0; i < entity.NumSubEntities; i++)
            {
                SubEntity subEntity = entity.GetSubEntity(i);
                string value;
                if (subEntityMaterials.TryGetValue(i, out value))
                {
                    subEntity.MaterialName = value;
                }
            }
            // The current shadow setting is applied, so a copy created after CastShadows was
            // changed matches the field.
            entity.CastShadows = castShadows;
            return entity;
        }

        /// <summary>
        /// Destroys the Entity copy object
        /// </summary>
        public void DestroyEntityCopy(ref Entity entity)
        {
            SceneManager sceneManager = manager.SceneManager;
            // The entity is destroyed in the scene manager before the wrapper is disposed, and the
            // caller's reference is set to null.
            sceneManager.DestroyEntity(entity);
            entity.Dispose();
            entity = null;
        }

        private void DoChangeCallback(GeometryChange changeType)
        {
            if (changeCallback != null)
            {
                changeCallback(this, CurrentKey, changeType);
            }
        }

        /// <summary>
        /// Returns the number of custom parameters (set by SetCustomParameter())
        /// Only supported when the underlying rendering method supports them.
        /// </summary>
        public int GetCustomParameterCount()
        {
            return geometryState.CustomParameters.Count;
        }

        /// <summary>
        /// Returns the value of the custom parameter that was set via SetCustomParameter()
        /// Only supported when the underlying rendering method supports them
        /// </summary>
        public Vector4 GetCustomParameter(uint index)
        {
            Vector4 param;
            // A missing index yields the default value, a zero vector, so "unset" cannot be told
            // apart from an explicit zero.
            geometryState.CustomParameters.TryGetValue(index, out param);
            return param;
        }

        /// <summary>
        /// Sets the texture name of the given pass and texture unit.
        /// Can be used to override textures during runtime
        /// </summary>
        /// <param name="technique"></param>
        /// <param name="pass"></param>
        /// <param name="textureUnit"></param>
        /// <param name="textureName"></param>
        public void SetTexture(ushort technique, ushort pass, ushort textureUnit, string textureName)
        {
            geometryState.SetTexture(technique, pass, textureUnit, textureName);
            _SetTextures();
        }

        private void _SetTextures()
        {
            if (!IsCreated)
            {
                return;
            }

            // Stored overrides are replayed whenever the object is recreated, so a texture set
            // before creation takes effect later.
            foreach (var change in geometryState.TextureUnits.Values)
            {
                _SetTexture(change);
            }
        }

        private void _SetTexture(GeometryState.TextureUnitChange texture)
        {
            if (!IsCreated)
            {
                return;
            }

            //Override the texture in the material
            if (IsNonBatched)
            {
                // The override is applied to every sub-entity's material. If two sub-entities
                // share a material, it is set once per sub-entity.
                for (uint i = 0; i < nonBatchedEntity.NumSubEntities; i++)
                {
                    using (var material = nonBatchedEntity.GetSubEntity(i).GetMaterial())
                    {
                        material.GetTechnique(texture.Technique).GetPass(texture.Pass)
                                .GetTextureUnitState(texture.TextureUnit).SetTextureName(texture.TextureName);
                    }
                }
            }
            if (IsInstanced)
            {
                // In instanced mode the shared material named at registration is edited, so the
                // change affects every instance that uses that material.
                using (var material = MogreHelper.GetMaterialPtrByName(firstMaterial))
                {
                    if (material != null)
                    {
                        material.GetTechnique(texture.Technique).GetPass(texture.Pass)
                                .GetTextureUnitState(texture.TextureUnit).SetTextureName(texture.TextureName);
                    }
                }
            }
        }

        /// <summary>
        /// Sets a custom parameter that is not defined in the shader itself. Works across all instances
        /// and is GPU sided. Can be used to pass extra infomation to the shader in order to move things around, 
        /// without uploading textures for every instance
        /// The type of parameter that can be added is limited by the capabilities of the rendering method that is being
        /// used. It is often more convenient to use the methods setCustomData in InstancedEntity to create unique differences 
        /// between individual instances. Not supported when the underlying rendering method is STATIC or NON_BATCHED.
        /// Can only be used inside the instancing shader
        /// </summary>
        public void SetCustomParameter(uint index, Vector4 value)
        {
            // Removing and then adding is the same as overwriting the value stored at the index.
            if (geometryState.CustomParameters.ContainsKey(index))
            {
                geometryState.CustomParameters.Remove(index);
            }
            geometryState.CustomParameters.Add(index, value);

            _SetCustomParameter(index, value);
        }

        private void _SetCustomParameters()
        {
            if (!IsCreated)
            {
                return;
            }

            foreach (var param in geometryState.CustomParameters)
            {
                _SetCustomParameter(param.Key, param.Value);
            }
        }

        private void _SetCustomParameter(uint index, Vector4 value)
        {
            if (!IsCreated)
            {
                return;
            }

            if (IsNonBatched)
            {
                // For NON_BATCHED, the value is applied as a custom parameter on every sub-entity.
                for (uint i = 0; i < nonBatchedEntity.NumSubEntities; i++)
                {
                    nonBatchedEntity.GetSubEntity(i).SetCustomParameter(index, value);
                }
            }
            if (IsInstanced)
            {
                instancedEntity.SetCustomData(index, value);
            }
        }

        /// <summary>
        /// Detaches the attached item from this object
        /// </summary>
        public void DetachObjectFromBone(object attachedObject)
        {
            if (boneAttachments == null)
            {
                return;
            }

            // Objects are matched by reference, and only the first match is removed. The same
            // object attached twice needs two calls.
            BoneAttachment attachment = boneAttachments.Find(a => a.AttachedObject == attachedObject);
            if(attachment == null)
            {
                return;
            }

            boneAttachments.Remove(attachment);
            attachment.Dispose();
            DoChangeCallback(GeometryChange.AttachmentRemoved);
        }

        /// <summary>
        /// Attaches a given (usual) Ogre::MovableObject to this geometry / entity.
        /// The given object is attached to the specified bone
        /// </summary>
        public BoneAttachment AttachObjectToBone(String boneName, MovableObject toAttach)
        {
            return AttachObjectToBone(boneName, (Object)toAttach);
        }

        /// <summary>
        /// Attaches another geometry (hierarchical model) to this geometry / entity
        /// The given object is attached to the specified bone
        /// </summary>
        public BoneAttachment AttachObjectToBone(String boneName, Geometry toAttach)
        {
            return AttachObjectToBone(boneName, (Object)toAttach);
        }

        /// <summary>
        /// Attaches any given object
        /// </summary>
        private BoneAttachment AttachObjectToBone(String boneName, Object toAttach)
        {
            if (boneAttachments == null)
            {
                boneAttachments = new List<BoneAttachment>();
            }

            BoneAttachment attachment;
            if (toAttach is Geometry)
            {
                attachment = new BoneAttachment(boneName, (Geometry)toAttach, manager);
            }
            else
            {
                attachment = new BoneAttachment(boneName, (MovableObject)toAttach, manager);
            }
            // The bone proxy is shared per bone name, so every attachment on the same bone follows
            // the same transform.
            attachment.SetBoneTransformProxy(GetBoneTransformProxy(boneName));
            boneAttachments.Add(attachment);

            //For good measure, sort alphabetically
            //Is important to update the objects in order to minimize bone search overhead
            boneAttachments.Sort((one, two) => one.BoneName.CompareTo(two.BoneName));

            DoChangeCallback(GeometryChange.AttachmentAdded);
            return attachment;
        }

        /// <summary>
        /// The number of bone attachments (e.g. if this geometry has another geometry attached to it)
        /// </summary>
        public int NumBoneAttachments
        {
            get { return boneAttachments == null ? 0 : boneAttachments.Count; }
        }

        /// <summary>
        /// Called by the batching manager when an instanced entity was created and has to update the positions and orientations
        /// of several objects with the given skeleton
        /// </summary>
        public void _UpdateAttachments()
        {
            if (boneAttachments == null)
            {
                return;
            }

            //Update optimization - assume most attachments are sorted by bone name
            Bone cachedBone = null;
            ParentChildSpaceTransformProxy cachedProxy = null;

            foreach (var attachment in boneAttachments)
            {
                // A missing bone leaves cachedBone null, so the lookup is repeated for every
                // attachment on that bone, and its proxy keeps its last values.
                if (cachedBone == null || cachedBone.Name != attachment.BoneName)
                {
                    cachedBone = GetBone(attachment.BoneName);
                    if (cachedBone != null)
                    {
                        cachedProxy = GetBoneTransformProxy(attachment.BoneName);
                        cachedProxy.LocalTransform.Position = cachedBone._getDerivedPosition();
                        cachedProxy.LocalTransform.Scale = cachedBone._getDerivedScale();
                        cachedProxy.LocalTransform.Orientation = cachedBone._getDerivedOrientation();
                    }
                    //Otherwise do not update
                }
            }
        }

        /// <summary>
        /// Allows access to the skeleton bone transform relative to the main object world transform (as multinodetransformproxy).
        /// Can be used to exactly manipulate the bone of a skeleton animated model (setting any parameters)
        /// </summary>
        private ParentChildSpaceTransformProxy GetBoneTransformProxy(string boneName)
        {
            ParentChildSpaceTransformProxy proxy = null;

            if (!boneTransforms.TryGetValue(boneName, out proxy))
            {
                proxy = new ParentChildSpaceTransformProxy();
                boneTransforms.Add(boneName, proxy);

                // The proxy's parent is the active world proxy, so bone world transforms follow
                // whichever chain, attached or unattached, is active at the moment.
                proxy.ParentWorldTransform = activeWorldTransformProxy;
                proxy.LocalTransform = new MultiNodeTransformProxy();
            }

            return proxy;
        }

        private Bone GetBone(String boneName)
        {
            if (!IsCreated)
            {
                return null;
            }

            if (IsNonBatched)
            {
                if (nonBatchedEntity.HasSkeleton && nonBatchedEntity.Skeleton.HasBone(boneName))
                {
                    return nonBatchedEntity.Skeleton.GetBone(boneName);
                }
            }
            else if (IsInstanced)
            {
                if (instancedEntity.SkeletonInstance != null && instancedEntity.SkeletonInstance.HasBone(boneName))
                {
                    return instancedEntity.SkeletonInstance.GetBone(boneName);
                }
            }
            return null;
        }

        /// <summary>
        /// Whether this geometry has a bone on its skeleton with the given name
        /// </summary>
        public bool HasBone(String boneName)
        {
            return GetBone(boneName) != null;
        }

        /// <summary>
        /// Returns the skeleton of this geometry. Can only be called when IsCreated
        /// and an skeleton exists. When this is not the case, null is returned.
        /// </summary>
        public Skeleton GetSkeleton()
        {
            if (!IsCreated)
            {
                return null;
            }

            if (IsNonBatched)
            {
                if (nonBatchedEntity.HasSkeleton)
                {
                    return nonBatchedEntity.Skeleton;
                }
            }
            else if (IsInstanced)
            {
                // Unlike the non-batched branch, this returns SkeletonInstance directly, which may
                // be null.
                return instancedEntity.SkeletonInstance;
            }
            return null;
        }

        /// <summary>
        /// Returns the animation state set. Works for the batch types NON_BATCHED and INSTANCED. Returns
        /// null for other batch types, if the object is not created or if the object has no skeleton
        /// </summary>
        public AnimationStateSet GetAllAnimationStates()
        {
            if (!IsCreated)
            {
                return null;
            }

            if (IsNonBatched)
            {
                if (nonBatchedEntity.HasSkeleton)
                {
                    return nonBatchedEntity.AllAnimationStates;
                }
                else
                {
                    return null;
                }
            }
            else if (IsInstanced)
            {
                if (instancedEntity.SkeletonInstance != null)
                {
                    AnimationStateSet animationSet = null;

                    //Since we are doing an evil hack, we have to clean up afterwards (there is no direct access)
                    Entity tempEntity = CreateEntityCopy();
                    var its = tempEntity.AllAnimationStates.GetAnimationStateIterator();
                    while (its.MoveNext())
                    {
                        AnimationState animationState = instancedEntity.GetAnimationState(its.Current.AnimationName);
                        if (animationState != null)
                        {
                            animationSet = animationState.Parent;
                            break;
                        }
                    }

                    // The temporary entity is destroyed before returning. If no animation name
                    // matches, the result is null.
                    DestroyEntityCopy(ref tempEntity);
                    return animationSet;
                }
                else
                {
                    return null;
                }
            }
            return null;
        }
    }
}
