// Stand-in for the engine's physics queries used by the controllers: overlap of a sphere with the
// colliders' world bounds, and the layer collision matrix (all layers collide after Host.Reset).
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
                if (ColliderShapes.Of(c).SqrDistance(position) <= radius * radius)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>World-space bounds of the collider shapes, for the queries above.</summary>
    internal static class ColliderShapes
    {
        internal static Bounds Of(Collider c)
        {
            Transform t = c.transform;
            BoxCollider box = c as BoxCollider;
            if (box != null)
            {
                return Box(t, box.center, box.size);
            }
            SphereCollider sphere = c as SphereCollider;
            if (sphere != null)
            {
                return Box(t, sphere.center, Vector3.one * sphere.radius * 2f);
            }
            CapsuleCollider capsule = c as CapsuleCollider;
            if (capsule != null)
            {
                return Box(t, capsule.center, new Vector3(capsule.radius * 2f, Mathf.Max(capsule.height, capsule.radius * 2f), capsule.radius * 2f));
            }
            CharacterController character = c as CharacterController;
            if (character != null)
            {
                return Box(t, character.center, new Vector3(character.radius * 2f, Mathf.Max(character.height, character.radius * 2f), character.radius * 2f));
            }
            return new Bounds(t.position, Vector3.zero);
        }

        static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                b.Encapsulate(t.TransformPoint(corner));
            }
            return b;
        }
    }
}
