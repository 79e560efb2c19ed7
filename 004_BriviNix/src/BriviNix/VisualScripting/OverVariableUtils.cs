/*
 * Declares three empty PropertyAttribute markers that carry no data and only tag fields.
 */
using UnityEngine;

namespace BriviNix.VisualScripting
{
    public class OverVariableListAttribute : PropertyAttribute { }
    public class OverGraphVariableListAttribute : PropertyAttribute { }
    public class OverListDataListAttribute : PropertyAttribute { }
}
