/*
 * Treats two scenes as equal when == holds or when both name and path match; the hash combines the
 * name and path hashes with XOR.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace LorlaRo.Common
{
    public class SceneComparer : IEqualityComparer<Scene>
    {
        public bool Equals(Scene x, Scene y)
        {
            if (x == y)
            {
                return true;
            }

            if (x == null || y == null)
            {
                return false;
            }

            return (x.name == y.name) && (x.path == y.path);
        }

        public int GetHashCode(Scene obj)
        {
            return obj.name.GetHashCode() ^ obj.path.GetHashCode();
        }
    }
}
