// Unity engine stand-in: box-collider physics. Colliders are world-aligned bounds taken through the
// object's rotation; raycasts, overlap spheres, the character controller's blocked moves and grounding,
// and trigger enter/exit for character controllers.
using System;
using System.Collections.Generic;
using System.Linq;
using EngineStandIn;

namespace UnityEngine
{
    internal struct Box
    {
        public Vector3 min, max;
        public bool Overlaps(Box o, float eps = 1e-4f) =>
            min.x < o.max.x - eps && max.x > o.min.x + eps && min.y < o.max.y - eps && max.y > o.min.y + eps &&
            min.z < o.max.z - eps && max.z > o.min.z + eps;
        public bool Contains(Vector3 p) =>
            p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
        public Box Shift(Vector3 d) => new Box { min = min + d, max = max + d };

        public static Box Around(Transform t, Vector3 center, Vector3 half)
        {
            var b = new Box { min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue, float.MinValue) };
            Quaternion rot = t.rotation;
            Vector3 pos = t.position;
            for (int i = 0; i < 8; i++)
            {
                var corner = center + new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                var w = pos + rot * corner;
                for (int a = 0; a < 3; a++) { b.min[a] = Math.Min(b.min[a], w[a]); b.max[a] = Math.Max(b.max[a], w[a]); }
            }
            return b;
        }
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool _enabled = true;
        public bool isTrigger;
        public bool enabled { get => _enabled; set => _enabled = value; }
        internal abstract Box Bounds { get; }
        internal bool Live => !_destroyed && _enabled && gameObject.activeInHierarchy && !gameObject._isAsset;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Box Bounds => Box.Around(transform, center, size * 0.5f);
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public Vector3 center;
        public bool isGrounded { get; private set; }
        internal readonly HashSet<Collider> _touching = new HashSet<Collider>();

        /// <summary>
        /// A box of the controller's radius and height that does not turn with the object; Unity's
        /// controller is an upright capsule, so this shape reaches farther at its corners.
        /// </summary>
        internal override Box Bounds
        {
            get
            {
                var c = transform.position + center;
                var h = new Vector3(radius, height / 2, radius);
                return new Box { min = c - h, max = c + h };
            }
        }

        /// <summary>Moves axis by axis; solid colliders stop the move at their face.</summary>
        public void Move(Vector3 motion)
        {
            // Unity's Move returns CollisionFlags and can climb steps and slopes; this Move
            // returns nothing and only stops at faces, with no step offset or slope limit.
            var solids = Physics.Solids().Where(c => c != this).ToList();
            foreach (int axis in new[] { 0, 2, 1 })
            {
                float d = motion[axis];
                if (d == 0) continue;
                var start = Bounds;
                var step = new Vector3(); step[axis] = d;
                var moved = start.Shift(step);
                foreach (var s in solids)
                {
                    var sb = s.Bounds;
                    if (start.Overlaps(sb) || !moved.Overlaps(sb)) continue;
                    d = d > 0 ? Math.Max(0, Math.Min(d, sb.min[axis] - start.max[axis] - 1e-3f))
                              : Math.Min(0, Math.Max(d, sb.max[axis] - start.min[axis] + 1e-3f));
                    step[axis] = d;
                    moved = start.Shift(step);
                }
                transform.position += step;
            }
            var below = Bounds.Shift(new Vector3(0, -0.05f, 0));
            isGrounded = solids.Any(s => below.Overlaps(s.Bounds) && !Bounds.Overlaps(s.Bounds));
        }
    }

    public static class Physics
    {
        internal static IEnumerable<Collider> All() => Engine.Live<Collider>().Where(c => c.Live);
        internal static IEnumerable<Collider> Solids() => All().Where(c => !c.isTrigger);

        /// <summary>Nearest solid collider hit, skipping any that the ray starts inside.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = maxDistance;
            // Solids() leaves trigger colliders out of this query and of OverlapSphere, whereas
            // Unity's queries report triggers too by default.
            foreach (var c in Solids())
            {
                var b = c.Bounds;
                if (b.Contains(ray.origin)) continue;
                float tmin = 0, tmax = float.MaxValue;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float o = ray.origin[a], dir = ray.direction[a];
                    if (Math.Abs(dir) < 1e-8f) { miss = o < b.min[a] || o > b.max[a]; continue; }
                    float t1 = (b.min[a] - o) / dir, t2 = (b.max[a] - o) / dir;
                    tmin = Math.Max(tmin, Math.Min(t1, t2));
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                    miss = tmin > tmax;
                }
                if (miss || tmin > best) continue;
                best = tmin;
                hitInfo = new RaycastHit { collider = c, distance = tmin, point = ray.origin + ray.direction * tmin };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Solid colliders touching the sphere whose layer is in the mask.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Solids().Where(c => ((1 << c.gameObject.layer) & layerMask) != 0).Where(c =>
            {
                var b = c.Bounds;
                float d2 = 0;
                for (int a = 0; a < 3; a++)
                {
                    float v = Math.Max(b.min[a], Math.Min(position[a], b.max[a])) - position[a];
                    d2 += v * v;
                }
                return d2 <= radius * radius;
            }).ToArray();

        /// <summary>OnTriggerEnter/Exit, to the scripts on both objects, as controllers start or stop overlapping triggers.</summary>
        internal static void TriggerPhase()
        {
            var triggers = All().Where(c => c.isTrigger).ToList();
            foreach (var cc in All().OfType<CharacterController>().ToList())
            {
                var now = triggers.Where(t => t.gameObject != cc.gameObject && cc.Bounds.Overlaps(t.Bounds, 0)).ToHashSet();
                foreach (var t in now.Where(t => !cc._touching.Contains(t)).ToList())
                {
                    Engine.Send(t.gameObject, "OnTriggerEnter", cc);
                    Engine.Send(cc.gameObject, "OnTriggerEnter", t);
                }
                foreach (var t in cc._touching.Where(t => !now.Contains(t) && t.Live).ToList())
                {
                    Engine.Send(t.gameObject, "OnTriggerExit", cc);
                    Engine.Send(cc.gameObject, "OnTriggerExit", t);
                }
                cc._touching.Clear();
                cc._touching.UnionWith(now);
            }
        }
    }
}
