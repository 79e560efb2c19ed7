using UnityEngine;

namespace BriviNix.VisualScripting
{
    /// <summary>
    /// Streams images onto the object it sits on. Visual scripts keep it in ImageStreamer variables.
    /// </summary>
    public class ImageStreamer : MonoBehaviour
    {
    }
}
