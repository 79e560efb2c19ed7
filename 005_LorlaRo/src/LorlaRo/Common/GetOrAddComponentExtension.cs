using UnityEngine;

/// <summary>
/// Global, so that files without the LorlaRo.Common using reach it.
/// </summary>
public static class GetOrAddComponentExtension
{
    /// <summary>
    /// The T already on the object, or a new one added to it.
    /// </summary>
    public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
    {
        T component = gameObject.GetComponent<T>();
        if (component == null)
        {
            component = gameObject.AddComponent<T>();
        }
        return component;
    }
}
