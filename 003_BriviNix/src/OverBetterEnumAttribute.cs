/*
 * Declares an empty Unity PropertyAttribute that carries no data and serves only as a marker on
 * fields.
 */
using UnityEngine;

namespace BriviNix
{
    /// <summary>
    /// Unity's inspector uses PropertyAttribute subclasses to pick a matching PropertyDrawer for
    /// the marked field.
    /// </summary>
    public class OverBetterEnumAttribute : PropertyAttribute
    {
    }
}
