// Stands in for Unity's physics, plain: every Collider an axis-aligned box; Rigidbody velocity; trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>The nearest non-trigger box the ray enters; a miss leaves hitInfo empty.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Collider c in Live())
            {
                if (!c.isTrigger && Enter(ray, c.Box(), out float t) && t < best)
                {
                    best = t;
                    hitInfo.point = ray.origin + ray.direction * t;
                    hitInfo.collider = c;
                }
            }
            return best < float.MaxValue;
        }

        /// <summary>Colliders on the mask's layers whose box the sphere touches, triggers included.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Live().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Near(c.Box(), position, radius)).ToArray();
        }

        static IEnumerable<Collider> Live() =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled);

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        static bool Enter(Ray ray, Bounds b, out float t)
        {
            float near = float.MinValue, far = float.MaxValue;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(ray.origin, i), d = Axis(ray.direction, i), lo = Axis(b.min, i), hi = Axis(b.max, i);
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            t = near;
            return near <= far && near >= 0;
        }

        static bool Near(Bounds b, Vector3 p, float r)
        {
            float sum = 0;
            for (int i = 0; i < 3; i++)
            {
                float v = Axis(p, i), d = v - Math.Clamp(v, Axis(b.min, i), Axis(b.max, i));
                sum += d * d;
            }
            return sum <= r * r;
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Axis(a.min, i) >= Axis(b.max, i) || Axis(b.min, i) >= Axis(a.max, i))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Frame step 3: moves each Rigidbody by its velocity, then sends OnTriggerEnter/OnTriggerExit to both objects
        /// of each pair (one a trigger) that starts/stops overlapping. A pair that ends because a collider went away
        /// gets no exit, as in Unity.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                rb.transform.position += rb.velocity * Time.deltaTime;
            }
            Collider[] cols = Live().ToArray();
            var live = new HashSet<Collider>(cols);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Length; i++)
            {
                for (int j = i + 1; j < cols.Length; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && Overlap(a.Box(), b.Box()))
                    {
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                    }
                }
            }
            var enter = now.Where(k => !touching.Contains(k)).ToList();
            var exit = touching.Where(k => !now.Contains(k) && live.Contains(k.Item1) && live.Contains(k.Item2)).ToList();
            touching = now;
            foreach (var (a, b) in enter)
            {
                EngineHost.SendAll(a.gameObject, "OnTriggerEnter", b);
                EngineHost.SendAll(b.gameObject, "OnTriggerEnter", a);
            }
            foreach (var (a, b) in exit)
            {
                EngineHost.SendAll(a.gameObject, "OnTriggerExit", b);
                EngineHost.SendAll(b.gameObject, "OnTriggerExit", a);
            }
        }
    }

    public struct LayerMask
    {
        /// <summary>The fixed table: Default 0, UI 5, tank 8, ground 9; -1 for other names.</summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "UI": return 5;
                case "tank": return 8;
                case "ground": return 9;
                default: return -1;
            }
        }
    }

    /// <summary>An axis-aligned box: center and size in the object's space, scaled by its world scale.</summary>
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        public bool enabled { get; set; } = true;

        internal Bounds Box()
        {
            Vector3 s = Transform.Mul(size, transform.lossyScale);
            return new Bounds(transform.position + Transform.Mul(center, transform.lossyScale),
                new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class BoxCollider : Collider
    {
    }

    /// <summary>A box collider that moves its object without collision.</summary>
    public class CharacterController : Collider
    {
        public void Move(Vector3 motion)
        {
            transform.position += motion;
        }
    }

    /// <summary>Moved by its velocity each frame (no gravity).</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }
}
