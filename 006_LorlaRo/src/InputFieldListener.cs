/*
 * Base class that forwards end-edit and value-change events from either a legacy InputField or a
 * TMP_InputField to abstract handlers, plus touch-keyboard status changes for the TMP field. At
 * Start it fills missing references from the same object and subscribes to only one of the two
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public abstract class InputFieldListener : MonoBehaviour
{
    [SerializeField]
    protected InputField inputField;
    [SerializeField]
    protected TMP_InputField tmp_inputField;

    protected void Start()
    {
        if(inputField == null)
        {
            inputField = GetComponent<InputField>();
        }
        // The TMP field is looked up only when no legacy field was found or assigned, so the
        // legacy field wins when both exist.
        if(inputField == null && tmp_inputField == null)
        {
            tmp_inputField = GetComponent<TMP_InputField>();
        }

        if (inputField != null)
        {
            inputField.onEndEdit.AddListener((string value) => OnEndEdit(value));
            inputField.onValueChanged.AddListener((string value) => OnValueChanged(value));
        }
        else if(tmp_inputField != null)
        {
            tmp_inputField.onEndEdit.AddListener((string value) => OnEndEdit(value));
            tmp_inputField.onValueChanged.AddListener((string value) => OnValueChanged(value));
            tmp_inputField.onTouchScreenKeyboardStatusChanged.AddListener((TouchScreenKeyboard.Status value) => OnTouchScreenKeyboardStatusChanged(value));
        }
    }

    protected virtual void OnTouchScreenKeyboardStatusChanged(TouchScreenKeyboard.Status status)
    {
    }

    protected abstract void OnEndEdit(string text);
    protected abstract void OnValueChanged(string text);
}
