// Stand-in for Unity's physics: plain world-space boxes (rotation ignored), raycasts, trigger and
// collision messages, a CharacterController with no collision response and a Rigidbody with no
// gravity. Not a physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore }
    public enum ForceMode { Impulse }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract Vector3 Center { get; }
        internal abstract Vector3 Size { get; }
        internal bool Live => enabled && !destroyed && gameObject.activeInHierarchy;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(Size, scale);
                return new Bounds(transform.position + Vector3.Scale(Center, scale), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center => center;
        internal override Vector3 Size => size;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 Center => center;
        internal override Vector3 Size => new Vector3(2f * radius, Math.Max(height, 2f * radius), 2f * radius);
    }

    public class CharacterController : CapsuleCollider
    {
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }

        /// <summary>Moves with no collision response, then looks for ground and for hit colliders.</summary>
        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            Bounds body = bounds;
            var feet = new Bounds(new Vector3(body.center.x, body.min.y - 0.05f, body.center.z), new Vector3(body.size.x, 0.1f, body.size.z));
            List<Collider> solids = Physics.Live().Where(c => c != this && !c.isTrigger && !Physics.Ignored(this, c)).ToList();
            isGrounded = solids.Any(c => c.bounds.Intersects(feet));
            foreach (Collider c in solids.Where(c => c.bounds.Intersects(body)))
                Engine.SendToObject(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = c, moveDirection = motion.normalized });
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public bool isKinematic;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode) => linearVelocity += force / mass;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection;
    }

    public static class Physics
    {
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        private static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(key);
            else ignoredLayers.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) =>
            ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));

        /// <summary>
        /// With no mask given, every layer is searched here; Unity's overload uses its default
        /// raycast layers, which leave out the Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) =>
            Cast(new Ray(origin, direction), 0f, out hitInfo, maxDistance, ~0, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Cast(new Ray(origin, direction), 0f, out _, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Cast(ray, 0f, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Cast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        internal static IEnumerable<Collider> Live() =>
            Engine.objects.SelectMany(o => o.components.OfType<Collider>()).Where(c => c.Live).ToList();

        internal static bool Ignored(Collider a, Collider b) => GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);

        /// <summary>The nearest collider on the mask; as in Unity, one the cast starts inside is not hit.</summary>
        private static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && query == QueryTriggerInteraction.Ignore)) continue;
                Bounds box = c.bounds;
                if (box.Contains(ray.origin)) continue;
                // Bounds.Expand grows the size by 2 × radius, so each face moves out by the
                // radius; the sphere is treated as that box, so near corners it reports hits a
                // real sphere would miss.
                box.Expand(2f * radius);
                if (box.IntersectRay(ray, out float d) && d <= maxDistance && d < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = d };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Moves rigidbodies, then sends trigger and collision messages for this frame's overlaps.</summary>
        internal static void Simulate()
        {
            foreach (Rigidbody body in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Rigidbody>()).ToList())
                if (!body.isKinematic) body.transform.position += body.linearVelocity * Time.deltaTime;

            List<Collider> live = Live().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject || Ignored(a, b) || !a.bounds.Intersects(b.bounds)) continue;
                    // A trigger pair is tracked even when neither side has a Rigidbody, and a
                    // collision pair even when its Rigidbody is kinematic; Unity needs a Rigidbody
                    // or CharacterController for trigger messages and a non-kinematic Rigidbody
                    // for collision messages.
                    if (a.isTrigger || b.isTrigger || a.attachedRigidbody != null || b.attachedRigidbody != null) now.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                // Only Enter and, for triggers, Stay are sent for new and ongoing pairs; Unity
                // also sends OnCollisionStay and OnCollisionExit.
                if (!contacts.Contains((a, b))) Message(a, b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger);
                else if (trigger) Message(a, b, "OnTriggerStay", true);
            }
            // A pair that ends because a collider was disabled or destroyed sends no exit, as in Unity.
            foreach ((Collider a, Collider b) in contacts.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList())
                if (a.isTrigger || b.isTrigger) Message(a, b, "OnTriggerExit", true);
            contacts = now;
        }

        private static void Message(Collider a, Collider b, string message, bool trigger)
        {
            Engine.SendToObject(a.gameObject, message, trigger ? b : (object)new Collision { gameObject = b.gameObject });
            Engine.SendToObject(b.gameObject, message, trigger ? a : (object)new Collision { gameObject = a.gameObject });
        }

        internal static void Reset()
        {
            ignoredLayers.Clear();
            contacts.Clear();
        }
    }
}
