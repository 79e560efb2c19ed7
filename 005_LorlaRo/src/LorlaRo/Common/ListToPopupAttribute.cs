using System;
using UnityEngine;

/// <summary>
/// Draws a string field as a popup of the entries of a static List&lt;string&gt; field of a type.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public class ListToPopupAttribute : PropertyAttribute
{
    public Type MyType;
    public string PropertyName;

    public ListToPopupAttribute(Type myType, string propertyName)
    {
        MyType = myType;
        PropertyName = propertyName;
    }
}
