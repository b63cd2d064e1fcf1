// Stand-in for Unity's 2D physics world : moves bodies by their velocity each fixed step, sends trigger/collision messages, answers overlap and ray queries.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [System.Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        /// <summary>
        /// Unity's enum also has the combined values FreezePosition and FreezeAll, which this stub
        /// lacks, so combine the single flags instead.
        /// </summary>
        FreezeRotation = 4    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
    }

    public partial struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
    }

    // What the receiving side sees: collider is the other one, otherCollider its own.
    public partial class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // A top-down game: no gravity unless the code sets it.
        public static Vector2 gravity { get; set; } = Vector2.zero;

        static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static readonly List<Collider2D> colliders = new List<Collider2D>();
        static Dictionary<Pair, bool> touching = new Dictionary<Pair, bool>();
        // Contacts a collider leaving ended during this step's messages.
        static readonly HashSet<Pair> left = new HashSet<Pair>();

        internal static void Register(Rigidbody2D body)
        {
            bodies.Add(body);
        }

        internal static void Register(Collider2D collider)
        {
            colliders.Add(collider);
        }

        internal static void Step(float dt)
        {
            bodies.RemoveAll(b => b == null);
            colliders.RemoveAll(c => c == null);
            foreach (var body in bodies.ToArray())
            {
                if (body != null && body.gameObject != null && body.gameObject.activeInHierarchy)
                {
                    body.Simulate(dt);
                }
            }
            Joint2D.SolveAll();
            UpdateContacts();
        }

        // Sweep along x over the live colliders, then enter/stay/exit against the previous step.
        static void UpdateContacts()
        {
            var live = new List<Collider2D>();
            foreach (var c in colliders)
            {
                if (c.IsLive)
                {
                    c.CacheShape();
                    c.cachedBody = c.attachedRigidbody;
                    // A body that is not simulated takes its colliders out of the world.
                    if (c.cachedBody == null || c.cachedBody.simulated)
                    {
                        live.Add(c);
                    }
                }
            }
            live.Sort((a, b) => a.cachedMin.x.CompareTo(b.cachedMin.x));

            var now = new Dictionary<Pair, bool>();
            for (int i = 0; i < live.Count; i++)
            {
                var a = live[i];
                for (int j = i + 1; j < live.Count && live[j].cachedMin.x <= a.cachedMax.x; j++)
                {
                    var b = live[j];
                    if (b.cachedMin.y > a.cachedMax.y || b.cachedMax.y < a.cachedMin.y)
                    {
                        continue;
                    }
                    var ra = a.cachedBody;
                    var rb = b.cachedBody;
                    if ((ra == null && rb == null) || (ra != null && (object)ra == rb))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Solid contacts need a dynamic body, as in Unity without full kinematic contacts.
                    if (!trigger && !(IsDynamic(ra) || IsDynamic(rb)))
                    {
                        continue;
                    }
                    if (!a.OverlapsCached(b))
                    {
                        continue;
                    }
                    now[new Pair(a, b)] = trigger;
                }
            }

            var previous = touching;
            touching = now;
            left.Clear();
            foreach (var kv in new List<KeyValuePair<Pair, bool>>(now))
            {
                if (left.Contains(kv.Key))
                {
                    continue;
                }
                bool was = previous.TryGetValue(kv.Key, out bool wasTrigger) && wasTrigger == kv.Value;
                Notify(kv.Key, kv.Value, was ? "Stay" : "Enter");
            }
            foreach (var kv in previous)
            {
                if (left.Contains(kv.Key))
                {
                    continue;
                }
                if (!now.TryGetValue(kv.Key, out bool isTrigger) || isTrigger != kv.Value)
                {
                    Notify(kv.Key, kv.Value, "Exit");
                }
            }
        }

        // Physics2D.callbacksOnDisable (on by default): a GameObject going inactive or destroyed
        // ends its colliders' contacts, with exit messages sent while it is still active.
        internal static void Leave(GameObject go)
        {
            var gone = new List<Pair>();
            foreach (var kv in touching)
            {
                if ((object)kv.Key.a.gameObjectRef == go || (object)kv.Key.b.gameObjectRef == go)
                {
                    gone.Add(kv.Key);
                }
            }
            foreach (Pair pair in gone)
            {
                bool trigger = touching[pair];
                touching.Remove(pair);
                left.Add(pair);
                Notify(pair, trigger, "Exit");
            }
        }

        static bool IsDynamic(Rigidbody2D body)
        {
            return body != null && body.bodyType == RigidbodyType2D.Dynamic;
        }

        static void Notify(Pair pair, bool trigger, string phase)
        {
            if (trigger)
            {
                Send(pair.a, "OnTrigger" + phase + "2D", pair.b);
                Send(pair.b, "OnTrigger" + phase + "2D", pair.a);
            }
            else
            {
                Send(pair.a, "OnCollision" + phase + "2D", MakeCollision(pair.a, pair.b));
                Send(pair.b, "OnCollision" + phase + "2D", MakeCollision(pair.b, pair.a));
            }
        }

        static Collision2D MakeCollision(Collider2D self, Collider2D other)
        {
            Vector2 selfCenter = self.cachedCenter;
            Vector2 otherCenter = other.cachedCenter;
            Vector2 normal = (selfCenter - otherCenter).normalized;
            if (normal == Vector2.zero)
            {
                normal = Vector2.up;
            }
            // Only one contact is reported, halfway between the two shapes' centers, with its
            // normal running from the other center toward this one, unlike Unity's points on the
            // touching surfaces; for example, centers (2, 0) and (0, 0) give point (1, 0) and
            // normal (1, 0), and equal centers give the normal up.
            var contact = new ContactPoint2D
            {
                point = (selfCenter + otherCenter) * 0.5f,
                normal = normal,
                collider = other,
                otherCollider = self
            };
            return new Collision2D
            {
                collider = other,
                otherCollider = self,
                contacts = new[] { contact }
            };
        }

        // The collider's own GameObject, and its body's GameObject when that is another one.
        static void Send(Collider2D self, string message, object argument)
        {
            if (self == null || self.gameObject == null || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            var go = self.gameObject;
            Messages.Send(go, message, argument);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy)
            {
                Messages.Send(body.gameObject, message, argument);
            }
        }

        // ---- queries

        static IEnumerable<Collider2D> Candidates(int layerMask)
        {
            // Queries still find colliders whose body has simulated switched off, which the
            // contact pass leaves out; in Unity, queries do not find such colliders either.
            foreach (var c in colliders.ToArray())
            {
                if (c != null && c.IsLive && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    c.CacheShape();
                    yield return c;
                }
            }
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (var c in Candidates(layerMask))
            {
                if (c.OverlapsCircle(point, radius))
                {
                    return c;
                }
            }
            return null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var result = new List<Collider2D>();
            foreach (var c in Candidates(layerMask))
            {
                if (c.OverlapsCircle(point, radius))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            var result = new List<RaycastHit2D>();
            foreach (var c in Candidates(layerMask))
            {
                if (c.Raycast(origin, dir, distance, out RaycastHit2D hit))
                {
                    result.Add(hit);
                }
            }
            // OrderBy is stable: equal distances keep the colliders' order.
            return result.OrderBy(h => h.distance).ToArray();
        }

        // Unordered pair of colliders compared by reference.
        readonly struct Pair : System.IEquatable<Pair>
        {
            public readonly Collider2D a;
            public readonly Collider2D b;

            public Pair(Collider2D x, Collider2D y)
            {
                if (RuntimeHelpers.GetHashCode(x) <= RuntimeHelpers.GetHashCode(y))
                {
                    a = x;
                    b = y;
                }
                else
                {
                    a = y;
                    b = x;
                }
            }

            public bool Equals(Pair other)
            {
                return ((object)a == other.a && (object)b == other.b) || ((object)a == other.b && (object)b == other.a);
            }

            public override bool Equals(object obj)
            {
                return obj is Pair other && Equals(other);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) * 31 + RuntimeHelpers.GetHashCode(b);
            }
        }
    }
}
