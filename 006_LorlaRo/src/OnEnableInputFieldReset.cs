/*
 * Empties the text of the InputField, or if there is none the TMP_InputField, on the same object
 * each time it is enabled; both are looked up once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Clears the text of a InputField OnEnable
/// </summary>
public class OnEnableInputFieldReset : MonoBehaviour
{
    InputField inputField;
    TMP_InputField inputFieldTMP;

    void Awake()
    {
        inputField = GetComponent<InputField>();
        if(inputField == null)
        {
            inputFieldTMP = GetComponent<TMP_InputField>();
        }
    }

    void OnEnable()
    {
        if(inputField != null)
        {
            inputField.text = "";
        }
        if(inputFieldTMP != null)
        {
            inputFieldTMP.text = "";
        }
    }
}
