// Stand-in for the Unity engine: plain 2D physics. Bodies move under gravity; overlapping colliders
// get their enter and exit messages. No collision response and no joints.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        /// <summary>A kinematic body moves by its velocity but not under gravity.</summary>
        public bool isKinematic;
        public Vector2 position => transform.position;

        /// <summary>A force of one fixed step (0.02 s) on a body of mass 1: only the velocity changes.</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position) => velocity += force * 0.02f;
    }

    /// <summary>A 3D body: only added, nothing in 2D physics reads it.</summary>
    public class Rigidbody : Component { }

    public static class Physics
    {
        /// <summary>Kept only: the 2D bodies use Physics2D's gravity.</summary>
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 extent => Vector2.zero;
    }

    /// <summary>An axis-aligned box of size around its object's position.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 extent => size;
    }

    /// <summary>Taken as a point at its object's position.</summary>
    public class EdgeCollider2D : Collider2D { }

    /// <summary>Only switched on and off: no joint is simulated.</summary>
    public class HingeJoint2D : Behaviour { }

    public class Collision2D
    {
        public Collider2D collider { get; }
        internal Collision2D(Collider2D other) { collider = other; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float dt)
        {
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (!body.isKinematic) body.velocity += gravity * (body.gravityScale * dt);
                if (body.velocity != Vector2.zero) body.transform.position += (Vector3)(body.velocity * dt);
            }
            Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if (Overlap(colliders[i], colliders[j])) now.Add((colliders[i], colliders[j]));
            // Colliders keep their order from step to step, so a pair is always (earlier, later).
            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !now.Contains(p)).ToList())
                if (a.isTrigger || b.isTrigger)
                {
                    if (a.gameObject) Engine.SendAll(a.gameObject, "OnTriggerExit2D", b);
                    if (b.gameObject) Engine.SendAll(b.gameObject, "OnTriggerExit2D", a);
                }
            foreach ((Collider2D a, Collider2D b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                // A message sent earlier in this step may have switched one of the two off.
                if (!a || !b || !a.enabled || !b.enabled) { now.Remove((a, b)); continue; }
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D(b));
                    Engine.SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D(a));
                }
            }
            contacts = now;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            Vector2 e = (a.extent + b.extent) * 0.5f;
            return System.Math.Abs(d.x) <= e.x && System.Math.Abs(d.y) <= e.y && (a.extent != Vector2.zero || b.extent != Vector2.zero);
        }
    }
}
