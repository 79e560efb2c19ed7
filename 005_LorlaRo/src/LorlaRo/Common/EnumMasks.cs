/*
 * Sets or clears one layer's bit in an int or a LayerMask.
 */
using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// Layer bits in masks.
    /// </summary>
    public static class EnumMasks
    {
        public static int RemoveLayer(int mask, int layer)
        {
            return mask & ~(1 << layer);
        }

        public static LayerMask AddLayer(this LayerMask layerMask, int layer)
        {
            // The int result converts back to a LayerMask implicitly.
            return layerMask.value | (1 << layer);
        }
    }
}
