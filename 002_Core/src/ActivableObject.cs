using UnityEngine;

namespace LorlaRo.Common
{
    /// <summary>
    /// Base of the scene objects that the AR flow switches on and off as a whole.
    /// </summary>
    public abstract class ActivableObject : MonoBehaviour
    {
    }
}
