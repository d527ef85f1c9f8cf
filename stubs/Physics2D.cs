// Stand-in for the Unity engine's 2D physics (Rigidbody2D, DistanceJoint2D, BoxCollider2D,
// Physics2D.Raycast): plain gravity, a rigid rope and axis-aligned boxes, nothing more.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePosition = 3,
    }

    /// <summary>
    /// A box the size of its object's scale, centred on its object.
    /// </summary>
    public class BoxCollider2D : Behaviour
    {
    }

    /// <summary>
    /// While enabled, keeps its body distance away from connectedAnchor.
    /// </summary>
    public class DistanceJoint2D : Behaviour
    {
        public Vector2 connectedAnchor;
        public float distance;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    /// <summary>
    /// A body that falls at 9.81 while not frozen, hangs from its enabled joints and is pushed out of
    /// the boxes it meets.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;
        private List<BoxCollider2D> contacts = new List<BoxCollider2D>();

        public void Sleep()
        {
            velocity = Vector2.zero;
        }

        internal void Step(float dt, List<BoxCollider2D> boxes)
        {
            // A frozen body stays put but still keeps track of what it touches.
            bool frozen = constraints == RigidbodyConstraints2D.FreezePosition;
            Vector2 pos = transform.position;
            if (frozen)
            {
                velocity = Vector2.zero;
            }
            else
            {
                velocity.y -= 9.81f * dt;
                pos += velocity * dt;
                foreach (var joint in gameObject.components.OfType<DistanceJoint2D>().Where(j => j.enabled))
                {
                    Vector2 n = (pos - joint.connectedAnchor).normalized;
                    pos = joint.connectedAnchor + n * joint.distance;
                    velocity -= n * Vector2.Dot(velocity, n);
                }
            }

            var touching = new List<BoxCollider2D>();
            if (GetComponent<BoxCollider2D>() != null)
            {
                foreach (var box in boxes.Where(b => b.gameObject != gameObject))
                {
                    Vector2 d = pos - (Vector2)box.transform.position;
                    Vector2 reach = ((Vector2)transform.localScale + (Vector2)box.transform.localScale) / 2;
                    float overlapX = reach.x - Math.Abs(d.x), overlapY = reach.y - Math.Abs(d.y);
                    if (overlapX < -1e-3f || overlapY < -1e-3f)
                    {
                        continue;
                    }
                    touching.Add(box);
                    if (frozen || overlapX <= 0 || overlapY <= 0)
                    {
                        continue;
                    }
                    // Out along the shallower axis, losing the speed that points into the box.
                    if (overlapX < overlapY)
                    {
                        pos.x += d.x < 0 ? -overlapX : overlapX;
                        velocity.x = velocity.x * d.x < 0 ? 0 : velocity.x;
                    }
                    else
                    {
                        pos.y += d.y < 0 ? -overlapY : overlapY;
                        velocity.y = velocity.y * d.y < 0 ? 0 : velocity.y;
                    }
                }
            }
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);

            List<BoxCollider2D> before = contacts;
            contacts = touching;
            foreach (var box in touching)
            {
                Tell(before.Contains(box) ? "OnCollisionStay2D" : "OnCollisionEnter2D", box);
            }
            foreach (var box in before.Where(b => !touching.Contains(b)))
            {
                Tell("OnCollisionExit2D", box);
            }
        }

        private void Tell(string method, BoxCollider2D other)
        {
            foreach (var b in gameObject.components.OfType<MonoBehaviour>().Where(b => b.started).ToList())
            {
                Engine.Send(b, method, new Collision2D { gameObject = other.gameObject });
            }
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Transform transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The nearest box on the mask's layers that the ray meets within distance; with no mask,
        /// every layer but Ignore Raycast.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~4)
        {
            Vector2 d = direction.normalized;
            var best = new RaycastHit2D();
            float nearest = distance;
            foreach (var box in Engine.scene.OfType<BoxCollider2D>())
            {
                if (!box.gameObject.activeInHierarchy || (layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector2 c = box.transform.position, half = (Vector2)box.transform.localScale / 2;
                float enter = 0, leave = nearest;
                if (Slab(origin.x, d.x, c.x - half.x, c.x + half.x, ref enter, ref leave)
                    && Slab(origin.y, d.y, c.y - half.y, c.y + half.y, ref enter, ref leave))
                {
                    nearest = enter;
                    best = new RaycastHit2D { point = origin + d * enter, transform = box.transform };
                }
            }
            return best;
        }

        /// <summary>
        /// Narrows the part of the ray that lies between lo and hi on one axis; false once empty.
        /// </summary>
        private static bool Slab(float o, float d, float lo, float hi, ref float enter, ref float leave)
        {
            if (d == 0)
            {
                return o >= lo && o <= hi;
            }
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            enter = Math.Max(enter, Math.Min(t1, t2));
            leave = Math.Min(leave, Math.Max(t1, t2));
            return enter <= leave;
        }
    }
}
