using System.Collections.Generic;
using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// Hierarchy helpers, called both as extensions and as static methods.
    /// </summary>
    public static class GameObjects
    {
        /// <summary>
        /// The first T in the object or its children; includeInactive also searches inactive
        /// children.
        /// </summary>
        public static bool TryGetComponentInChildren<T>(GameObject gameObject, out T component, bool includeInactive = false)
        {
            component = gameObject.GetComponentInChildren<T>(includeInactive);
            return component != null && !(component is Object unityObject && unityObject == null);
        }

        public static bool TryGetComponentInParent<T>(this GameObject gameObject, out T component)
        {
            component = gameObject.GetComponentInParent<T>();
            return component != null && !(component is Object unityObject && unityObject == null);
        }

        /// <summary>
        /// Walks up from the parent, inactive objects included, to the first T.
        /// </summary>
        public static T GetComponentRecursivelyInParent<T>(GameObject gameObject) where T : Component
        {
            Transform parent = gameObject.transform.parent;
            while (parent != null)
            {
                T component = parent.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
                parent = parent.parent;
            }
            return null;
        }

        /// <summary>
        /// The first T on a sibling, another child of the same parent; a root object has none.
        /// </summary>
        public static T GetComponentInBrother<T>(GameObject gameObject) where T : Component
        {
            Transform parent = gameObject.transform.parent;
            if (parent == null)
            {
                return null;
            }
            foreach (Transform brother in parent.GetChildren())
            {
                if (brother != gameObject.transform)
                {
                    T component = brother.GetComponent<T>();
                    if (component != null)
                    {
                        return component;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Creates an empty child at the object's origin holding a new T.
        /// </summary>
        public static T GetNewChildWith<T>(this GameObject gameObject) where T : Component
        {
            GameObject child = new GameObject(typeof(T).Name);
            child.transform.SetParent(gameObject.transform, false);
            child.layer = gameObject.layer;
            return child.AddComponent<T>();
        }

        public static void SetLayerRecursively(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform.GetChildren())
            {
                child.gameObject.SetLayerRecursively(layer);
            }
        }

        /// <summary>
        /// The bounds enclosing every renderer of the object and its children; with no renderer, an
        /// empty box at the object's position.
        /// </summary>
        public static Bounds GetBounds(this GameObject gameObject)
        {
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0)
            {
                return new Bounds(gameObject.transform.position, Vector3.zero);
            }
            Bounds bounds = renderers[0].bounds;
            for (int i = 1; i < renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
            return bounds;
        }

        /// <summary>
        /// A prefab asset belongs to no scene; while playing, every object the scripts reach has
        /// been placed in one.
        /// </summary>
        public static bool IsAPrefabNotInScene(this GameObject gameObject)
        {
            return !Application.isPlaying && !gameObject.scene.IsValid();
        }

        public static List<Transform> GetChildren(this Transform transform)
        {
            List<Transform> children = new List<Transform>(transform.childCount);
            for (int i = 0; i < transform.childCount; i++)
            {
                children.Add(transform.GetChild(i));
            }
            return children;
        }
    }
}
