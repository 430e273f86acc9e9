// Stand-in for the Unity engine: 2D colliders, bodies and queries. No gravity and no collision
// response: bodies move by their velocity, and touching colliders get their enter messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object { }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset = Vector2.zero;
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        /// <summary>Corners in world space, or null for a circle.</summary>
        internal abstract Vector2[] Corners();
        internal virtual float Radius() { return 0f; }
        internal Vector2 Center() { return transform.TransformPoint(offset); }

        public Bounds bounds
        {
            get
            {
                Vector2[] c = Corners();
                if (c == null)
                {
                    float r = Radius();
                    return new Bounds(Center(), new Vector3(2 * r, 2 * r, 0));
                }
                Vector2 min = c[0], max = c[0];
                foreach (Vector2 p in c)
                {
                    min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
                    max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
                }
                return new Bounds((min + max) / 2f, max - min);
            }
        }

        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2[] Corners()
        {
            float l = offset.x - size.x / 2, r = offset.x + size.x / 2;
            float b = offset.y - size.y / 2, t = offset.y + size.y / 2;
            return new Vector2[]
            {
                transform.TransformPoint(new Vector3(l, b)), transform.TransformPoint(new Vector3(r, b)),
                transform.TransformPoint(new Vector3(r, t)), transform.TransformPoint(new Vector3(l, t))
            };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2[] Corners() { return null; }

        internal override float Radius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity = Vector2.zero;
        public float mass = 1f;
        public bool isKinematic;
        Vector2 force = Vector2.zero;

        public void AddForce(Vector2 f) { force = force + f; }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity = velocity + force / mass * dt;
            }
            force = Vector2.zero;
            transform.position = transform.position + (Vector3)(velocity * dt);
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        internal const float step = 0.02f;
        const float touch = 1e-3f;
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders(int layerMask)
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Object o in Object.FindObjectsOfType(typeof(Collider2D)))
            {
                Collider2D c = (Collider2D)o;
                if (c.Live && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        /// <summary>The nearest collider along the ray; a ray that starts inside one hits it at its start.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1)
        {
            // The default mask of -1 takes every layer, Ignore Raycast too, while Unity's default
            // mask leaves that layer out; the same holds for both overlap queries.
            RaycastHit2D best = new RaycastHit2D();
            // The ray is cut at 1e5 units, so an infinite distance reaches only that far, unlike
            // Unity, which has no such cap.
            Vector2 end = origin + direction.normalized * Math.Min(distance, 1e5f);
            float bestT = float.MaxValue;
            foreach (Collider2D c in Colliders(layerMask))
            {
                float t = c is CircleCollider2D ? SegmentCircle(origin, end, c.Center(), c.Radius()) : SegmentBox((BoxCollider2D)c, origin, end);
                if (t >= 0 && t < bestT)
                {
                    bestT = t;
                    best.collider = c;
                    best.point = origin + (end - origin) * t;
                }
            }
            return best;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask = -1)
        {
            Vector2 min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            Vector2 max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            Vector2[] area = { min, new Vector2(max.x, min.y), max, new Vector2(min.x, max.y) };
            return Overlapping(area, Vector2.zero, 0, layerMask);
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1)
        {
            return Overlapping(null, point, radius, layerMask);
        }

        static Collider2D[] Overlapping(Vector2[] poly, Vector2 center, float radius, int layerMask)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                if (Overlap(poly, center, radius, c.Corners(), c.Center(), c.Radius(), 0f))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        /// <summary>Moves every body, then sends the enter messages of pairs that started to touch.</summary>
        internal static void Simulate()
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody2D)))
            {
                ((Rigidbody2D)o).Step(step);
            }
            List<Collider2D> all = Colliders(-1);
            int n = all.Count;
            Vector2[][] corners = new Vector2[n][];
            Vector2[] centers = new Vector2[n];
            float[] radii = new float[n];
            Rigidbody2D[] bodies = new Rigidbody2D[n];
            for (int i = 0; i < n; i++)
            {
                corners[i] = all[i].Corners();
                centers[i] = all[i].Center();
                radii[i] = all[i].Radius();
                bodies[i] = all[i].body;
            }
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    // Pairs need a body on at least one side and two different bodies, as in
                    // Unity, but a kinematic body here also gets collision messages against static
                    // colliders and other kinematic bodies, which Unity by default reports only
                    // against dynamic ones.
                    if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j])
                    {
                        continue;
                    }
                    if (Overlap(corners[i], centers[i], radii[i], corners[j], centers[j], radii[j], touch))
                    {
                        now.Add((all[i], all[j]));
                    }
                }
            }
            HashSet<(Collider2D, Collider2D)> before = touching;
            touching = now;
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (before.Contains((a, b)) || !a.Live || !b.Live)
                {
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendToObject(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendToObject(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Engine.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        static bool Overlap(Vector2[] pa, Vector2 ca, float ra, Vector2[] pb, Vector2 cb, float rb, float eps)
        {
            if (pa == null && pb == null)
            {
                return (ca - cb).magnitude <= ra + rb + eps;
            }
            if (pa == null)
            {
                return PolyCircle(pb, ca, ra + eps);
            }
            if (pb == null)
            {
                return PolyCircle(pa, cb, rb + eps);
            }
            return !Separated(pa, pb, eps) && !Separated(pb, pa, eps);
        }

        /// <summary>True when an edge normal of a separates the two convex polygons by more than eps.</summary>
        static bool Separated(Vector2[] a, Vector2[] b, float eps)
        {
            for (int i = 0; i < a.Length; i++)
            {
                Vector2 edge = a[(i + 1) % a.Length] - a[i];
                Vector2 n = new Vector2(-edge.y, edge.x).normalized;
                float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
                foreach (Vector2 p in a)
                {
                    float d = Vector2.Dot(p, n);
                    minA = Math.Min(minA, d);
                    maxA = Math.Max(maxA, d);
                }
                foreach (Vector2 p in b)
                {
                    float d = Vector2.Dot(p, n);
                    minB = Math.Min(minB, d);
                    maxB = Math.Max(maxB, d);
                }
                if (minB > maxA + eps || minA > maxB + eps)
                {
                    return true;
                }
            }
            return false;
        }

        static bool PolyCircle(Vector2[] poly, Vector2 c, float r)
        {
            bool inside = true;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 a = poly[i], b = poly[(i + 1) % poly.Length];
                Vector2 ab = b - a;
                if (ab.x * (c.y - a.y) - ab.y * (c.x - a.x) < 0)
                {
                    inside = false;
                }
                float t = Mathf.Clamp01(Vector2.Dot(c - a, ab) / Math.Max(ab.sqrMagnitude, 1e-12f));
                if ((a + ab * t - c).magnitude <= r)
                {
                    return true;
                }
            }
            return inside;
        }

        /// <summary>Fraction of the segment where it enters the box, or -1; the box's own space keeps turns and scales.</summary>
        static float SegmentBox(BoxCollider2D box, Vector2 from, Vector2 to)
        {
            Vector2 p = box.transform.InverseTransformPoint(from);
            Vector2 q = box.transform.InverseTransformPoint(to);
            Vector2 min = box.offset - box.size / 2f, max = box.offset + box.size / 2f;
            float t0 = 0f, t1 = 1f;
            float[] start = { p.x, p.y }, delta = { q.x - p.x, q.y - p.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(delta[i]) < 1e-9f)
                {
                    if (start[i] < lo[i] || start[i] > hi[i])
                    {
                        return -1f;
                    }
                    continue;
                }
                float a = (lo[i] - start[i]) / delta[i], b = (hi[i] - start[i]) / delta[i];
                t0 = Math.Max(t0, Math.Min(a, b));
                t1 = Math.Min(t1, Math.Max(a, b));
            }
            return t0 <= t1 ? t0 : -1f;
        }

        static float SegmentCircle(Vector2 from, Vector2 to, Vector2 c, float r)
        {
            Vector2 d = to - from, f = from - c;
            if (f.sqrMagnitude <= r * r)
            {
                return 0f;
            }
            float a = Vector2.Dot(d, d), b = 2 * Vector2.Dot(f, d), k = f.sqrMagnitude - r * r;
            float disc = b * b - 4 * a * k;
            if (disc < 0 || a < 1e-12f)
            {
                return -1f;
            }
            float t = (-b - (float)Math.Sqrt(disc)) / (2 * a);
            return t >= 0 && t <= 1 ? t : -1f;
        }
    }
}
