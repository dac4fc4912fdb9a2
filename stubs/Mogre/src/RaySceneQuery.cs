// Stand-in for the Mogre renderer (not the real library): ray query against the bounding boxes of the attached, visible objects.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public partial class SceneQuery : IDisposable
    {
        public uint QueryMask { get; set; }
        public uint QueryTypeMask { get; set; } = 0xFFFFFFFF;
        public void Dispose() { }
    }
    public partial class RaySceneQueryResultEntry
    {
        public float distance;
        public MovableObject movable;
    }
    public partial class RaySceneQueryResult : List<RaySceneQueryResultEntry> { }
    public partial class RaySceneQuery : SceneQuery
    {
        readonly SceneManager mgr;
        internal RaySceneQuery(SceneManager m, Ray r, uint mask) { mgr = m; Ray = r; QueryMask = mask; }
        public Ray Ray { get; set; }
        public bool SortByDistance { get; private set; }
        public ushort MaxResults { get; private set; }
        public void SetSortByDistance(bool sort, ushort maxResults = 0) { SortByDistance = sort; MaxResults = maxResults; }
        public RaySceneQueryResult Execute()
        {
            var r = new RaySceneQueryResult();
            foreach (var o in mgr.AllObjects())
            {
                if (!o.IsAttached || !o.Visible || (o.QueryFlags & QueryMask) == 0 || (o.TypeFlags & QueryTypeMask) == 0) continue;
                var hit = Ray.Intersects(o.GetWorldBoundingBox(true));
                if (hit.first) r.Add(new RaySceneQueryResultEntry { distance = hit.second, movable = o });
            }
            if (SortByDistance) r.Sort((a, b) => a.distance.CompareTo(b.distance));
            if (MaxResults > 0 && r.Count > MaxResults) r.RemoveRange(MaxResults, r.Count - MaxResults);
            return r;
        }
    }
}
