/*
 * A plain struct of four floats marked [Serializable], so a rotation can be stored as plain
 * fields. Implicit conversions copy x, y, z and w to and from Quaternion in both directions and do
 * not normalize.
 */
using System;
using UnityEngine;

namespace LorlaRo.Common
{
    [Serializable]
    public struct SerializableQuaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public SerializableQuaternion(float rX, float rY, float rZ, float rW)
        {
            this.x = rX;
            this.y = rY;
            this.z = rZ;
            this.w = rW;
        }

        /// <summary>
        /// Returns a nicely formatted string for this quaternion.
        /// </summary>
        public override string ToString()
        {
            // String.Format uses the current culture, so the decimal separator can differ between
            // machines.
            return String.Format("[{0}, {1}, {2}, {3}]", x, y, z, w);
        }

        public static implicit operator Quaternion(SerializableQuaternion rValue)
        {
            return new Quaternion(rValue.x, rValue.y, rValue.z, rValue.w);
        }

        public static implicit operator SerializableQuaternion(Quaternion rValue)
        {
            return new SerializableQuaternion(rValue.x, rValue.y, rValue.z, rValue.w);
        }

    }
}
