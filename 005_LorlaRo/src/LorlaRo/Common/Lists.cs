using System.Collections.Generic;

namespace LorlaRo.Common
{
    public static class Lists
    {
        /// <summary>
        /// Removes the null entries, destroyed engine objects included; a null list becomes an
        /// empty one.
        /// </summary>
        public static void ClearNull<T>(ref List<T> list) where T : class
        {
            if (list == null)
            {
                list = new List<T>();
                return;
            }
            list.RemoveAll(item => item == null || (item is UnityEngine.Object unityObject && unityObject == null));
        }
    }
}
