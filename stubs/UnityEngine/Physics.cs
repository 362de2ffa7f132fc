// Stand-in for Unity (UnityEngine): box colliders, ray casts, trigger messages and layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool enabledField = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return enabledField; }
            set { enabledField = value; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return Physics.WorldBox(transform, center, size); }
        }
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only the collider is filled in, whereas Unity's RaycastHit also carries the hit point,
        /// normal and distance.
        /// </summary>
        public Collider collider;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names come from this fixed table, whereas Unity reads them from the project's Tags
        /// and Layers settings.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Goods", "Buldings", "Cargo", "PoliceBuildings" };

        public int value;

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            ignoredLayers.Clear();
            touching.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore)
            {
                ignoredLayers.Add(key);
            }
            else
            {
                ignoredLayers.Remove(key);
            }
        }

        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            Bounds box = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -size.x : size.x, (i & 2) == 0 ? -size.y : size.y, (i & 4) == 0 ? -size.z : size.z) * 0.5f;
                box.Encapsulate(t.TransformPoint(corner));
            }
            return box;
        }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (GameObject go in Host.Objects())
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider col && col.enabledField && !col.destroyed)
                    {
                        list.Add(col);
                    }
                }
            }
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
        {
            return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                // The ray is tested against the world axis-aligned bounds, so a rotated box counts
                // as its larger enclosing box, unlike Unity, which tests the collider's real
                // shape.
                Bounds b = c.bounds;
                if (b.Contains(origin))
                {
                    continue;
                }
                float enter = 0, exit = distance;
                bool hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    float o = axis == 0 ? origin.x : axis == 1 ? origin.y : origin.z;
                    float d = axis == 0 ? dir.x : axis == 1 ? dir.y : dir.z;
                    float min = axis == 0 ? b.min.x : axis == 1 ? b.min.y : b.min.z;
                    float max = axis == 0 ? b.max.x : axis == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(d) < 1e-8f)
                    {
                        hit = o >= min && o <= max;
                        continue;
                    }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                    hit = enter <= exit;
                }
                if (hit && enter < best)
                {
                    best = enter;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return best < float.MaxValue;
        }

        static bool Related(Transform a, Transform b)
        {
            for (Transform t = a; t != null; t = t.parentTransform)
            {
                if (t == (object)b)
                {
                    return true;
                }
            }
            for (Transform t = b; t != null; t = t.parentTransform)
            {
                if (t == (object)a)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only OnTriggerEnter and OnTriggerExit are sent, never OnTriggerStay, and neither
        /// collider needs a Rigidbody. Unity sends OnTriggerStay on each physics step and needs a
        /// Rigidbody on one of the pair. Overlap is judged on axis-aligned world bounds, not on the
        /// real shapes.
        /// </summary>
        internal static void Step()
        {
            List<Collider> list = Colliders();
            var boxes = new List<(Collider collider, Bounds bounds)>();
            foreach (Collider c in list)
            {
                boxes.Add((c, c.bounds));
            }
            boxes.Sort((a, b) => a.bounds.min.z.CompareTo(b.bounds.min.z));
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count && boxes[j].bounds.min.z <= boxes[i].bounds.max.z; j++)
                {
                    Collider a = boxes[i].collider, b = boxes[j].collider;
                    if (!(a.isTrigger || b.isTrigger) || !boxes[i].bounds.Intersects(boxes[j].bounds) || Related(a.transform, b.transform))
                    {
                        continue;
                    }
                    int la = a.gameObject.layer, lb = b.gameObject.layer;
                    if (ignoredLayers.Contains((Math.Min(la, lb), Math.Max(la, lb))))
                    {
                        continue;
                    }
                    var key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    now.Add(key);
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now)
            {
                if (!before.Contains(pair))
                {
                    Notify(pair, "OnTriggerEnter");
                }
            }
            foreach (var pair in before)
            {
                if (!now.Contains(pair) && !pair.Item1.destroyed && !pair.Item2.destroyed && pair.Item1.enabledField && pair.Item2.enabledField)
                {
                    Notify(pair, "OnTriggerExit");
                }
            }
        }

        static void Notify((Collider, Collider) pair, string message)
        {
            if (!pair.Item1.destroyed && !pair.Item2.destroyed)
            {
                Host.Send(pair.Item1.gameObject, message, pair.Item2);
                Host.Send(pair.Item2.gameObject, message, pair.Item1);
            }
        }
    }
}
