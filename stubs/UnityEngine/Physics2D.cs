// Stand-in for the Unity engine: 2D bodies and colliders (as circles), the layer collision matrix and the trigger step that sends OnTriggerEnter2D.
using System.Collections.Generic;

namespace UnityEngine {
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    // No forces are simulated: bodies only decide which colliders may touch.
    public sealed class Rigidbody2D : Component {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;
        public Vector2 velocity;
    }

    // Every collider is a circle: radius and offset in local space, scaled by lossyScale.x.
    public class Collider2D : Behaviour {
        public float radius = 0.5f;
        public Vector2 offset;
        public bool isTrigger;

        internal Rigidbody2D Body() {
            for (Transform t = transform; !(t is null); t = t.parentT) {
                Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                if (!(rb is null) && !rb.destroyed) return rb;
            }
            return null;
        }
    }

    public sealed class CircleCollider2D : Collider2D { }

    public sealed class PolygonCollider2D : Collider2D { }

    // Passed to OnCollisionEnter2D in Unity; only triggers are simulated here, so it is never sent.
    public sealed class Collision2D { }

    public static class Physics2D {
        struct Shape {
            public Collider2D col;
            public Rigidbody2D body;
            public Vector3 center;
            public float radius;
        }

        internal static HashSet<long> touching = new HashSet<long>();
        static HashSet<long> next = new HashSet<long>();
        static Shape[] shapes = new Shape[64];
        static readonly List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
        // The layer collision matrix: a project setting, so a scene reload keeps it.
        static readonly bool[,] ignored = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        static bool Live(Collider2D c) {
            return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;
        }

        // Pairs that start to overlap this frame, one of them a trigger, get OnTriggerEnter2D on both objects.
        // As in Unity: colliders on one body or on ignored layers never touch, and at least one body must be dynamic.
        internal static void Step() {
            int n = 0;
            foreach (Collider2D c in Player.colliders) {
                if (!Live(c)) continue;
                Rigidbody2D rb = c.Body();
                if (!(rb is null) && !rb.simulated) continue;
                if (n == shapes.Length) System.Array.Resize(ref shapes, n * 2);
                Transform t = c.transform;
                shapes[n++] = new Shape { col = c, body = rb, center = t.TransformPoint(c.offset), radius = c.radius * System.Math.Abs(t.lossyScale.x) };
            }
            next.Clear();
            entered.Clear();
            for (int i = 0; i < n; i++) {
                Shape a = shapes[i];
                for (int j = i + 1; j < n; j++) {
                    Shape b = shapes[j];
                    if (!a.col.isTrigger && !b.col.isTrigger) continue;
                    if (!(a.body is null) && ReferenceEquals(a.body, b.body)) continue;
                    if (ignored[a.col.gameObject.layer, b.col.gameObject.layer]) continue;
                    if (!Dynamic(a.body) && !Dynamic(b.body)) continue;
                    float dx = a.center.x - b.center.x, dy = a.center.y - b.center.y, r = a.radius + b.radius;
                    if (dx * dx + dy * dy >= r * r) continue;
                    long key = a.col.id < b.col.id ? ((long)a.col.id << 32) | (uint)b.col.id : ((long)b.col.id << 32) | (uint)a.col.id;
                    next.Add(key);
                    if (!touching.Contains(key)) entered.Add((a.col, b.col));
                }
            }
            (touching, next) = (next, touching);
            foreach (var (a, b) in entered) {
                // A callback before may have switched one of them off (a coin disables its own).
                if (!Live(a) || !Live(b)) continue;
                Send(a.gameObject, b);
                Send(b.gameObject, a);
            }
        }

        static bool Dynamic(Rigidbody2D rb) { return !(rb is null) && rb.bodyType == RigidbodyType2D.Dynamic; }

        static void Send(GameObject g, Collider2D other) {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Lifecycle.Call(mb, Lifecycle.Of(mb).trigger, new object[] { other });
        }
    }
}
