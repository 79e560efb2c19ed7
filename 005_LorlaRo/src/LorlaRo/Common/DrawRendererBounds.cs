/*
 * When the object is selected, draws the attached Renderer's world-space bounds as a blue wire
 * cube; the extents are doubled to get the full box size.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    public class DrawRendererBounds : MonoBehaviour
    {
        public void OnDrawGizmosSelected()
        {
            Renderer renderer = GetComponent<Renderer>();
            if (renderer == null) { return; }

            var bounds = renderer.bounds;
            Gizmos.matrix = Matrix4x4.identity;
            Gizmos.color = Color.blue;
            Gizmos.DrawWireCube(bounds.center, bounds.extents * 2);
        }
    }
}
