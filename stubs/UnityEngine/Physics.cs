// Part of the stand-in for the Unity engine: box colliders and ray casts (picking only, no simulation).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    // An axis-aligned box in world space: transform.position + center, of the given size.
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        internal override void CopyFrom(Component original, Dictionary<Object, Object> map)
        {
            BoxCollider b = (BoxCollider)original;
            enabled = b.enabled;
            center = b.center;
            size = b.size;
        }

        // Distance along the ray to where it enters the box, or -1 (a ray starting inside hits nothing).
        internal float Enter(Ray ray)
        {
            // This ignores the transform's rotation and scale, which Unity's BoxCollider follows.
            Vector3 c = transform.position + center, h = size * 0.5f;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - h.x, c.y - h.y, c.z - h.z }, hi = { c.x + h.x, c.y + h.y, c.z + h.z };
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return -1f;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                tNear = Math.Max(tNear, Math.Min(t1, t2));
                tFar = Math.Min(tFar, Math.Max(t1, t2));
            }
            return tNear <= tFar && tNear >= 0f ? tNear : -1f;
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider.transform; } }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity); }

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            foreach (RaycastHit h in RaycastAll(ray, distance))
            {
                if (!hit || h.distance < hitInfo.distance) hitInfo = h;
                hit = true;
            }
            return hit;
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity); }

        // Every enabled box collider of an active scene object that the ray crosses within the distance.
        public static RaycastHit[] RaycastAll(Ray ray, float distance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (GameObject g in Engine.objects)
            {
                if (g.destroyed || !g.InScene || !g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    // Only BoxCollider components are tested, so unlike Unity a ray never hits any
                    // other kind of collider.
                    if (!(c is BoxCollider box) || !box.enabled) continue;
                    float t = box.Enter(ray);
                    if (t >= 0f && t <= distance)
                        hits.Add(new RaycastHit { collider = box, point = ray.origin + ray.direction * t, distance = t });
                }
            }
            return hits.ToArray();
        }
    }
}
