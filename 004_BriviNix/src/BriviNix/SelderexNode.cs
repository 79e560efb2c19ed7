using UnityEngine;

namespace BriviNix
{
    /// <summary>
    /// A node of the scene that SelderexNodeLink joins to other nodes by their ids.
    /// </summary>
    public class SelderexNode : MonoBehaviour
    {
    }

    /// <summary>
    /// Marks a field holding a SelderexNode, for its inspector drawing.
    /// </summary>
    public class SelderexNodeAttribute : PropertyAttribute
    {
    }
}
