// Stand-in for the engine's UnityEngine.PropertyAttribute (the base of inspector attributes).
using System;

namespace UnityEngine
{
    /// <summary>Base class of the inspector property attributes.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    public abstract partial class PropertyAttribute : Attribute
    {
    }
}
