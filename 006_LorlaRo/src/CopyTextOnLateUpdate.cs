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
        if(textToCopy  == null && transform.parent != null)
        {
            // Search starts at the parent, since GetComponentInParent checks its own object first
            // and would otherwise pick thisText itself.
            textToCopy = transform.parent.GetComponentInParent<Text>();
        }
    }

    void LateUpdate()
    {
        thisText.text = textToCopy.text;
    }
}
