// A stand-in for the Unity engine: plain 2D physics. Bodies fall and take forces, colliders are axis-aligned
// boxes, dynamic bodies are pushed out of solid colliders and rub on what they rest on, and trigger and
// collision messages are sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> Layers = new Dictionary<string, int>();
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName)
        {
            // A name seen for the first time gets the next free number from 8 up, so the first two
            // new names give 8 and 9; Unity instead returns -1 for a layer name it doesn't know.
            if (!Layers.TryGetValue(layerName, out var layer)) Layers[layerName] = layer = 8 + Layers.Count;
            return layer;
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public struct ContactFilter2D
    {
        public LayerMask layerMask;
        public bool useLayerMask;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D other) => collider = other;

        public Collider2D collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float drag;
        public bool isKinematic;
        internal Vector2 force;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector2 value, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            // Both modes act as if the mass were 1, since this stub has no mass, unlike Unity's
            // Rigidbody2D, where force and impulse are divided by the body's mass.
            if (mode == ForceMode2D.Impulse) velocity += value;
            else force += value;
        }

        // Bodies here never rotate, so their own axes are the world's.
        public void AddRelativeForce(Vector2 value, ForceMode2D mode = ForceMode2D.Force) => AddForce(value, mode);
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal abstract Vector2 halfSize { get; }

        /// <summary>
        /// The collider sits exactly at its transform's position, with no offset, unlike Unity's
        /// Collider2D, whose offset shifts it.
        /// </summary>
        internal Vector2 center => transform.position;

        public int OverlapCollider(ContactFilter2D filter, Collider2D[] results) =>
            Physics2D.Fill(Physics2D.Solid(filter.useLayerMask ? filter.layerMask : -1)
                .Where(c => c != this && Physics2D.Touch(this, c.center, c.halfSize)), results);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        /// <summary>
        /// The box keeps this size whatever the transform's scale, unlike Unity, where a collider
        /// grows and shrinks with the object's scale.
        /// </summary>
        internal override Vector2 halfSize => size * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        /// <summary>
        /// A circle is handled as a square box with sides of twice the radius, so diagonal contacts
        /// reach farther than a real circle, unlike Unity's round CircleCollider2D.
        /// </summary>
        internal override Vector2 halfSize => new Vector2(radius, radius);
    }

    public static class Physics2D
    {
        private const float Contact = 1e-3f;
        public static Vector2 gravity = new Vector2(0, -9.81f);
        private static readonly HashSet<(int, int)> Ignored = new HashSet<(int, int)>();
        private static HashSet<(Collider2D, Collider2D)> _contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Ignoring can't be turned back off here; Unity's version takes a third argument, ignore,
        /// and passing false restores collisions between the layers.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) =>
            Ignored.UnionWith(new[] { (layer1, layer2), (layer2, layer1) });

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1) =>
            Circle(point, radius, layerMask).FirstOrDefault();

        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D filter, Collider2D[] results) =>
            Fill(Circle(point, radius, filter.useLayerMask ? filter.layerMask : -1), results);

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = -1) =>
            Fill(Circle(point, radius, layerMask), results);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            var dir = direction.normalized;
            var best = new RaycastHit2D();
            var nearest = distance;
            foreach (var c in Solid(layerMask))
            {
                float near = 0, far = nearest;
                if (!Slab(origin.x, dir.x, c.center.x, c.halfSize.x, ref near, ref far) ||
                    !Slab(origin.y, dir.y, c.center.y, c.halfSize.y, ref near, ref far)) continue;
                nearest = near;
                best = new RaycastHit2D { collider = c, point = origin + dir * near };
            }

            return best;
        }

        private static bool Slab(float origin, float dir, float center, float half, ref float near, ref float far)
        {
            if (Mathf.Abs(dir) < 1e-6f) return Mathf.Abs(origin - center) <= half;
            var t1 = (center - half - origin) / dir;
            var t2 = (center + half - origin) / dir;
            near = System.Math.Max(near, System.Math.Min(t1, t2));
            far = System.Math.Min(far, System.Math.Max(t1, t2));
            return near <= far;
        }

        internal static IEnumerable<Collider2D> Live() =>
            Engine.Components.OfType<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy);

        /// <summary>
        /// Queries built on this never see trigger colliders, unlike Unity, where triggers are hit
        /// by default because queriesHitTriggers starts on.
        /// </summary>
        internal static IEnumerable<Collider2D> Solid(int layerMask) =>
            Live().Where(c => !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0);

        private static IEnumerable<Collider2D> Circle(Vector2 point, float radius, int layerMask) =>
            Solid(layerMask).Where(c =>
            {
                var d = point - c.center;
                var h = c.halfSize;
                var outside = new Vector2(System.Math.Max(Mathf.Abs(d.x) - h.x, 0), System.Math.Max(Mathf.Abs(d.y) - h.y, 0));
                return outside.magnitude <= radius;
            });

        internal static int Fill(IEnumerable<Collider2D> found, Collider2D[] results)
        {
            var count = 0;
            foreach (var c in found.Take(results.Length)) results[count++] = c;
            return count;
        }

        internal static bool Touch(Collider2D a, Vector2 center, Vector2 half) =>
            Mathf.Abs(a.center.x - center.x) <= a.halfSize.x + half.x + Contact &&
            Mathf.Abs(a.center.y - center.y) <= a.halfSize.y + half.y + Contact;

        private static bool Dynamic(Rigidbody2D body) => body != null && !body.isKinematic;

        internal static void Clear() => _contacts.Clear();

        internal static void Step()
        {
            var dt = Time.deltaTime;
            foreach (var body in Engine.Components.OfType<Rigidbody2D>().Where(b => b.gameObject.activeInHierarchy).ToArray())
            {
                if (!body.isKinematic)
                {
                    body.velocity += (gravity * body.gravityScale + body.force) * dt;
                    body.velocity /= 1 + body.drag * dt;
                }

                body.force = Vector2.zero;
                body.position += body.velocity * dt;
            }

            var colliders = Live().ToArray();
            var attached = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            foreach (var a in colliders.Where(c => !c.isTrigger && Dynamic(attached[c])))
            foreach (var b in colliders.Where(c => !c.isTrigger && attached[c] != attached[a] && !Ignores(a, c)))
                PushOut(a, b, attached[a]);

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Length; i++)
            for (var j = i + 1; j < colliders.Length; j++)
            {
                var (a, b) = (colliders[i], colliders[j]);
                var (bodyA, bodyB) = (attached[a], attached[b]);
                var trigger = a.isTrigger || b.isTrigger;
                if (bodyA == bodyB || Ignores(a, b) || !Touch(a, b.center, b.halfSize) ||
                    (trigger ? bodyA == null && bodyB == null : !Dynamic(bodyA) && !Dynamic(bodyB))) continue;
                now.Add((a, b));
                // Stay is sent here only when a trigger is involved; Unity also sends
                // OnCollisionStay2D on each step while two solid colliders keep touching.
                if (!_contacts.Contains((a, b))) Notify(a, b, "Enter");
                else if (trigger) Notify(a, b, "Stay");
            }

            foreach (var (a, b) in _contacts.Where(p => !now.Contains(p)).ToArray()) Notify(a, b, "Exit");
            _contacts = now;
        }

        private static bool Ignores(Collider2D a, Collider2D b) => Ignored.Contains((a.gameObject.layer, b.gameObject.layer));

        private static void PushOut(Collider2D a, Collider2D b, Rigidbody2D body)
        {
            var d = a.center - b.center;
            var x = a.halfSize.x + b.halfSize.x - Mathf.Abs(d.x);
            var y = a.halfSize.y + b.halfSize.y - Mathf.Abs(d.y);
            if (x <= 0 || y <= 0) return;
            var v = body.velocity;
            if (x < y)
            {
                body.position += new Vector2(Mathf.Sign(d.x) * x, 0);
                if (v.x * d.x < 0) v.x = 0;
            }
            else
            {
                body.position += new Vector2(0, Mathf.Sign(d.y) * y);
                if (v.y * d.y < 0) v.y = 0;
                // Friction of Unity's default material (0.4) on a body resting on something.
                var friction = d.y > 0 ? 0.4f * -gravity.y * body.gravityScale * Time.deltaTime : 0;
                v.x = Mathf.Abs(v.x) <= friction ? 0 : v.x - Mathf.Sign(v.x) * friction;
            }

            body.velocity = v;
        }

        private static void Notify(Collider2D a, Collider2D b, string phase)
        {
            var trigger = a.isTrigger || b.isTrigger;
            Deliver(a, trigger ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D", trigger ? b : (object)new Collision2D(b));
            Deliver(b, trigger ? "OnTrigger" + phase + "2D" : "OnCollision" + phase + "2D", trigger ? a : (object)new Collision2D(a));
        }

        private static void Deliver(Collider2D to, string message, object argument)
        {
            var receivers = to.gameObject.components.AsEnumerable();
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject) receivers = receivers.Concat(body.gameObject.components);
            foreach (var behaviour in receivers.OfType<MonoBehaviour>().Where(m => m.isOn).ToArray())
                Engine.Send(behaviour, message, argument);
        }
    }
}
