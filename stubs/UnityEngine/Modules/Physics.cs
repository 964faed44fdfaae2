// Stand-in for Unity's physics types (Physics, Ray, RaycastHit, Collider, BoxCollider, Collider2D, BoxCollider2D): plain; a raycast really tests the enabled box colliders' world boxes (rotation ignored), nothing else is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_Direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Direction = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => m_Direction; set => m_Direction = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + m_Direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        internal static readonly List<Collider> s_All = new List<Collider>();
        public Collider() { s_All.Add(this); }

        public bool enabled { get; set; } = true;

        /// <summary>The world-space box this collider covers, or null when it has none.</summary>
        internal virtual Bounds? WorldBox => null;
    }

    public class BoxCollider : Collider
    {
        internal Vector3 center;
        internal Vector3 size = Vector3.one;

        /// <summary>
        /// The world box uses only the transform's position and lossyScale, so rotation is ignored;
        /// in Unity a rotated BoxCollider is an oriented box.
        /// </summary>
        internal override Bounds? WorldBox
        {
            get
            {
                var t = transform;
                if (t == null) return null;
                var s = t.lossyScale;
                var c = t.position + Vector3.Scale(center, s);
                var sz = Vector3.Scale(size, s);
                return new Bounds(c, new Vector3(Mathf.Abs(sz.x), Mathf.Abs(sz.y), Mathf.Abs(sz.z)));
            }
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        /// <summary>Nearest enabled box collider on an active object that the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            Collider.s_All.RemoveAll(c => ReferenceEquals(c, null) || c.m_Destroyed);
            foreach (var c in Collider.s_All)
            {
                if (!c.enabled || c.m_GameObject == null || !c.m_GameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << c.m_GameObject.layer)) == 0) continue;
                var box = c.WorldBox;
                if (box == null) continue;
                if (Hit(box.Value, ray, out float d) && d <= best)
                {
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                }
            }
            return found;
        }

        private static bool Hit(Bounds b, Ray r, out float dist)
        {
            // Because tmin starts at 0, a ray whose origin lies inside a box hits it at distance
            // 0, whereas Unity's raycast does not report colliders that contain the ray origin.
            float tmin = 0f, tmax = float.PositiveInfinity;
            dist = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = r.origin[i], d = r.direction[i], lo = b.min[i], hi = b.max[i];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) (t1, t2) = (t2, t1);
                tmin = Mathf.Max(tmin, t1);
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            dist = tmin;
            return true;
        }
    }
}
