// Stand-in for the Unity engine (UnityEngine): plain replacement that runs the game's scripts; nothing renders.
// 2D physics without gravity: bodies move by their velocity, circle colliders report trigger enter/exit
// and answer overlap queries, and solid colliders without a body are walls; the layer table; the camera
// and renderers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Physics2D.Step moves each live body by its velocity, then sorts enabled colliders by their
    /// left edge to find overlapping circles. It pushes bodies out of solid colliders that have no
    /// body, and it compares trigger pairs with the previous step to send enter and exit messages.
    /// </summary>
    public struct LayerMask
    {
        private static readonly string[] names = new string[32];

        public int value;

        /// <summary>
        /// Unity has no Define and predefines built-in layers such as Default. Here every layer
        /// name stays unset until Define stores it.
        /// </summary>
        public static void Define(int layer, string name) { names[layer] = name; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        /// <summary>
        /// Unity applies MoveRotation during the next physics step; this stub sets the rotation at
        /// once.
        /// </summary>
        public void MoveRotation(float angle) { rotation = angle; }

        internal void Step(float dt)
        {
            if (velocity != Vector2.zero) position += velocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal virtual float WorldRadius { get { return 0f; } }

        internal Vector2 WorldCenter { get { return transform.position; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            }
        }
    }

    public static class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear() { touching.Clear(); }

        private static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Component c in Engine.LiveComponents())
            {
                if (c is Collider2D col && col.enabled) list.Add(col);
            }
            return list;
        }

        private static bool Overlap(Vector2 a, float ra, Vector2 b, float rb)
        {
            float r = ra + rb;
            return (a - b).sqrMagnitude <= r * r;
        }

        /// <summary>
        /// Unity's default mask leaves out Ignore Raycast; here -1 matches every layer.
        /// </summary>
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = -1)
        {
            int count = 0;
            foreach (Collider2D c in Colliders())
            {
                if (count >= results.Length) break;
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Overlap(point, radius, c.WorldCenter, c.WorldRadius)) results[count++] = c;
            }
            return count;
        }

        internal static void Step(float dt)
        {
            foreach (Component c in Engine.LiveComponents())
            {
                if (c is Rigidbody2D rb) rb.Step(dt);
            }

            List<Collider2D> cols = Colliders();
            int n = cols.Count;
            Vector2[] centers = new Vector2[n];
            float[] radii = new float[n];
            Rigidbody2D[] bodies = new Rigidbody2D[n];
            int[] order = new int[n];
            for (int i = 0; i < n; i++)
            {
                centers[i] = cols[i].WorldCenter;
                radii[i] = cols[i].WorldRadius;
                bodies[i] = cols[i].attachedRigidbody;
                order[i] = i;
            }
            Array.Sort(order, (a, b) => (centers[a].x - radii[a]).CompareTo(centers[b].x - radii[b]));

            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int oi = 0; oi < n; oi++)
            {
                int i = order[oi];
                float maxX = centers[i].x + radii[i];
                for (int oj = oi + 1; oj < n; oj++)
                {
                    int j = order[oj];
                    if (centers[j].x - radii[j] > maxX) break;
                    if (bodies[i] == null && bodies[j] == null) continue;
                    if (bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (!Overlap(centers[i], radii[i], centers[j], radii[j])) continue;
                    if (!cols[i].isTrigger && !cols[j].isTrigger)
                    {
                        if (bodies[i] == null) Block(bodies[j], centers[j], radii[j], centers[i], radii[i]);
                        else if (bodies[j] == null) Block(bodies[i], centers[i], radii[i], centers[j], radii[j]);
                        continue;
                    }
                    Collider2D a = cols[i], b = cols[j];
                    if (a.instanceId > b.instanceId) (a, b) = (b, a);
                    now.Add((a, b));
                }
            }

            foreach ((Collider2D a, Collider2D b) in new List<(Collider2D, Collider2D)>(touching))
            {
                if (now.Contains((a, b))) continue;
                touching.Remove((a, b));
                Notify(a, b, "OnTriggerExit2D");
            }
            foreach ((Collider2D a, Collider2D b) in now)
            {
                if (!touching.Add((a, b))) continue;
                Notify(a, b, "OnTriggerEnter2D");
            }
        }

        // A solid collider with no body is a wall: a body's solid collider is pushed out of it and
        // loses the part of its velocity that points into it.
        private static void Block(Rigidbody2D body, Vector2 center, float radius, Vector2 wallCenter, float wallRadius)
        {
            Vector2 d = center - wallCenter;
            Vector2 normal = d.sqrMagnitude > 0f ? d.normalized : Vector2.up;
            body.position += normal * (radius + wallRadius - d.magnitude);
            body.velocity -= normal * Mathf.Min(0f, Vector2.Dot(body.velocity, normal));
        }

        /// <summary>
        /// Unity also messages the attached body's GameObject and sends OnTriggerStay2D and
        /// collision messages. This stub sends only enter and exit, and only to each collider's own
        /// GameObject.
        /// </summary>
        private static void Notify(Collider2D a, Collider2D b, string message)
        {
            if (a.gameObject != null && !a.destroyed) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (b.gameObject != null && !b.destroyed) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;
        public float nearClipPlane = 0.3f;

        /// <summary>
        /// Unity requires the MainCamera tag; this returns the first enabled camera of any tag.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.LiveComponents())
                {
                    if (c is Camera cam && cam.enabled) return cam;
                }
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }

    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public Material sharedMaterial;

        public bool isVisible
        {
            get
            {
                Camera cam = Camera.main;
                if (!enabled || cam == null || !gameObject.activeInHierarchy) return false;
                Vector3 s = transform.lossyScale;
                float extent = 0.5f * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
                Vector3 d = transform.position - cam.transform.position;
                return Mathf.Abs(d.x) <= cam.orthographicSize * cam.aspect + extent && Mathf.Abs(d.y) <= cam.orthographicSize + extent;
            }
        }
    }

    public class Material : Object
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }
}
