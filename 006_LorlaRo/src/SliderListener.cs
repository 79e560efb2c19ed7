/*
 * Base class that fills in the Slider from the same object in the editor and, in Awake, routes
 * each value change to the subclass's OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class SliderListener : MonoBehaviour
{
    [SerializeField]
    protected Slider slider;

    public float Value => slider.value;

    protected void OnValidate()
    {
        if(slider == null)
        {
            slider = GetComponent<Slider>();
        }
    }

    protected void Awake()
    {
        slider.onValueChanged.AddListener((float value) => OnValueChanged(value));
    }

    protected abstract void OnValueChanged(float value);
}
