// Stand-in for the Unity engine (not the engine itself): plain 2D physics. Bodies move by their
// velocity each fixed step, with gravity, drag, forces and constraints; colliders without a body
// stop bodies (or bounce them), bodies are not pushed off one another. The Air and DroppingObject
// layers touch only each other. Touching colliders get the trigger or collision messages; area
// and line queries use boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        internal float angularVelocity;
        public float gravityScale = 1f;
        public float drag;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        [NonSerialized] Vector2 force;

        public bool freezeRotation
        {
            get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; }
            set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        }

        /// <summary>
        /// Both modes treat the body as having a mass of one in this stub. An impulse adds straight
        /// to the velocity, and a force is kept as an acceleration for the next Step. Unity instead
        /// divides both by the body's mass.
        /// </summary>
        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f;
            else force += f;
        }

        /// <summary>
        /// Torque adds straight to the angular velocity in this stub, unlike Unity, which applies
        /// it through the body's rotational inertia over the next physics step.
        /// </summary>
        public void AddTorque(float torque) => angularVelocity += torque;

        /// <summary>The vector without its parts along the axes that the constraints freeze.</summary>
        internal Vector2 AlongFreeAxes(Vector2 v)
        {
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) v.y = 0;
            return v;
        }

        internal void Step(float dt)
        {
            if (!isKinematic) velocity += (new Vector2(0, -9.81f) * gravityScale + force) * dt;
            force = Vector2.zero;
            velocity *= 1f / (1f + drag * dt);
            velocity = AlongFreeAxes(velocity);
            transform.position += (Vector3)(velocity * dt);
            if (!freezeRotation) transform.rotation = transform.rotation * Quaternion.Euler(0, 0, angularVelocity * dt);
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        /// <summary>How near two colliders count as touching, so that a body resting against a wall touches it.</summary>
        internal const float ContactOffset = 0.01f;

        internal Vector2 Center => transform.position;

        internal virtual Vector2 Extents => Vector2.zero;

        public Bounds bounds => new Bounds(Center, (Vector3)(Extents * 2));

        internal Rigidbody2D Body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
                return null;
            }
        }

        internal bool Live => enabled && !destroyed && !marked && !gameObject.Dying && gameObject.activeInHierarchy;

        internal bool MeetsBox(Vector2 min, Vector2 max)
        {
            Vector2 c = Center, e = Extents;
            return c.x + e.x >= min.x && c.x - e.x <= max.x && c.y + e.y >= min.y && c.y - e.y <= max.y;
        }

        internal virtual bool Overlaps(Collider2D other)
        {
            var offset = new Vector2(ContactOffset, ContactOffset);
            return other.MeetsBox(Center - Extents - offset, Center + Extents + offset);
        }

        /// <summary>The shortest move that takes this collider out of the wall; zero when they don't overlap.</summary>
        internal virtual Vector2 PushOutOf(Collider2D wall)
        {
            Vector2 d = Center - wall.Center, e = Extents + wall.Extents;
            float x = e.x - Math.Abs(d.x), y = e.y - Math.Abs(d.y);
            if (x <= 0 || y <= 0) return Vector2.zero;
            return x < y ? new Vector2(d.x < 0 ? -x : x, 0) : new Vector2(0, d.y < 0 ? -y : y);
        }

        // The segment from a to b crosses the collider's box (slab test).
        internal bool Crosses(Vector2 a, Vector2 b)
        {
            Vector2 min = Center - Extents, max = Center + Extents, d = b - a;
            float t0 = 0f, t1 = 1f;
            float[] start = { a.x, a.y }, delta = { d.x, d.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
            for (int i = 0; i < 2; i++)
            {
                if (Math.Abs(delta[i]) < 1e-7f)
                {
                    if (start[i] < lo[i] || start[i] > hi[i]) return false;
                    continue;
                }
                float u = (lo[i] - start[i]) / delta[i], v = (hi[i] - start[i]) / delta[i];
                t0 = Math.Max(t0, Math.Min(u, v));
                t1 = Math.Min(t1, Math.Max(u, v));
                if (t0 > t1) return false;
            }
            return true;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// The box ignores the transform's rotation in this stub, unlike Unity, which turns the box
        /// with its transform.
        /// </summary>
        internal override Vector2 Extents =>
            new Vector2(size.x * Math.Abs(transform.localScale.x), size.y * Math.Abs(transform.localScale.y)) * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius => radius * Math.Max(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y));

        internal override Vector2 Extents => new Vector2(WorldRadius, WorldRadius);

        internal override bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D circle)
                return (Center - circle.Center).magnitude <= WorldRadius + circle.WorldRadius + ContactOffset;
            return (Center - NearestOn(other)).magnitude <= WorldRadius + ContactOffset;
        }

        /// <summary>The point of the other collider's box nearest to this circle's center.</summary>
        Vector2 NearestOn(Collider2D box)
        {
            Vector2 min = box.Center - box.Extents, max = box.Center + box.Extents;
            return new Vector2(Mathf.Clamp(Center.x, min.x, max.x), Mathf.Clamp(Center.y, min.y, max.y));
        }

        internal override Vector2 PushOutOf(Collider2D wall)
        {
            Vector2 d = Center - wall.Center;
            if (wall is CircleCollider2D circle)
            {
                float depth = WorldRadius + circle.WorldRadius - d.magnitude;
                return depth <= 0 ? Vector2.zero : (d.magnitude > 0 ? d.normalized : Vector2.up) * depth;
            }
            var outside = Center - NearestOn(wall);
            if (outside.magnitude > 0)
                return outside.magnitude >= WorldRadius ? Vector2.zero : outside.normalized * (WorldRadius - outside.magnitude);
            return base.PushOutOf(wall);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Enemy", "Air", "DroppingObject" };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => touching.Clear();

        static bool Flying(GameObject o) => o.layer == LayerMask.NameToLayer("Air") || o.layer == LayerMask.NameToLayer("DroppingObject");

        /// <summary>The project's layer settings: Air and DroppingObject touch only each other.</summary>
        static bool LayersTouch(Collider2D a, Collider2D b) => Flying(a.gameObject) == Flying(b.gameObject);

        static List<Collider2D> Colliders() =>
            Engine.ActiveObjects().SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.Live).ToList();

        /// <summary>
        /// Circles are tested by their bounding boxes in this stub, unlike Unity, which tests a
        /// circle's true shape. LinecastAll below does the same.
        /// </summary>
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            var min = new Vector2(Math.Min(pointA.x, pointB.x), Math.Min(pointA.y, pointB.y));
            var max = new Vector2(Math.Max(pointA.x, pointB.x), Math.Max(pointA.y, pointB.y));
            return Colliders().Where(c => c.MeetsBox(min, max)).ToArray();
        }

        public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) =>
            Colliders().Where(c => c.Crosses(start, end)).Select(c => new RaycastHit2D { collider = c }).ToArray();

        internal static void Simulate(float dt)
        {
            foreach (var body in Engine.ActiveObjects().Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null && !b.gameObject.Dying).ToList())
                body.Step(dt);

            var colliders = Colliders();
            var walls = colliders.Where(c => !c.isTrigger && c.Body == null).ToList();
            // Only bodies against colliders without a body are separated. Two bodies that overlap
            // pass through each other in this stub, unlike Unity, which pushes colliding bodies
            // apart.
            foreach (var col in colliders.Where(c => !c.isTrigger))
            {
                var body = col.Body;
                if (body == null || body.isKinematic) continue;
                foreach (var wall in walls.Where(w => LayersTouch(col, w)))
                    Stop(body, col.PushOutOf(wall), col.sharedMaterial == null ? 0 : col.sharedMaterial.bounciness);
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || (a.Body == null && b.Body == null) || !LayersTouch(a, b) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    Contact(a, b, touching.Contains((a, b)) ? "Stay" : "Enter");
                }
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live) Contact(pair.Item1, pair.Item2, "Exit");
            touching = now;
        }

        /// <summary>Moves the body out of a wall along its free axes; the velocity into it is lost, or reflected times the bounciness.</summary>
        static void Stop(Rigidbody2D body, Vector2 push, float bounciness)
        {
            push = body.AlongFreeAxes(push);
            if (push == Vector2.zero) return;
            body.transform.position += (Vector3)push;
            Vector2 normal = push.normalized;
            float into = body.velocity.x * normal.x + body.velocity.y * normal.y;
            if (into < 0) body.velocity -= normal * into * (1 + bounciness);
        }

        static void Contact(Collider2D a, Collider2D b, string phase)
        {
            if (!a.Live || !b.Live) return;
            if (a.isTrigger || b.isTrigger)
            {
                Engine.Broadcast(a.gameObject, "OnTrigger" + phase + "2D", b);
                Engine.Broadcast(b.gameObject, "OnTrigger" + phase + "2D", a);
            }
            else
            {
                Engine.Broadcast(a.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = b });
                Engine.Broadcast(b.gameObject, "OnCollision" + phase + "2D", new Collision2D { collider = a });
            }
        }
    }
}
