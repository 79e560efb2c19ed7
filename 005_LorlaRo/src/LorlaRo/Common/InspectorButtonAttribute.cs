using System;
using UnityEngine;

/// <summary>
/// Draws a button in place of the field that calls the named method of the component.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class InspectorButtonAttribute : PropertyAttribute
{
    public readonly string MethodName;

    /// <summary>
    /// The button's label; the method name when not set.
    /// </summary>
    public string ButtonName { get; set; }

    public InspectorButtonAttribute(string methodName)
    {
        MethodName = methodName;
        ButtonName = methodName;
    }
}
