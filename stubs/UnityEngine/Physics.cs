// Stand-in for the Unity engine: plain 2D physics of axis-aligned boxes, and the camera's 3D body.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;
        public bool isKinematic;
        [NonSerialized] internal Vector2 force;

        public void AddForce(Vector2 f)
        {
            force = new Vector2(force.x + f.x, force.y + f.y);
        }
    }

    /// <summary>The 3D body just moves by its velocity.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        public bool enabled = true;
    }

    /// <summary>Its size is the object's lossy scale, turned by its rotation into a box on the axes.</summary>
    public class BoxCollider2D : Collider2D
    {
        internal void GetBox(out float minX, out float maxX, out float minY, out float maxY)
        {
            Vector3 s = transform.lossyScale;
            Quaternion q = transform.rotation;
            Vector3 ex = q * new Vector3(Math.Abs(s.x) / 2, 0, 0), ey = q * new Vector3(0, Math.Abs(s.y) / 2, 0);
            float hx = Math.Abs(ex.x) + Math.Abs(ey.x), hy = Math.Abs(ex.y) + Math.Abs(ey.y);
            Vector3 p = transform.position;
            minX = p.x - hx; maxX = p.x + hx; minY = p.y - hy; maxY = p.y + hy;
        }
    }

    public class Collision2D
    {
        /// <summary>
        /// Carries only the other object, unlike Unity's Collision2D, which also gives colliders,
        /// contacts and relative velocity.
        /// </summary>
        public GameObject gameObject;
    }

    public static class Physics
    {
        /// <summary>
        /// Fixed and read-only, unlike Unity, where gravity can be set.
        /// </summary>
        public static Vector3 gravity { get { return new Vector3(0, -9.81f, 0); } }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Fixed and private, unlike Unity, where Physics2D.gravity is public and settable.
        /// </summary>
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        const float c_eps = 1e-3f;
        static readonly bool[,] s_ignored = new bool[32, 32];
        static HashSet<(BoxCollider2D, BoxCollider2D)> s_contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> s_triggers = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_ignored[layer1, layer2] = s_ignored[layer2, layer1] = ignore;
        }

        static bool Meets(Component a, Component b)
        {
            return !s_ignored[a.gameObject.layer, b.gameObject.layer];
        }

        static Rigidbody2D Body(Component c)
        {
            return c.gameObject.GetComponent<Rigidbody2D>();
        }

        internal static void Step(float dt)
        {
            List<GameObject> live = Engine.LiveObjects().ToList();
            foreach (GameObject go in live)
                foreach (Rigidbody rb in go.GetComponents<Rigidbody>())
                    go.transform.position += rb.velocity * dt;

            List<BoxCollider2D> colliders = live.SelectMany(g => g.GetComponents<BoxCollider2D>()).Where(c => c.enabled).ToList();
            foreach (GameObject go in live)
                foreach (Rigidbody2D body in go.GetComponents<Rigidbody2D>())
                    Move(body, colliders, dt);

            var contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            var triggers = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            // Each collider's box and whether it has a body are read once a step, not once a pair.
            bool[] hasBody = colliders.Select(c => Body(c) != null).ToArray();
            var boxes = new (float minX, float maxX, float minY, float maxY)[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
                colliders[i].GetBox(out boxes[i].minX, out boxes[i].maxX, out boxes[i].minY, out boxes[i].maxY);
            for (int i = 0; i < colliders.Count; i++)
            {
                if (!hasBody[i]) continue;
                BoxCollider2D a = colliders[i];
                for (int j = 0; j < colliders.Count; j++)
                {
                    BoxCollider2D b = colliders[j];
                    if (b.gameObject == a.gameObject || (hasBody[j] && j < i) || !Meets(a, b)) continue;
                    float ox = Math.Min(boxes[i].maxX, boxes[j].maxX) - Math.Max(boxes[i].minX, boxes[j].minX);
                    float oy = Math.Min(boxes[i].maxY, boxes[j].maxY) - Math.Max(boxes[i].minY, boxes[j].minY);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (ox > c_eps && oy > c_eps) triggers.Add((a, b));
                    }
                    else if (ox >= -c_eps && oy >= -c_eps && (ox > c_eps || oy > c_eps))
                    {
                        contacts.Add((a, b));
                    }
                }
            }

            // Only enter and exit messages are sent; Unity also sends OnCollisionStay2D and
            // OnTriggerStay2D on each step that a pair keeps touching.
            Dispatch(s_contacts, contacts, colliders, "OnCollisionExit2D", "OnCollisionEnter2D", true);
            Dispatch(s_triggers, triggers, colliders, "OnTriggerExit2D", "OnTriggerEnter2D", false);
            s_contacts = contacts;
            s_triggers = triggers;
        }

        /// <summary>A dynamic body moves by its velocity and stops against solid colliders.</summary>
        static void Move(Rigidbody2D body, List<BoxCollider2D> colliders, float dt)
        {
            // A kinematic body does not move at all here, unlike Unity, where it still moves by
            // its velocity while ignoring gravity and forces.
            if (body.isKinematic)
            {
                body.force = Vector2.zero;
                return;
            }
            Vector2 v = body.velocity;
            v.x += (gravity.x * body.gravityScale + body.force.x / body.mass) * dt;
            v.y += (gravity.y * body.gravityScale + body.force.y / body.mass) * dt;
            body.force = Vector2.zero;
            if (body.angularVelocity != 0) body.transform.Rotate(Vector3.forward, body.angularVelocity * dt);

            float dx = v.x * dt, dy = v.y * dt;
            BoxCollider2D own = body.gameObject.GetComponent<BoxCollider2D>();
            if (own != null && own.enabled && !own.isTrigger)
            {
                own.GetBox(out float minX, out float maxX, out float minY, out float maxY);
                var solids = colliders.Where(c => c.gameObject != body.gameObject && !c.isTrigger && Meets(own, c)).ToList();
                foreach (BoxCollider2D s in solids)
                {
                    s.GetBox(out float sMinX, out float sMaxX, out float sMinY, out float sMaxY);
                    if (Math.Min(maxY, sMaxY) - Math.Max(minY, sMinY) > c_eps) dx = Limit(dx, minX, maxX, sMinX, sMaxX, ref v.x);
                }
                minX += dx; maxX += dx;
                foreach (BoxCollider2D s in solids)
                {
                    s.GetBox(out float sMinX, out float sMaxX, out float sMinY, out float sMaxY);
                    if (Math.Min(maxX, sMaxX) - Math.Max(minX, sMinX) > c_eps) dy = Limit(dy, minY, maxY, sMinY, sMaxY, ref v.y);
                }
            }
            body.velocity = v;
            body.transform.position += new Vector3(dx, dy, 0);
        }

        /// <summary>How far a box from min to max may move by d on one axis before it meets a solid from sMin to sMax.</summary>
        static float Limit(float d, float min, float max, float sMin, float sMax, ref float velocity)
        {
            if (d > 0 && sMin >= max - c_eps && sMin < max + d) { velocity = 0; return Math.Max(0, sMin - max); }
            if (d < 0 && sMax <= min + c_eps && sMax > min + d) { velocity = 0; return Math.Min(0, sMax - min); }
            return d;
        }

        /// <summary>Exits, then enters, to both sides; a pair whose collider is gone is dropped silently.</summary>
        static void Dispatch(HashSet<(BoxCollider2D, BoxCollider2D)> before, HashSet<(BoxCollider2D, BoxCollider2D)> now,
                             List<BoxCollider2D> live, string exit, string enter, bool collision)
        {
            var alive = new HashSet<BoxCollider2D>(live);
            foreach (var pair in before.Where(p => !now.Contains(p)).ToList())
                if (alive.Contains(pair.Item1) && alive.Contains(pair.Item2)) Tell(pair.Item1, pair.Item2, exit, collision);
            foreach (var pair in now.Where(p => !before.Contains(p)).ToList())
                Tell(pair.Item1, pair.Item2, enter, collision);
        }

        static void Tell(BoxCollider2D a, BoxCollider2D b, string method, bool collision)
        {
            Notify(a, b, method, collision);
            Notify(b, a, method, collision);
        }

        static void Notify(BoxCollider2D self, BoxCollider2D other, string method, bool collision)
        {
            object arg = collision ? new Collision2D { gameObject = other.gameObject } : (object)other;
            // Disabled scripts are skipped, unlike Unity, which sends collision and trigger
            // messages to disabled MonoBehaviours too.
            foreach (MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!self.gameObject.destroyed && self.gameObject.activeInHierarchy && mb.enabled)
                    Engine.Send(mb, method, arg);
        }
    }
}
