// Stand-in for Malee's ReorderableList package: the [Reorderable] inspector attribute.
using UnityEngine;

namespace Malee
{
    /// <summary>Draws a ReorderableArray field as a reorderable list.</summary>
    public class ReorderableAttribute : PropertyAttribute
    {
        /// <summary>Draws each element on one line.</summary>
        public bool singleLine;
    }
}
