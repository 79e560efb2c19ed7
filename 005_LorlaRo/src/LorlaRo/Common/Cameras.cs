/*
 * Switches layers on and off in a camera's culling mask: OR sets the bits, AND with the complement
 * clears them, and every other layer keeps its state.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// Bit operations on a camera's culling mask.
    /// </summary>
    public static class Cameras
    {
        public static void AddLayerMaskToCullingMask(Camera camera, LayerMask layerMask)
        {
            camera.cullingMask |= layerMask.value;
        }

        public static void RemoveLayerMaskToCullingMask(Camera camera, LayerMask layerMask)
        {
            camera.cullingMask &= ~layerMask.value;
        }

        public static void AddLayerToCullingMask(Camera camera, int layer)
        {
            // Layer 8 sets the bit of value 256; the layer must be between 0 and 31.
            camera.cullingMask |= 1 << layer;
        }

        public static void RemoveLayerToCullingMask(Camera camera, int layer)
        {
            camera.cullingMask &= ~(1 << layer);
        }
    }
}
