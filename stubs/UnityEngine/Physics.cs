// Stand-in for the Unity engine: plain 2D physics (bodies move by their velocity; box-overlap contacts; no gravity, response or joints).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's 2D physics using axis-aligned boxes. Rigidbody2D holds velocity and takes
    /// forces, colliders report their world boxes, and Physics2D.Simulate applies effector pushes,
    /// moves non-static bodies and sends Enter messages for newly overlapping pairs. All of it
    /// reads the component lists kept by Runtime.
    /// </summary>
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        RigidbodyType2D type;
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public Vector2 centerOfMass { get; set; }
        public RigidbodyType2D bodyType
        {
            get => type;
            set { type = value; if (value == RigidbodyType2D.Static) velocity = Vector2.zero; }
        }
        public void AddForce(Vector2 force)
        {
            if (type == RigidbodyType2D.Dynamic) velocity += force / mass * Time.fixedDeltaTime;
        }
        /// <summary>
        /// The position is ignored, so no torque results. Unity's AddForceAtPosition also turns the
        /// body when the point is off its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position) => AddForce(force);

        // Sweeps the boxes of this body's solid colliders; hits sorted by distance (0 when overlapping at the start).
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance)
        {
            // Every collider counts as its axis-aligned box, and the contact filter is ignored.
            // Unity sweeps the actual shapes and applies the filter.
            Vector2 d = direction.normalized * distance;
            var solid = Physics2D.Live().Where(c => !c.isTrigger).ToList();
            var mine = solid.Where(c => ReferenceEquals(c.attachedRigidbody, this)).ToList();
            var hits = new List<RaycastHit2D>();
            foreach (var o in solid)
            {
                if (ReferenceEquals(o.attachedRigidbody, this)) continue;
                var hit = new RaycastHit2D { distance = float.MaxValue };
                foreach (var m in mine)
                {
                    if (Physics2D.Ignored(m, o) || !Sweep(m.WorldBox(), o.WorldBox(), d, out float t) || t * distance >= hit.distance) continue;
                    hit.distance = t * distance;
                }
                if (hit.distance == float.MaxValue) continue;
                hit.collider = o; hit.rigidbody = o.attachedRigidbody;
                hits.Add(hit);
            }
            int n = Math.Min(results.Length, hits.Count);
            hits.OrderBy(h => h.distance).Take(n).ToArray().CopyTo(results, 0);
            return n;
        }

        // Slab test of box a moving by d against box b: t in [0, 1] of the first contact.
        static bool Sweep(Rect a, Rect b, Vector2 d, out float t)
        {
            float lo = float.NegativeInfinity, hi = float.PositiveInfinity;
            bool ok = Slab(a.xMin, a.xMax, b.xMin, b.xMax, d.x, ref lo, ref hi) && Slab(a.yMin, a.yMax, b.yMin, b.yMax, d.y, ref lo, ref hi);
            t = Math.Max(lo, 0);
            return ok && lo < hi && hi > 0 && lo <= 1;
        }
        static bool Slab(float aMin, float aMax, float bMin, float bMax, float d, ref float lo, ref float hi)
        {
            if (d == 0) return aMin < bMax && bMin < aMax;
            float t1 = (bMin - aMax) / d, t2 = (bMax - aMin) / d;
            lo = Math.Max(lo, Math.Min(t1, t2));
            hi = Math.Min(hi, Math.Max(t1, t2));
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2[] Shape() => new Vector2[0];

        // Local shape scaled by lossyScale, rotated, placed at the position: the axis-aligned box around it.
        internal virtual Rect WorldBox()
        {
            Transform t = transform;
            Vector3 p = t.position, s = t.lossyScale;
            Quaternion r = t.rotation;
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (var q in Shape())
            {
                Vector3 w = p + r * new Vector3((q.x + offset.x) * s.x, (q.y + offset.y) * s.y, 0);
                x0 = Math.Min(x0, w.x); y0 = Math.Min(y0, w.y); x1 = Math.Max(x1, w.x); y1 = Math.Max(y1, w.y);
            }
            return x0 > x1 ? new Rect(p.x, p.y, 0, 0) : new Rect(x0, y0, x1 - x0, y1 - y0);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2[] Shape()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) };
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// The circle counts as a square of side 2r, so overlaps near the square's corners are
        /// reported. Unity tests the circle itself and reports none there.
        /// </summary>
        internal override Rect WorldBox()
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + transform.rotation * new Vector3(offset.x * s.x, offset.y * s.y, 0);
            float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return new Rect(c.x - r, c.y - r, 2 * r, 2 * r);
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        public int pathCount
        {
            get => paths.Count;
            set { while (paths.Count > value) paths.RemoveAt(paths.Count - 1); while (paths.Count < value) paths.Add(new Vector2[0]); }
        }
        public Vector2[] GetPath(int index) => (Vector2[])paths[index].Clone();
        public void SetPath(int index, Vector2[] points) => paths[index] = (Vector2[])points.Clone();
        public Vector2[] points { get => GetPath(0); set => SetPath(0, value); }
        internal override Vector2[] Shape() => paths.SelectMany(p => p).ToArray();
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct ContactFilter2D { }

    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public Vector2 connectedAnchor { get; set; }
    }

    // Physics2D.Simulate pushes the bodies in its object's trigger.
    public class PointEffector2D : Behaviour
    {
        public float forceMagnitude { get; set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
        public static void IgnoreLayerCollision(int layer1, int layer2) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }

        internal static bool Ignored(Collider2D a, Collider2D b) => ignored.Contains((a, b)) || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer));
        internal static List<Collider2D> Live() => Runtime.comps.OfType<Collider2D>().Where(c => c.isActiveAndEnabled).ToList();
        internal static Vector2 Centre(Rect a, Rect b) => new Vector2(
            (Math.Max(a.xMin, b.xMin) + Math.Min(a.xMax, b.xMax)) / 2, (Math.Max(a.yMin, b.yMin) + Math.Min(a.yMax, b.yMax)) / 2);

        static bool Overlap(Rect a, Rect b) => a.xMin < b.xMax && b.xMin < a.xMax && a.yMin < b.yMax && b.yMin < a.yMax;

        // One fixed step: push the Dynamic bodies in the enabled effectors' triggers away from the trigger's centre,
        // move the bodies, then send Enter messages for pairs whose boxes newly overlap.
        internal static void Simulate()
        {
            foreach (var e in Runtime.comps.OfType<PointEffector2D>().Where(e => e.isActiveAndEnabled).ToArray())
                foreach (var t in e.gameObject.GetComponents<Collider2D>().Where(c => c.isTrigger && c.isActiveAndEnabled))
                {
                    Rect box = t.WorldBox();
                    Vector2 centre = Centre(box, box);
                    foreach (var rb in Live().Where(c => !c.isTrigger && Overlap(box, c.WorldBox())).Select(c => c.attachedRigidbody)
                        .Where(b => b is not null && b.bodyType == RigidbodyType2D.Dynamic).Distinct().ToArray())
                        rb.AddForce(((Vector2)rb.transform.position - centre).normalized * e.forceMagnitude);
                }

            foreach (var rb in Runtime.comps.OfType<Rigidbody2D>().ToArray())
                if (rb.bodyType != RigidbodyType2D.Static && rb.gameObject.activeInHierarchy)
                    rb.transform.position += (Vector3)(rb.velocity * Time.fixedDeltaTime);

            var cs = Live();
            var boxes = cs.Select(c => c.WorldBox()).ToArray();
            var bodies = cs.Select(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var fresh = new List<(int, int)>();
            for (int i = 0; i < cs.Count; i++)
                for (int j = i + 1; j < cs.Count; j++)
                {
                    Rect a = boxes[i], b = boxes[j];
                    if (ReferenceEquals(bodies[i], bodies[j]) || Ignored(cs[i], cs[j])) continue;
                    if (!Overlap(a, b)) continue;
                    now.Add((cs[i], cs[j]));
                    if (!touching.Contains((cs[i], cs[j]))) fresh.Add((i, j));
                }
            // Only Enter messages are produced. Unity also sends OnCollisionStay2D,
            // OnCollisionExit2D, OnTriggerStay2D and OnTriggerExit2D, which never arrive here.
            touching = now;
            foreach (var (i, j) in fresh) Contact(cs[i], cs[j], bodies[i], bodies[j], boxes[i], boxes[j]);
        }

        static void Contact(Collider2D a, Collider2D b, Rigidbody2D ra, Rigidbody2D rb, Rect A, Rect B)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Send(a, ra, "OnTriggerEnter2D", b);
                Send(b, rb, "OnTriggerEnter2D", a);
                return;
            }
            Vector2 p = Centre(A, B);
            float ox = Math.Min(A.xMax, B.xMax) - Math.Max(A.xMin, B.xMin), oy = Math.Min(A.yMax, B.yMax) - Math.Max(A.yMin, B.yMin);
            float dx = (A.xMin + A.xMax) - (B.xMin + B.xMax), dy = (A.yMin + A.yMax) - (B.yMin + B.yMax);
            Vector2 n = ox < oy ? new Vector2(dx < 0 ? -1 : 1, 0) : new Vector2(0, dy < 0 ? -1 : 1); // from b toward a
            Vector2 va = ra is null ? Vector2.zero : ra.velocity, vb = rb is null ? Vector2.zero : rb.velocity;
            Send(a, ra, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject, collider = b, rigidbody = rb, relativeVelocity = vb - va, contacts = new[] { new ContactPoint2D { point = p, normal = n } } });
            Send(b, rb, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, collider = a, rigidbody = ra, relativeVelocity = va - vb, contacts = new[] { new ContactPoint2D { point = p, normal = Vector2.zero - n } } });
        }

        static void Send(Collider2D c, Rigidbody2D body, string message, object arg)
        {
            To(c.gameObject, message, arg);
            if (body is not null && !ReferenceEquals(body.gameObject, c.gameObject)) To(body.gameObject, message, arg);
        }
        static void To(GameObject g, string message, object arg)
        {
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb && !mb._destroyed) Runtime.Call(mb, message, arg);
        }

        internal static void Reset() { ignored.Clear(); ignoredLayers.Clear(); touching.Clear(); }
    }
}
