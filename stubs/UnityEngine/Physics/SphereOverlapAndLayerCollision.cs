// Stand-in for the engine's physics queries used by the controllers: overlap of a sphere with the
// colliders' world bounds (capsules and character controllers as their enclosing box), and the layer
// collision matrix (all layers collide after Host.Reset).
namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public static partial class Physics
    {
        static readonly bool[,] s_IgnoredLayers = new bool[32, 32];

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ResetLayerCollisionsOnHostReset()
        {
            Host.AfterReset += () => System.Array.Clear(s_IgnoredLayers, 0, s_IgnoredLayers.Length);
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                throw new System.ArgumentException("Layer numbers must be between 0 and 31");
            }
            s_IgnoredLayers[layer1, layer2] = ignore;
            s_IgnoredLayers[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
            {
                throw new System.ArgumentException("Layer numbers must be between 0 and 31");
            }
            return s_IgnoredLayers[layer1, layer2];
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) || (layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (c.bounds.SqrDistance(position) <= radius * radius)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public partial class CapsuleCollider
    {
        /// <summary>The box enclosing the capsule (axis Y) through the transform.</summary>
        public override Bounds bounds
        {
            get { return WorldBounds.Capsule(transform, center, radius, height); }
        }
    }

    public partial class CharacterController
    {
        /// <summary>The box enclosing the capsule (axis Y) through the transform.</summary>
        public override Bounds bounds
        {
            get { return WorldBounds.Capsule(transform, center, radius, height); }
        }
    }

    /// <summary>Not an engine name: world boxes of local shapes carried through a transform.</summary>
    internal static class WorldBounds
    {
        /// <summary>The world box enclosing a local box (its eight corners through the transform).</summary>
        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                b.Encapsulate(t.TransformPoint(corner));
            }
            return b;
        }

        /// <summary>World bounds of the box enclosing a local capsule (axis Y) through the transform.</summary>
        internal static Bounds Capsule(Transform t, Vector3 center, float radius, float height)
        {
            return Box(t, center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f));
        }
    }
}
