// Engine stand-in: a plain NavMesh. The walkable area is the union of the top faces of the boxes that
// NavMeshBuilder is handed (Unity's signatures); SamplePosition and Raycast answer from it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        internal Vector3 t;
        internal Quaternion r;
        internal Vector3 s;

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4 { t = pos, r = q, s = s };
        }

        public Vector3 MultiplyPoint3x4(Vector3 point)
        {
            return t + r * Vector3.Scale(s, point);
        }
    }
}

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public struct NavMeshBuildSettings
    {
        public int agentTypeID { get; set; }
    }

    public enum NavMeshBuildSourceShape
    {
        Mesh = 0,
        Terrain = 1,
        Box = 2
    }

    public enum NavMeshCollectGeometry
    {
        RenderMeshes = 0,
        PhysicsColliders = 1
    }

    public struct NavMeshBuildSource
    {
        public Matrix4x4 transform { get; set; }
        public Vector3 size { get; set; }
        public NavMeshBuildSourceShape shape { get; set; }
        public int area { get; set; }
        public Component component { get; set; }
    }

    public struct NavMeshBuildMarkup
    {
    }

    public sealed class NavMeshData : Object
    {
        // Walkable rectangles: x and z span, y is the surface height.
        internal List<Bounds> areas = new List<Bounds>();
        internal Vector3 position;
    }

    public struct NavMeshDataInstance
    {
        internal NavMeshData data;

        public bool valid { get { return data != null && NavMesh.datas.Contains(data); } }

        public void Remove() { NavMesh.datas.Remove(data); }
    }

    public static class NavMeshBuilder
    {
        // Every collider under root becomes a box source, in world space.
        public static void CollectSources(Transform root, int includedLayerMask, NavMeshCollectGeometry geometry, int defaultArea,
            List<NavMeshBuildMarkup> markups, List<NavMeshBuildSource> results)
        {
            results.Clear();
            // includedLayerMask, geometry and markups are ignored, and every active collider under
            // root becomes a box of its axis-aligned world bounds. Unity filters by layer and
            // markups and keeps each collider's own shape and rotation.
            foreach (Collider c in Engine.Live<Collider>().ToArray())
            {
                if (!c.gameObject.activeInHierarchy || !IsUnder(c.transform, root)) continue;
                Bounds b = c.bounds;
                results.Add(new NavMeshBuildSource
                {
                    shape = NavMeshBuildSourceShape.Box,
                    transform = Matrix4x4.TRS(b.center, Quaternion.identity, Vector3.one),
                    size = b.size,
                    area = defaultArea,
                    component = c
                });
            }
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
            {
                if (t == root) return true;
            }
            return false;
        }

        public static NavMeshData BuildNavMeshData(NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds,
            Vector3 position, Quaternion rotation)
        {
            NavMeshData data = new NavMeshData { position = position };
            UpdateNavMeshData(data, buildSettings, sources, localBounds);
            return data;
        }

        public static bool UpdateNavMeshData(NavMeshData data, NavMeshBuildSettings buildSettings, List<NavMeshBuildSource> sources, Bounds localBounds)
        {
            Bounds limit = new Bounds(localBounds.center + data.position, localBounds.size);
            List<Bounds> areas = new List<Bounds>();
            // buildSettings are ignored here. Each source's clipped top face is walkable in full,
            // with no inset for agent radius and no slope, step or overlap checks, all of which
            // Unity's build applies.
            foreach (NavMeshBuildSource s in sources)
            {
                Vector3 lo = s.transform.MultiplyPoint3x4(s.size * -0.5f), hi = s.transform.MultiplyPoint3x4(s.size * 0.5f);
                Vector3 min = Vector3.Max(Vector3.Min(lo, hi), limit.min), max = Vector3.Min(Vector3.Max(lo, hi), limit.max);
                if (min.x >= max.x || min.z >= max.z) continue;
                areas.Add(new Bounds(new Vector3((min.x + max.x) / 2, max.y, (min.z + max.z) / 2), new Vector3(max.x - min.x, 0, max.z - min.z)));
            }
            data.areas = areas;
            return true;
        }
    }

    public static class NavMesh
    {
        internal static readonly List<NavMeshData> datas = new List<NavMeshData>();

        static NavMesh()
        {
            Engine.Resetting += () => datas.Clear();
        }

        public static NavMeshDataInstance AddNavMeshData(NavMeshData navMeshData)
        {
            datas.Add(navMeshData);
            return new NavMeshDataInstance { data = navMeshData };
        }

        public static NavMeshBuildSettings GetSettingsByID(int agentTypeID)
        {
            return new NavMeshBuildSettings { agentTypeID = agentTypeID };
        }

        static IEnumerable<Bounds> Areas { get { return datas.SelectMany(d => d.areas); } }

        static bool Walkable(Vector3 p)
        {
            return Areas.Any(a => p.x >= a.min.x && p.x <= a.max.x && p.z >= a.min.z && p.z <= a.max.z);
        }

        // The nearest walkable point within maxDistance.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // areaMask is ignored here, whereas Unity samples only the areas in the mask.
            hit = new NavMeshHit { position = Vector3.positiveInfinity, distance = float.PositiveInfinity };
            foreach (Bounds a in Areas)
            {
                Vector3 q = new Vector3(Mathf.Clamp(sourcePosition.x, a.min.x, a.max.x), a.center.y, Mathf.Clamp(sourcePosition.z, a.min.z, a.max.z));
                float d = Vector3.Distance(q, sourcePosition);
                if (d <= maxDistance && d < hit.distance) hit = new NavMeshHit { position = q, distance = d, hit = true };
            }
            return hit.hit;
        }

        // True when the straight line from source to target leaves the walkable area; hit is where it leaves.
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            float length = Vector3.Distance(sourcePosition, targetPosition);
            // Walkability is tested every 0.1 units in x and z only, so a gap narrower than a step
            // can be skipped and heights never block. areaMask is ignored too. Unity traces the
            // ray exactly along the mesh surface.
            int steps = (int)(length / 0.1f) + 1;
            Vector3 last = sourcePosition;
            for (int i = 0; i <= steps; i++)
            {
                Vector3 p = Vector3.Lerp(sourcePosition, targetPosition, (float)i / steps);
                if (!Walkable(p))
                {
                    hit = new NavMeshHit { position = last, distance = Vector3.Distance(sourcePosition, last), hit = true };
                    return true;
                }
                last = p;
            }
            hit = new NavMeshHit { position = targetPosition, distance = length };
            return false;
        }
    }
}
