// Stand-in for the Unity engine (UnityEngine): plain sphere physics, triggers, the character
// controller on the ground plane y = 0, rays and the camera's projection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Treats every collider as a sphere at its transform, scaled by the largest axis scale; Step
    /// drops rigidbodies under gravity to y = 0 and sends trigger enter and exit by comparing
    /// overlapping pairs with the last step's.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public float radius = 0.5f;

        internal Vector3 center { get { return transform.position; } }

        internal float worldRadius
        {
            get
            {
                var s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal bool live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

    public class ControllerColliderHit
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class CharacterController : Collider
    {
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled)
                return CollisionFlags.None;
            var flags = CollisionFlags.None;
            var p = transform.position + motion;
            if (p.y <= 0)
            {
                p.y = 0;
                flags = CollisionFlags.CollidedBelow;
            }
            transform.position = p;
            // Other colliders never block the motion here, unlike Unity's CharacterController,
            // which stops and slides against them; overlapping solids only get
            // OnControllerColliderHit.
            foreach (var c in Physics.Touching(this).Where(c => !c.isTrigger && !c.transform.IsChildOf(transform)).ToList())
                Engine.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = c }, true, false);
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;

        public void AddForce(Vector3 force) { velocity += force / mass * 0.02f; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b)
        {
            ignored.Add((a, b));
            ignored.Add((b, a));
        }

        /// Layers are not kept apart by these plain spheres, so there is nothing to switch.
        public static void IgnoreLayerCollision(int a, int b, bool ignore) { }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders().Any(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Vector3.Distance(c.center, position) < c.worldRadius + radius);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
        {
            hit = default;
            var best = distance;
            foreach (var c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                var oc = c.center - ray.origin;
                var along = Vector3.Dot(oc, ray.direction);
                var d2 = oc.sqrMagnitude - along * along;
                var r2 = c.worldRadius * c.worldRadius;
                if (d2 > r2)
                    continue;
                var half = Mathf.Sqrt(r2 - d2);
                var t = along - half >= 0 ? along - half : along + half;
                if (t < 0 || t > best)
                    continue;
                best = t;
                hit = new RaycastHit { collider = c, point = ray.origin + ray.direction * t, distance = t };
            }
            return hit.collider is not null;
        }

        internal static IEnumerable<Collider> Colliders()
        {
            return Engine.objects.ToList().SelectMany(o => o.components.OfType<Collider>()).Where(c => c.live).ToList();
        }

        internal static IEnumerable<Collider> Touching(Collider self)
        {
            return Colliders().Where(c => Overlap(self, c));
        }

        static bool Overlap(Collider a, Collider b)
        {
            return a.gameObject != b.gameObject && !ignored.Contains((a, b)) && Vector3.Distance(a.center, b.center) < a.worldRadius + b.worldRadius;
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        /// Moves rigidbodies under gravity onto the ground plane, then sends trigger enter and exit.
        internal static void Step()
        {
            // Bodies meet only the ground plane and pass through every collider, unlike Unity's
            // rigidbodies.
            foreach (var body in Engine.objects.ToList().Where(o => o.activeInHierarchy).Select(o => o.rigidbody).Where(b => b))
            {
                body.velocity += Vector3.down * 9.81f * Time.deltaTime;
                var p = body.transform.position + body.velocity * Time.deltaTime;
                if (p.y <= 0)
                {
                    p.y = 0;
                    body.velocity = Vector3.zero;
                }
                body.transform.position = p;
            }
            var all = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            // Any pair with a trigger counts here, whereas Unity sends trigger messages only when
            // one of the pair has a Rigidbody or CharacterController.
            for (var i = 0; i < all.Count; i++)
                for (var j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && Overlap(all[i], all[j]))
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                Engine.Send(a.gameObject, "OnTriggerEnter", b, true, false);
                Engine.Send(b.gameObject, "OnTriggerEnter", a, true, false);
            }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1.live && p.Item2.live).ToList())
            {
                Engine.Send(a.gameObject, "OnTriggerExit", b, true, false);
                Engine.Send(b.gameObject, "OnTriggerExit", a, true, false);
            }
            touching = now;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                var go = Engine.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy && o.GetComponent<Camera>());
                return go?.GetComponent<Camera>();
            }
        }

        float tanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 p)
        {
            var x = (p.x / Screen.width * 2 - 1) * tanHalf * aspect;
            var y = (p.y / Screen.height * 2 - 1) * tanHalf;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            var l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3((l.x / (l.z * tanHalf * aspect) + 1) / 2 * Screen.width, (l.y / (l.z * tanHalf) + 1) / 2 * Screen.height, l.z);
        }
    }
}
