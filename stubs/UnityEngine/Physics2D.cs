// Stand-in for the Unity engine, not the engine: 2D physics with axis-aligned boxes only. A circle
// stands as the square around it; a composite collider has no shape of its own.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Static
    }

    /// <summary>
    /// Only Impulse exists here; Unity also has Force.
    /// </summary>
    public enum ForceMode2D
    {
        Impulse
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyType2D bodyType;

        // Mass 1: an impulse adds straight to the velocity.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force;
        }
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        public bool usedByComposite;

        // Width and height of the box that stands for the shape, scale included.
        internal abstract Vector2 Size { get; }

        /// <summary>
        /// Centred on the transform's position with no offset, unlike Unity, where a collider's
        /// offset moves its bounds.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Size); }
        }

        // Strict overlap: boxes that only touch do not overlap.
        internal bool Overlaps(Vector2 at, Collider2D other)
        {
            Vector2 centre = other.transform.position;
            return Mathf.Abs(at.x - centre.x) * 2 < Size.x + other.Size.x
                && Mathf.Abs(at.y - centre.y) * 2 < Size.y + other.Size.y;
        }

        // Counts the colliders of the filter's layers that overlap this one.
        public int OverlapCollider(ContactFilter2D filter, Collider2D[] results)
        {
            int count = 0;
            foreach (Collider2D c in Physics2D.Colliders())
            {
                // The filter's layer mask always applies here, so a filter with mask 0 matches
                // nothing; in Unity a filter whose useLayerMask is off checks no layers.
                if (c.gameObject != gameObject && (filter.layerMask & (1 << c.gameObject.layer)) != 0 && Overlaps(transform.position, c))
                {
                    // The count goes on past the array's length, unlike Unity, which returns only
                    // the number of colliders it placed in the array.
                    if (count < results.Length)
                        results[count] = c;
                    count++;
                }
            }
            return count;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override Vector2 Size
        {
            get { return new Vector2(size.x * Mathf.Abs(transform.localScale.x), size.y * Mathf.Abs(transform.localScale.y)); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Size
        {
            get { return new Vector2(radius * 2 * Mathf.Abs(transform.localScale.x), radius * 2 * Mathf.Abs(transform.localScale.y)); }
        }
    }

    public class CompositeCollider2D : Collider2D
    {
        internal override Vector2 Size
        {
            get { return Vector2.zero; }
        }
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public struct ContactFilter2D
    {
        public int layerMask;
    }

    /// <summary>
    /// Carries only the collider; Unity's hit also reports point, normal, distance and fraction.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    // Layers are numbered in the order their names are first asked for; 0 is Default.
    public static class LayerMask
    {
        static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>();

        /// <summary>
        /// An unknown name gets the next free number here, from 1 upward, whereas Unity returns -1
        /// for a name that no layer has.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!s_layers.TryGetValue(layerName, out int layer))
                s_layers[layerName] = layer = s_layers.Count + 1;
            return layer;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
                mask |= 1 << NameToLayer(n);
            return mask;
        }

        internal static void Reset()
        {
            s_layers.Clear();
        }
    }

    public static class Physics2D
    {
        static readonly HashSet<(int, int)> s_ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> s_touching = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(Collider2D, Collider2D)> s_triggering = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore)
                s_ignored.Add(LayerPair(layer1, layer2));
            else
                s_ignored.Remove(LayerPair(layer1, layer2));
        }

        static (int, int) LayerPair(int a, int b)
        {
            return (Math.Min(a, b), Math.Max(a, b));
        }

        static bool Ignored(Collider2D a, Collider2D b)
        {
            return s_ignored.Contains(LayerPair(a.gameObject.layer, b.gameObject.layer));
        }

        static (Collider2D, Collider2D) Pair(Collider2D a, Collider2D b)
        {
            return a.m_id < b.m_id ? (a, b) : (b, a);
        }

        internal static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Component c in Host.s_components)
            {
                // A collider marked usedByComposite still counts here on its own, unlike Unity,
                // where its shape goes into the composite instead.
                if (c is Collider2D col && Host.Live(col) && col.Size.x > 0)
                    list.Add(col);
            }
            return list;
        }

        // Gravity, then each dynamic body moves by its velocity, x then y; then contact and
        // trigger messages go to both objects.
        internal static void Step()
        {
            float dt = Time.deltaTime;
            List<Collider2D> colliders = Colliders();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            HashSet<(Collider2D, Collider2D)> triggering = new HashSet<(Collider2D, Collider2D)>();
            List<GameObject> moving = new List<GameObject>();
            foreach (Component c in Host.s_components)
            {
                if (c is Rigidbody2D body && body.bodyType != RigidbodyType2D.Static && Host.Live(body))
                {
                    moving.Add(body.gameObject);
                    body.velocity.y += -9.81f * body.gravityScale * dt;
                    if (Move(body, new Vector2(body.velocity.x * dt, 0), colliders, touching))
                        body.velocity.x = 0;
                    if (Move(body, new Vector2(0, body.velocity.y * dt), colliders, touching))
                        body.velocity.y = 0;
                }
            }
            foreach (Collider2D a in colliders)
            {
                if (!moving.Contains(a.gameObject))
                    continue;
                foreach (Collider2D b in colliders)
                {
                    if (b.gameObject != a.gameObject && (a.isTrigger || b.isTrigger) && !Ignored(a, b) && a.Overlaps(a.transform.position, b))
                        triggering.Add(Pair(a, b));
                }
            }
            HashSet<(Collider2D, Collider2D)> touched = s_touching, triggered = s_triggering;
            s_touching = touching;
            s_triggering = triggering;
            // Only enter messages for contacts and enter or stay for triggers go out; Unity also
            // sends OnCollisionStay2D, OnCollisionExit2D and OnTriggerExit2D, which no step here
            // sends.
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                if (!touched.Contains((a, b)))
                {
                    Host.SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Host.SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
            foreach ((Collider2D a, Collider2D b) in triggering)
            {
                string message = triggered.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                Host.SendToObject(a.gameObject, message, b);
                Host.SendToObject(b.gameObject, message, a);
            }
        }

        // A move into a solid collider that the body did not overlap before stops short of it, so a
        // resting body stays in contact; true then.
        static bool Move(Rigidbody2D body, Vector2 step, List<Collider2D> colliders, HashSet<(Collider2D, Collider2D)> touching)
        {
            float length = Mathf.Abs(step.x + step.y);
            if (length == 0)
                return false;
            Transform t = body.transform;
            Vector2 from = t.position;
            Vector2 to = from + step;
            float allowed = length;
            foreach (Collider2D mine in colliders)
            {
                if (mine.gameObject != body.gameObject || mine.isTrigger)
                    continue;
                foreach (Collider2D other in colliders)
                {
                    if (other.gameObject != body.gameObject && !other.isTrigger && !Ignored(mine, other)
                        && mine.Overlaps(to, other) && !mine.Overlaps(from, other))
                    {
                        touching.Add(Pair(mine, other));
                        Vector2 apart = from - (Vector2)other.transform.position;
                        float gap = step.x != 0
                            ? Mathf.Abs(apart.x) - (mine.Size.x + other.Size.x) / 2
                            : Mathf.Abs(apart.y) - (mine.Size.y + other.Size.y) / 2;
                        allowed = Math.Min(allowed, Math.Max(0, gap - 0.001f));
                    }
                }
            }
            Vector2 end = from + step * (allowed / length);
            t.position = new Vector3(end.x, end.y, t.position.z);
            return allowed < length;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, Vector2.zero, direction, distance, layerMask);
        }

        // The box stays axis-aligned whatever the angle.
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, size, direction, distance, layerMask);
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, new Vector2(radius * 2, radius * 2), direction, distance, layerMask);
        }

        // The nearest collider of the mask that a box of the size meets moving from origin along
        // direction within distance; 0 when it starts inside; a zero direction only tests overlap.
        static RaycastHit2D Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = ((Vector3)direction).normalized;
            RaycastHit2D hit = new RaycastHit2D();
            float nearest = float.PositiveInfinity;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Vector2 half = (c.Size + size) * 0.5f;
                Vector2 offset = origin - (Vector2)c.transform.position;
                float enter = 0, exit = float.PositiveInfinity;
                if (Slab(offset.x, dir.x, half.x, ref enter, ref exit) && Slab(offset.y, dir.y, half.y, ref enter, ref exit)
                    && enter < exit && enter <= distance && enter < nearest)
                {
                    nearest = enter;
                    hit.collider = c;
                }
            }
            return hit;
        }

        // Narrows [enter, exit] to the times when the point is strictly within -half..half on one axis.
        static bool Slab(float offset, float d, float half, ref float enter, ref float exit)
        {
            if (d == 0)
                return -half < offset && offset < half;
            float t1 = (-half - offset) / d, t2 = (half - offset) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            exit = Math.Min(exit, Math.Max(t1, t2));
            return true;
        }

        internal static void Reset()
        {
            s_ignored.Clear();
            s_touching.Clear();
            s_triggering.Clear();
        }
    }
}
