// Stand-in for the Unity engine: rigidbodies, colliders and 2D physics queries (bodies hold their values and are not simulated; overlap queries test colliders' bounds; contacts are the host's, EngineHost.Contact).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }
        public bool simulated { get; set; } = true;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }

        // Forces are not integrated: no body moves by itself here.
        public void AddForce(Vector2 force) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;   // a bundle's prefab sets it by this name
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }

        internal virtual Vector2 LocalSize => Vector2.one;

        // An axis-aligned box from the transform's position and scale (rotation is ignored).
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
                Vector2 size = LocalSize;
                return new Bounds(c, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0f));
            }
        }

    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 LocalSize => size;
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 LocalSize => new Vector2(radius * 2f, radius * 2f);
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Effector2D : Behaviour { }

    public sealed class SurfaceEffector2D : Effector2D
    {
        public float speed { get; set; }
    }

    public sealed class PlatformEffector2D : Effector2D
    {
        public bool useOneWay { get; set; } = true;
        public float surfaceArc { get; set; } = 180f;
    }

    public static class Physics2D
    {
        const int DefaultRaycastLayers = -5;

        // Every enabled collider on an active object whose layer is in the mask.
        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && ((1 << c.gameObject.layer) & layerMask) != 0) yield return c;
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB) => OverlapAreaAll(pointA, pointB, DefaultRaycastLayers);
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask)
        {
            Vector2 min = Vector2.Min(pointA, pointB), max = Vector2.Max(pointA, pointB);
            var r = new List<Collider2D>();
            foreach (var c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                if (b.min.x <= max.x && b.max.x >= min.x && b.min.y <= max.y && b.max.y >= min.y) r.Add(c);
            }
            return r.ToArray();
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius) => OverlapCircle(point, radius, DefaultRaycastLayers);
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (var c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                // The distance is measured to the collider's bounds box, so a CircleCollider2D is
                // tested as the square around it, unlike Unity, which tests the circle's own
                // shape.
                float dx = Math.Max(b.min.x - point.x, Math.Max(0f, point.x - b.max.x));
                float dy = Math.Max(b.min.y - point.y, Math.Max(0f, point.y - b.max.y));
                if (dx * dx + dy * dy <= radius * radius) return c;
            }
            return null;
        }
    }
}
