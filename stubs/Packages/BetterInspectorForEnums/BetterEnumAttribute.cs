// Stand-in for the BetterInspectorForEnums package: [BetterEnum] marks an enum field for the
// package's searchable inspector drop-down; it changes nothing at run time.
using UnityEngine;

namespace BetterInspectorForEnums
{
    public class BetterEnumAttribute : PropertyAttribute
    {
    }
}
