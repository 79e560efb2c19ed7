/*
 * Base class that, in Awake, subscribes to the Toggle on the same object and passes each new
 * on/off value to the subclass's OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public abstract class ToggleListener : MonoBehaviour
{
    protected Toggle toggle;

    protected void Awake()
    {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener((bool value) => OnValueChanged(value));
    }

    protected abstract void OnValueChanged(bool isSelected);

}
