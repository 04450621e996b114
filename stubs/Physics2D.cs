// Stand-in for the Unity engine's 2D physics, written from this project's calls: contacts only.
// On the fixed step in which two colliders first overlap, OnTriggerEnter2D (where either is a trigger)
// or else OnCollisionEnter2D is sent to both objects. Nothing is pushed apart and nothing falls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>The Rigidbody2D of this object or its nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        /// <summary>The world-space outline: a closed polygon for areas, an open line for edges.</summary>
        internal abstract Vector2[] Outline();
        internal virtual bool IsArea => true;
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        internal override Vector2[] Outline()
        {
            Vector2 h = size / 2f;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(-h.x, h.y), new Vector2(h.x, h.y), new Vector2(h.x, -h.y) }
                .Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
        }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override Vector2[] Outline() => points.Select(p => (Vector2)transform.TransformPoint(p)).ToArray();
        internal override bool IsArea => false;
    }

    public sealed class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
            else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        /// <summary>Run after each fixed step's FixedUpdate.</summary>
        internal static void Step()
        {
            var colliders = Host.Live<Collider2D>().ToArray();
            var outlines = colliders.ToDictionary(c => c, c => c.Outline());
            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!CanTouch(a, b) || !Overlap(a, outlines[a], b, outlines[b])) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            }
            touching = now;
            foreach (var (a, b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Host.SendMessage(a.gameObject, "OnTriggerEnter2D", b);
                    Host.SendMessage(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Host.SendMessage(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Host.SendMessage(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }

        /// <summary>At least one of the two moves with a Rigidbody2D, and not the same one; the pair is not ignored.</summary>
        private static bool CanTouch(Collider2D a, Collider2D b)
        {
            if (a.gameObject == b.gameObject || ignored.Contains((a, b))) return false;
            // The bodyType is not read here, so Kinematic and Static bodies pair like Dynamic
            // ones. In Unity, a Static Rigidbody2D never meets static colliders. Two Kinematic
            // bodies, or a Kinematic and a Static one, send no collision messages unless full
            // kinematic contacts are on.
            Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            return (ra != null || rb != null) && ra != rb;
        }

        private static bool Overlap(Collider2D a, Vector2[] pa, Collider2D b, Vector2[] pb)
        {
            if (Edges(pa, a.IsArea).Any(ea => Edges(pb, b.IsArea).Any(eb => Cross(ea.Item1, ea.Item2, eb.Item1, eb.Item2)))) return true;
            return (a.IsArea && pb.Length > 0 && Inside(pb[0], pa)) || (b.IsArea && pa.Length > 0 && Inside(pa[0], pb));
        }

        private static IEnumerable<(Vector2, Vector2)> Edges(Vector2[] p, bool closed)
        {
            for (int i = 0; i + 1 < p.Length; i++) yield return (p[i], p[i + 1]);
            if (closed && p.Length > 2) yield return (p[p.Length - 1], p[0]);
        }

        private static float Side(Vector2 a, Vector2 b, Vector2 p) => (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);

        private static bool Cross(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
        {
            float d1 = Side(b1, b2, a1), d2 = Side(b1, b2, a2), d3 = Side(a1, a2, b1), d4 = Side(a1, a2, b2);
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            return (d1 == 0 && OnSegment(b1, b2, a1)) || (d2 == 0 && OnSegment(b1, b2, a2))
                || (d3 == 0 && OnSegment(a1, a2, b1)) || (d4 == 0 && OnSegment(a1, a2, b2));
        }

        private static bool OnSegment(Vector2 a, Vector2 b, Vector2 p) =>
            Mathf.Min(a.x, b.x) <= p.x && p.x <= Mathf.Max(a.x, b.x) && Mathf.Min(a.y, b.y) <= p.y && p.y <= Mathf.Max(a.y, b.y);

        /// <summary>Inside a convex polygon: on the same side of every edge.</summary>
        private static bool Inside(Vector2 p, Vector2[] polygon)
        {
            bool anyPositive = false, anyNegative = false;
            foreach (var (a, b) in Edges(polygon, true))
            {
                float s = Side(a, b, p);
                anyPositive |= s > 0;
                anyNegative |= s < 0;
            }
            return !(anyPositive && anyNegative);
        }
    }
}
