/*
 * Base class that hooks the Button on the same object at Start and routes each of its clicks to
 * the subclass's OnClickButton; with no Button present it logs an error instead.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ButtonListener : MonoBehaviour
{
    protected Button buttonListenerButton;

    public Button ButtonListenerButton => buttonListenerButton;

    protected virtual void Start()
    {
        buttonListenerButton = GetComponent<Button>();
        if (buttonListenerButton != null)
        {
            buttonListenerButton.onClick.AddListener(() => OnClickButton());
        }
        else
        {
            Debug.LogError("No ButtonListener " + gameObject.name, gameObject);
        }
    }

    protected abstract void OnClickButton();
}
