// Stand-in for the Unity engine (not Unity's code): 2D bodies, colliders, their messages and overlap queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;

        public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center { get { return (Vector2)transform.position + offset; } }
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }

        public Bounds bounds { get { return new Bounds(Center, HalfSize * 2); } }

        /// <summary>The point of this collider nearest to p.</summary>
        internal virtual Vector2 Closest(Vector2 p)
        {
            Vector2 c = Center, h = HalfSize;
            return new Vector2(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y));
        }

        internal virtual bool Overlaps(Collider2D other)
        {
            Vector2 c = Center, h = HalfSize, oc = other.Center, oh = other.HalfSize;
            if (other is CircleCollider2D)
                return other.Overlaps(this);
            return Math.Abs(c.x - oc.x) < h.x + oh.x && Math.Abs(c.y - oc.y) < h.y + oh.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Half of size, with the transform's scale and rotation ignored, unlike Unity, which
        /// scales and turns the box with its transform.
        /// </summary>
        internal override Vector2 HalfSize { get { return size / 2; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 HalfSize { get { return new Vector2(radius, radius); } }

        internal override Vector2 Closest(Vector2 p)
        {
            Vector2 d = p - Center;
            return d.magnitude <= radius ? p : Center + d.normalized * radius;
        }

        internal override bool Overlaps(Collider2D other)
        {
            return Vector2.Distance(other.Closest(Center), Center) < radius;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Engine.SceneObjects(true))
            {
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                {
                    if (c.enabled)
                        list.Add(c);
                }
            }
            return list;
        }

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = Colliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (GameObject go in Engine.SceneObjects(true))
            {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body == null)
                    continue;
                body.velocity += new Vector2(0, -9.81f * body.gravityScale * dt);
                // Moves the body by its velocity without resolving contacts, so non-trigger
                // colliders sink into each other in this stub, unlike Unity, whose solver pushes
                // them apart and changes their velocity.
                body.transform.position += (Vector3)(body.velocity * dt);
                foreach (Collider2D a in go.GetComponents<Collider2D>())
                {
                    foreach (Collider2D b in colliders)
                    {
                        if (a.enabled && b.gameObject != go && !now.Contains((b, a)) && a.Overlaps(b))
                            now.Add((a, b));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (!touching.Contains((a, b)) && !touching.Contains((b, a)))
                    Send(a, b, "Enter");
            }
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                if (!now.Contains((a, b)) && !now.Contains((b, a)) && a && b)
                    Send(a, b, "Exit");
            }
            touching = now;
        }

        /// <summary>
        /// Sends only the Enter and Exit phases, unlike Unity, which also sends OnTriggerStay2D and
        /// OnCollisionStay2D on every step while two colliders keep touching.
        /// </summary>
        static void Send(Collider2D a, Collider2D b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Engine.SendTo(a.gameObject, "OnTrigger" + phase + "2D", b);
                Engine.SendTo(b.gameObject, "OnTrigger" + phase + "2D", a);
                return;
            }
            ContactPoint2D[] contacts = { new ContactPoint2D { point = b.Closest(a.Center) } };
            Engine.SendTo(a.gameObject, "OnCollision" + phase + "2D", new Collision2D { gameObject = b.gameObject, contacts = contacts });
            Engine.SendTo(b.gameObject, "OnCollision" + phase + "2D", new Collision2D { gameObject = a.gameObject, contacts = contacts });
        }

        static bool Touches(Collider2D c, Vector2 point, float radius)
        {
            return Vector2.Distance(c.Closest(point), point) < radius;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Touches(c, point, radius))
                    return c;
            }
            return null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Colliders().FindAll(c => Touches(c, point, radius)).ToArray();
        }

        internal static void Clear() { touching.Clear(); }
    }
}
