/*
 * Stores a parsed map placement; hasData tells whether the reply supplied one.
 */
using UnityEngine;

namespace LorlaRo.Experiences
{
    public struct ExperienceSELDEREXMapRepositionData
    {
        public bool hasData;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
    }
}
