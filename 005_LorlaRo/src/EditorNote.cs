/*
 * Holds a note shown in the inspector and destroys the component on Awake.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class EditorNote : MonoBehaviour
{
    [TextAreaAttribute(3,1000)]
    public string Note="Text...";

    private void Awake()
    {
        Destroy(this);
    }

}
