using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copies another Text's string every frame, after Update, so changes made during Update show at
/// once.
/// </summary>
public class CopyTextOnLateUpdate : MonoBehaviour
{
    public Text thisText;
    public Text textToCopy;

    private void OnValidate()
    {
        if(thisText == null)
        {
            thisText = GetComponent<Text>();
        }
        if(textToCopy  == null)
        {
            // GetComponentInParent checks this object first, so it may pick thisText itself when
            // one exists here.
            textToCopy = GetComponentInParent<Text>();
        }
    }

    void LateUpdate()
    {
        thisText.text = textToCopy.text;
    }
}
