// Stand-in for the engine's UnityEngine.CharacterController: a capsule that Move() shifts by the given
// motion; a downward move stops on the top of the first collider under the capsule's bottom (so the
// character stands on the ground and isGrounded turns true); sideways moves are not blocked.
namespace UnityEngine
{
    public partial class CharacterController
    {
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public float stepOffset { get; set; } = 0.3f;
        public float skinWidth { get; set; } = 0.08f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            Vector3 start = transform.position;
            Vector3 end = start + motion;
            isGrounded = false;
            if (motion.y <= 0f)
            {
                float bottom = bounds.min.y;
                float newBottom = bottom + motion.y;
                float ground = float.NegativeInfinity;
                foreach (Collider other in Object.FindObjectsOfType<Collider>())
                {
                    if (other == this || other is CharacterController || !other.enabled || other.isTrigger
                        || Physics.GetIgnoreLayerCollision(gameObject.layer, other.gameObject.layer))
                    {
                        continue;
                    }
                    Bounds b = other.bounds;
                    bool under = end.x >= b.min.x && end.x <= b.max.x && end.z >= b.min.z && end.z <= b.max.z;
                    // A top within the step offset above the bottom counts as a step to stand on.
                    if (under && b.max.y <= bottom + stepOffset + 1e-4f && b.max.y >= newBottom - 1e-4f && b.max.y > ground)
                    {
                        ground = b.max.y;
                    }
                }
                if (!float.IsNegativeInfinity(ground))
                {
                    end.y += ground - newBottom;
                    isGrounded = true;
                }
            }
            transform.position = end;
            velocity = Time.deltaTime > 0f ? (end - start) / Time.deltaTime : Vector3.zero;
        }
    }
}
