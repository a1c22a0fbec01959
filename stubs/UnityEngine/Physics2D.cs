// Stand-in for Unity's 2D physics, kept plain: circle and polygon colliders in world space,
// trigger messages (Enter on the first step of overlap, Stay while it lasts, Exit after) between
// two enabled colliders when one is a trigger and one has a Rigidbody2D on it or a parent;
// dynamic bodies move by velocity and gravity; Raycast against colliders on the mask's layers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => go.GetComponentInParent<Rigidbody2D>();

        internal abstract Vector2[] WorldPolygon();
        internal virtual bool Circle(out Vector2 center, out float radius) { center = default; radius = 0; return false; }
        internal Rect2 Bounds()
        {
            if (Circle(out var c, out var r)) return new Rect2(c.x - r, c.y - r, c.x + r, c.y + r);
            var p = WorldPolygon();
            return p.Length == 0 ? new Rect2(0, 0, -1, -1)
                : new Rect2(p.Min(v => v.x), p.Min(v => v.y), p.Max(v => v.x), p.Max(v => v.y));
        }
        internal override void EngineDisable() => Physics2D.Forget(this);
    }

    internal struct Rect2
    {
        public float minX, minY, maxX, maxY;
        public Rect2(float a, float b, float c, float d) { minX = a; minY = b; maxX = c; maxY = d; }
        public bool Overlaps(Rect2 o) => minX <= o.maxX && o.minX <= maxX && minY <= o.maxY && o.minY <= maxY;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Circle(out Vector2 center, out float r)
        {
            center = transform.TransformPoint(offset);
            var s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            return true;
        }
        internal override Vector2[] WorldPolygon() => new Vector2[0];
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2[] WorldPolygon()
        {
            var m = transform.localToWorldMatrix;
            return points.Select(p => (Vector2)m.MultiplyPoint3x4(p + offset)).ToArray();
        }
    }

    /// <summary>
    /// BoxCollider2D derives from PolygonCollider2D in this stub, so it shares the public points
    /// array and the polygon overlap and raycast code; in Unity the two are separate classes.
    /// </summary>
    public class BoxCollider2D : PolygonCollider2D
    {
        public Vector2 size
        {
            get => points[2] - points[0];
            set => points = new[] { value * -0.5f, new Vector2(value.x / 2, -value.y / 2), value * 0.5f, new Vector2(-value.x / 2, value.y / 2) };
        }
    }

    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        bool kinematic;
        public float gravityScale = 1, mass = 1, angularVelocity;
        public Vector2 velocity;
        public bool isKinematic
        {
            get => kinematic;
            set
            {
                kinematic = value;
                if (value) { velocity = Vector2.zero; angularVelocity = 0; }
            }
        }
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (!kinematic) velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1f);
        }
        /// <summary>
        /// Torque is divided by mass here, while Unity divides it by the body's rotational inertia,
        /// so the turn rate is not what Unity would give for the same torque.
        /// </summary>
        public void AddTorque(float torque)
        {
            if (!kinematic) angularVelocity += torque / mass * Time.fixedDeltaTime * Mathf.Rad2Deg;
        }
    }

    public struct Ray2D
    {
        public Vector2 origin, direction;
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();
        internal static void Forget(Collider2D c)
        {
            foreach (var pair in touching.Where(p => p.Item1 == (object)c || p.Item2 == (object)c).ToList())
            {
                touching.Remove(pair);
                var other = pair.Item1 == (object)c ? pair.Item2 : pair.Item1;
                Send(other, c, "OnTriggerExit2D");
            }
        }

        static List<Collider2D> Live() => Engine.objects.ToArray().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider2D>().Where(c => c.live && !c.destroyed)).ToList();

        internal static void Step(float dt)
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                var rb = go.GetComponent<Rigidbody2D>();
                if (rb == null) continue;
                // Kinematic bodies here skip angularVelocity and only move by velocity; in Unity a
                // kinematic body also turns by its angular velocity.
                if (!rb.isKinematic)
                {
                    rb.velocity += gravity * rb.gravityScale * dt;
                    go.transform.localRotation = go.transform.localRotation * Quaternion.AngleAxis(rb.angularVelocity * dt, Vector3.forward);
                }
                if (rb.velocity != Vector2.zero) go.transform.position += (Vector3)(rb.velocity * dt);
            }

            var cols = Live();
            var bodies = cols.Select(c => c.attachedRigidbody).ToList();
            var bounds = cols.Select(c => c.Bounds()).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Only trigger pairs are tested. Two solid colliders get no contact resolution
                    // and no OnCollisionEnter2D, Stay or Exit messages, so dynamic bodies pass
                    // through each other, unlike Unity.
                    if (!(a.isTrigger || b.isTrigger) || bodies[i] == null && bodies[j] == null) continue;
                    if (bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (!bounds[i].Overlaps(bounds[j]) || !Overlap(a, b)) continue;
                    now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            var before = touching;
            touching = now;
            foreach (var p in now.OrderBy(p => p.Item1.id).ThenBy(p => p.Item2.id))
            {
                string msg = before.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Send(p.Item1, p.Item2, msg);
                Send(p.Item2, p.Item1, msg);
            }
            foreach (var p in before.Where(p => !now.Contains(p)).ToList())
            {
                Send(p.Item1, p.Item2, "OnTriggerExit2D");
                Send(p.Item2, p.Item1, "OnTriggerExit2D");
            }
        }

        static void Send(Collider2D to, Collider2D other, string msg)
        {
            if (to.destroyed || other.destroyed || !to.go.activeInHierarchy) return;
            Engine.SendMessage(to.go, msg, other, true);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            bool ac = a.Circle(out var ca, out var ra), bc = b.Circle(out var cb, out var rb);
            if (ac && bc) return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
            if (ac) return CirclePolygon(ca, ra, b.WorldPolygon());
            if (bc) return CirclePolygon(cb, rb, a.WorldPolygon());
            var pa = a.WorldPolygon();
            var pb = b.WorldPolygon();
            if (pa.Length == 0 || pb.Length == 0) return false;
            if (pa.Any(p => Inside(p, pb)) || pb.Any(p => Inside(p, pa))) return true;
            for (int i = 0; i < pa.Length; i++)
                for (int j = 0; j < pb.Length; j++)
                    if (SegmentsCross(pa[i], pa[(i + 1) % pa.Length], pb[j], pb[(j + 1) % pb.Length])) return true;
            return false;
        }

        static bool CirclePolygon(Vector2 c, float r, Vector2[] poly)
        {
            if (poly.Length == 0) return false;
            if (Inside(c, poly)) return true;
            for (int i = 0; i < poly.Length; i++)
                if (SegmentDistance(c, poly[i], poly[(i + 1) % poly.Length]) <= r) return true;
            return false;
        }

        static bool Inside(Vector2 p, Vector2[] poly)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
                if ((poly[i].y > p.y) != (poly[j].y > p.y)
                    && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                    inside = !inside;
            return inside;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        static bool SegmentsCross(Vector2 p, Vector2 p2, Vector2 q, Vector2 q2)
        {
            Vector2 r = p2 - p, s = q2 - q;
            float d = Cross(r, s);
            if (Math.Abs(d) < 1e-9f) return false;
            float t = Cross(q - p, s) / d, u = Cross(q - p, r) / d;
            return t >= 0 && t <= 1 && u >= 0 && u <= 1;
        }

        static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float t = ab.sqrMagnitude < 1e-12f ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
            return (p - (a + ab * t)).magnitude;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            var best = new RaycastHit2D { distance = float.MaxValue };
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.go.layer)) == 0) continue;
                if (RayHit(c, origin, direction, out float t, out Vector2 n) && t <= distance && t < best.distance)
                    best = new RaycastHit2D { collider = c, distance = t, point = origin + direction * t, normal = n };
            }
            return best.collider == null ? default : best;
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, ~0);

        static bool RayHit(Collider2D c, Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            t = float.MaxValue;
            normal = -d;
            if (c.Circle(out var center, out var r))
            {
                Vector2 m = o - center;
                if (m.sqrMagnitude <= r * r) { t = 0; return true; }
                float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - r * r, disc = b * b - cc;
                if (b > 0 || disc < 0) return false;
                t = -b - (float)Math.Sqrt(disc);
                normal = (o + d * t - center).normalized;
                return true;
            }
            var poly = c.WorldPolygon();
            if (poly.Length == 0) return false;
            if (Inside(o, poly)) { t = 0; return true; }
            bool hit = false;
            for (int i = 0; i < poly.Length; i++)
            {
                Vector2 a = poly[i], e = poly[(i + 1) % poly.Length] - a;
                float den = Cross(d, e);
                if (Math.Abs(den) < 1e-9f) continue;
                float s = Cross(a - o, e) / den, u = Cross(a - o, d) / den;
                if (s >= 0 && u >= 0 && u <= 1 && s < t)
                {
                    t = s;
                    var nn = new Vector2(-e.y, e.x).normalized;
                    normal = Vector2.Dot(nn, d) > 0 ? -nn : nn;
                    hit = true;
                }
            }
            return hit;
        }
    }
}
