// Stand-in for the Mogre renderer (not the real library): static geometry that records the entities added to it; nothing is drawn.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public class StaticGeometry : IDisposable
    {
        public struct QueuedEntity { public string Mesh; public Vector3 Position; public Quaternion Orientation; public Vector3 Scale; }
        readonly List<QueuedEntity> queued = new List<QueuedEntity>();
        public StaticGeometry(SceneManager owner, string name) { SceneManager = owner; Name = name; CastShadows = true; RegionDimensions = new Vector3(1000, 1000, 1000); }
        public SceneManager SceneManager { get; private set; }
        public string Name { get; private set; }
        public bool CastShadows { get; set; }
        public Vector3 RegionDimensions { get; set; }
        public bool IsBuilt { get; private set; }
        public IList<QueuedEntity> QueuedEntities { get { return queued; } }
        public void AddEntity(Entity ent, Vector3 position, Quaternion orientation, Vector3 scale)
        {
            queued.Add(new QueuedEntity { Mesh = ent.GetMesh() == null ? null : ent.GetMesh().Name, Position = position, Orientation = orientation, Scale = scale });
        }
        public void AddEntity(Entity ent, Vector3 position) { AddEntity(ent, position, Quaternion.IDENTITY, Vector3.UNIT_SCALE); }
        /// <summary>
        /// Only sets the flag here; Ogre builds renderable regions from the queued entities.
        /// </summary>
        public void Build() { IsBuilt = true; }
        public void Destroy() { IsBuilt = false; }
        public void Reset() { Destroy(); queued.Clear(); }
        public void Dispose() { Reset(); }
    }
}
