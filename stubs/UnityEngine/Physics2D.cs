// Stand-in for UnityEngine 2D physics (Unity engine): colliders as boxes and circles in the x/y plane,
// a raycast used as a point query, overlap queries, rigidbody velocity, and trigger messages
// (OnTriggerEnter2D / OnTriggerExit2D) between overlapping colliders, sent each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public virtual Bounds bounds { get { return new Bounds(Center, Vector3.zero); } }
        internal Vector2 Center { get { return transform.TransformPoint(offset); } }
        public virtual bool OverlapPoint(Vector2 point) { return bounds.Contains(point); }
        internal virtual bool Overlaps(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds { get { Vector3 s = transform.lossyScale; return new Bounds(Center, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0)); } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        public override Bounds bounds { get { float d = WorldRadius * 2f; return new Bounds(Center, new Vector3(d, d, 0)); } }
        public override bool OverlapPoint(Vector2 point) { return Vector2.Distance(point, Center) <= WorldRadius; }
        internal override bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D c) return Vector2.Distance(Center, c.Center) <= WorldRadius + c.WorldRadius;
            Bounds b = other.bounds;
            Vector2 nearest = new Vector2(Mathf.Clamp(Center.x, b.min.x, b.max.x), Mathf.Clamp(Center.y, b.min.y, b.max.y));
            return Vector2.Distance(nearest, Center) <= WorldRadius;
        }
    }

    /// <summary>
    /// Treated as a box of the given size here, unlike Unity, whose PolygonCollider2D follows its
    /// path points and has no size.
    /// </summary>
    public class PolygonCollider2D : BoxCollider2D { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector2 point { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();
        private static bool _hooked;

        private static IEnumerable<Collider2D> Colliders()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled);
        }

        /// <summary>The collider under the origin (a zero-length ray from a touch point), topmost first.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // direction is ignored here and only colliders containing origin count, unlike Unity,
            // which casts along direction without a distance limit and reports the first collider
            // the ray meets.
            Collider2D hit = Colliders().Reverse().FirstOrDefault(c => c.OverlapPoint(origin));
            return new RaycastHit2D { collider = hit, point = origin };
        }

        public static Collider2D OverlapPoint(Vector2 point) { return Raycast(point, Vector2.zero).collider; }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().Where(c =>
            {
                Bounds b = c.bounds;
                Vector2 nearest = new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
                return c is CircleCollider2D cc ? Vector2.Distance(cc.Center, point) <= cc.WorldRadius + radius : Vector2.Distance(nearest, point) <= radius;
            }).ToArray();
        }

        /// <summary>Moves rigidbodies by their velocity and sends trigger messages; the frame loop calls it.</summary>
        internal static void SendTriggers()
        {
            if (!_hooked) { _hooked = true; Engine.Resetting += () => _touching.Clear(); }
            // Bodies only move by their velocity here, with no gravity, drag or collision
            // response, unlike Unity, which applies gravity to dynamic bodies by default.
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
                if (!body.isKinematic && body.velocity != Vector2.zero)
                    body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);

            Collider2D[] all = Colliders().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    // Any overlapping pair that includes a trigger gets messages here, and
                    // OnTriggerStay2D is never sent; Unity needs a Rigidbody2D on one side.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (_touching.Contains((a, b))) continue;
                    Send(a.gameObject, "OnTriggerEnter2D", b);
                    Send(b.gameObject, "OnTriggerEnter2D", a);
                }
            foreach (var pair in _touching)
                if (!now.Contains(pair) && pair.Item1 && pair.Item2)
                {
                    Send(pair.Item1.gameObject, "OnTriggerExit2D", pair.Item2);
                    Send(pair.Item2.gameObject, "OnTriggerExit2D", pair.Item1);
                }
            _touching.Clear();
            _touching.UnionWith(now);
        }

        private static void Send(GameObject go, string message, Collider2D other)
        {
            if (!go || !other) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.enabled && Engine.FindMethod(mb.GetType(), message, 1) != null) Engine.Call(mb, message, other);
        }
    }
}
