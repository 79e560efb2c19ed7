// Stand-in for the engine's physics queries: Physics.Raycast against the colliders' bounds
// (BoxCollider: its box through the transform, as the box enclosing its turned corners;
// SphereCollider: its sphere, radius scaled by the largest axis of the scale), and the 2D query
// Physics2D.Raycast, which finds nothing as no 2D collider is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Collider
    {
        /// <summary>The world-space box the collider takes: an empty box at the object's position for
        /// a shape the stand-in does not model.</summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        /// <summary>The nearest entry of the ray into the collider within maxDistance.</summary>
        internal virtual bool IntersectRay(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            Bounds box = bounds;
            normal = Vector3.zero;
            if (box.size == Vector3.zero || !box.IntersectRay(ray, out distance) || distance > maxDistance)
            {
                distance = 0f;
                return false;
            }
            // The face entered is the one whose plane the entry point lies on.
            Vector3 local = ray.GetPoint(distance) - box.center;
            Vector3 extents = box.extents;
            float bestX = extents.x > 0f ? Mathf.Abs(local.x) / extents.x : 0f;
            float bestY = extents.y > 0f ? Mathf.Abs(local.y) / extents.y : 0f;
            float bestZ = extents.z > 0f ? Mathf.Abs(local.z) / extents.z : 0f;
            if (bestX >= bestY && bestX >= bestZ)
            {
                normal = new Vector3(Mathf.Sign(local.x), 0f, 0f);
            }
            else if (bestY >= bestZ)
            {
                normal = new Vector3(0f, Mathf.Sign(local.y), 0f);
            }
            else
            {
                normal = new Vector3(0f, 0f, Mathf.Sign(local.z));
            }
            return true;
        }

        /// <summary>This collider alone hit by the ray (what Physics.Raycast finds on it).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float distance;
            Vector3 normal;
            hitInfo = default(RaycastHit);
            if (!IntersectRay(ray, maxDistance, out distance, out normal))
            {
                return false;
            }
            hitInfo.m_Collider = this;
            hitInfo.distance = distance;
            hitInfo.point = ray.GetPoint(distance);
            hitInfo.normal = normal;
            return true;
        }
    }

    public partial class BoxCollider
    {
        public override Bounds bounds
        {
            get { return WorldBounds.Box(transform, center, size); }
        }
    }

    public partial class SphereCollider
    {
        float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            }
        }

        public override Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * WorldRadius)); }
        }

        internal override bool IntersectRay(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            Vector3 sphereCenter = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 toOrigin = ray.origin - sphereCenter;
            float b = Vector3.Dot(toOrigin, ray.direction);
            float c = toOrigin.sqrMagnitude - r * r;
            float discriminant = b * b - c;
            distance = 0f;
            normal = Vector3.zero;
            if (r <= 0f || discriminant < 0f)
            {
                return false;
            }
            float root = Mathf.Sqrt(discriminant);
            // From inside the sphere the ray starts on it, as the engine reports.
            distance = c <= 0f ? 0f : -b - root;
            if (distance < 0f || distance > maxDistance)
            {
                return false;
            }
            normal = c <= 0f ? -ray.direction : (ray.GetPoint(distance) - sphereCenter).normalized;
            return true;
        }
    }

    public static partial class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>The nearest enabled collider of an active object on the mask, triggers included
        /// (the engine's default: queries hit triggers).</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                RaycastHit hit;
                if (collider.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    found = true;
                    hitInfo = hit;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hitInfo;
            return Raycast(ray, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static partial class Physics2D
    {
        /// <summary>No 2D collider is simulated, so the ray hits nothing.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = Physics.DefaultRaycastLayers)
        {
            return default(RaycastHit2D);
        }
    }
}
