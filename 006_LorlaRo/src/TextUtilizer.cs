/*
 * Base class holding a Text reference, filled from the same object in the editor when left empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextUtilizer : MonoBehaviour
{
    [SerializeField]
    protected Text text;

    protected void OnValidate()
    {
        if(text == null)
        {
            text = GetComponent<Text>();
        }
    }
}
