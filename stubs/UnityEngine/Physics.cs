// A stand-in for Unity: colliders, rigidbodies, box physics with gravity and push-out, contact messages and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 min => center - size / 2;
        public Vector3 max => center + size / 2;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The world-axis box round the collider's eight corners.
        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = -min;
                for (int corner = 0; corner < 8; corner++)
                {
                    Vector3 local = center + Vector3.Scale(size / 2,
                        new Vector3((corner & 1) == 0 ? -1 : 1, (corner & 2) == 0 ? -1 : 1, (corner & 4) == 0 ? -1 : 1));
                    Vector3 world = transform.TransformPoint(local);
                    for (int axis = 0; axis < 3; axis++)
                    {
                        min[axis] = Math.Min(min[axis], world[axis]);
                        max[axis] = Math.Max(max[axis], world[axis]);
                    }
                }
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
    }

    public enum QueryTriggerInteraction
    {
        Ignore
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static Dictionary<(GameObject body, GameObject other, bool trigger), (Collider mine, Collider theirs)> contacts =
            new Dictionary<(GameObject, GameObject, bool), (Collider, Collider)>();

        static Collider[] Colliders() => GameObject.all.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.GetComponents<Collider>()).Where(c => c.enabled).ToArray();

        // Moves every body, finds what it overlaps, pushes it out of the solid ones and sends the contacts' messages.
        internal static void Step()
        {
            var now = new Dictionary<(GameObject, GameObject, bool), (Collider, Collider)>();
            foreach (GameObject body in GameObject.all.Where(o => o.activeInHierarchy && o.GetComponent<Rigidbody>()).ToArray())
            {
                Rigidbody rigidbody = body.GetComponent<Rigidbody>();
                // Every active object with a Rigidbody falls under gravity. This Rigidbody has
                // none of the mass, drag, useGravity or isKinematic settings of Unity's.
                rigidbody.velocity += gravity * Time.deltaTime;
                body.transform.position += rigidbody.velocity * Time.deltaTime;
                foreach (Collider mine in body.GetComponents<Collider>().Where(c => c.enabled))
                {
                    foreach (Collider theirs in Colliders().Where(c => c.gameObject != body && Overlaps(mine, c)).ToArray())
                    {
                        bool trigger = mine.isTrigger || theirs.isTrigger;
                        now[(body, theirs.gameObject, trigger)] = (mine, theirs);
                        Bounds a = mine.bounds, b = theirs.bounds;
                        Vector3 overlap = Overlap(a, b);
                        if (trigger || !Positive(overlap))
                        {
                            continue;
                        }
                        // The body is pushed out along the axis of least overlap and its velocity
                        // on that axis is set to zero, with none of the friction Unity's solver
                        // applies.
                        int least = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
                        Vector3 push = new Vector3();
                        push[least] = a.center[least] < b.center[least] ? -overlap[least] : overlap[least];
                        body.transform.position += push;
                        Vector3 velocity = rigidbody.velocity;
                        velocity[least] = 0;
                        rigidbody.velocity = velocity;
                    }
                }
            }

            foreach (var contact in now)
            {
                Send(contact.Key, contact.Value, contacts.ContainsKey(contact.Key) ? "Stay" : "Enter");
            }
            foreach (var contact in contacts.Where(c => !now.ContainsKey(c.Key)).ToArray())
            {
                Send(contact.Key, contact.Value, "Exit");
            }
            contacts = now;
        }

        static Vector3 Overlap(Bounds a, Bounds b)
        {
            Vector3 overlap = new Vector3();
            for (int axis = 0; axis < 3; axis++)
            {
                overlap[axis] = Math.Min(a.max[axis], b.max[axis]) - Math.Max(a.min[axis], b.min[axis]);
            }
            return overlap;
        }

        static bool Positive(Vector3 overlap) => overlap.x > 0 && overlap.y > 0 && overlap.z > 0;
        /// <summary>
        /// Overlap tests and Raycast both use world-axis bounds, so a rotated box acts as the
        /// larger box around it, whereas Unity tests the rotated box itself.
        /// </summary>
        static bool Overlaps(Collider a, Collider b) => Positive(Overlap(a.bounds, b.bounds));

        static void Send((GameObject body, GameObject other, bool trigger) pair, (Collider mine, Collider theirs) colliders, string phase)
        {
            Tell(pair.body, pair.other, colliders.theirs, pair.trigger, phase);
            Tell(pair.other, pair.body, colliders.mine, pair.trigger, phase);
        }

        // The behaviours of one object of the pair get the other's Collider, or a Collision naming the other.
        static void Tell(GameObject to, GameObject other, Collider othersCollider, bool trigger, string phase)
        {
            foreach (MonoBehaviour behaviour in to.GetComponents<MonoBehaviour>())
            {
                Engine.Send(behaviour, (trigger ? "OnTrigger" : "OnCollision") + phase,
                    trigger ? othersCollider : new Collision { gameObject = other, collider = othersCollider });
            }
        }

        // The nearest collider in the mask along the ray, leaving out one that holds the ray's start.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = new RaycastHit();
            direction = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider collider in Colliders())
            {
                // Triggers are skipped whatever queryTriggerInteraction says; this stub's enum has
                // only Ignore.
                if ((layerMask & (1 << collider.gameObject.layer)) == 0 || collider.isTrigger)
                {
                    continue;
                }
                Bounds box = collider.bounds;
                float enter = 0, exit = float.PositiveInfinity;
                bool inside = true;
                for (int axis = 0; axis < 3; axis++)
                {
                    inside &= origin[axis] > box.min[axis] && origin[axis] < box.max[axis];
                    if (Math.Abs(direction[axis]) < 1e-6f)
                    {
                        if (origin[axis] < box.min[axis] || origin[axis] > box.max[axis])
                        {
                            exit = -1;
                        }
                        continue;
                    }
                    float t1 = (box.min[axis] - origin[axis]) / direction[axis];
                    float t2 = (box.max[axis] - origin[axis]) / direction[axis];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (!inside && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
