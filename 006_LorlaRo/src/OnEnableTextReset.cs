using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clears the text of a Text OnEnable
/// </summary>
[RequireComponent(typeof(Text))]
public class OnEnableTextReset : MonoBehaviour
{
    Text text;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    /// <summary>
    /// Clears the text each time the object is shown, including the first time.
    /// </summary>
    void OnEnable()
    {
        text.text = "";
    }
}
