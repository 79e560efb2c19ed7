/*
 * Base class for components that hold back a ButtonInterceptable's click until they decide. At
 * Start it registers with each listed button when registerOnStart is set, and it unregisters on
 * destroy. ButtonClicked sets the status to Blocking and runs the subclass's OnButtonClicked.
 * FreeButton or CancelButtonClick later change the status, and the button polls that status to go
 * on or drop the click.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ButtonEavesdropper : MonoBehaviour
{
    [Header("ButtonEavesdropper")]
    [SerializeField] private ButtonEavesdropperStatus _eavesdropperStatus;

    public bool alwaysFree = false;
    /// <summary>
    /// Higher priorities are asked first; equal priorities are asked together as one group.
    /// </summary>
    public int priority = 0;
    
    public ButtonEavesdropperStatus EavesdropperStatus { get => _eavesdropperStatus; set => _eavesdropperStatus = value; }

    [Header("ButtonInterceptable")]
    public List<ButtonInterceptable> buttonInterceptables = new List<ButtonInterceptable>();
    public bool registerOnStart = true;

    protected void Start()
    {
        if (registerOnStart == true)
        {
            foreach (ButtonInterceptable buttonInterceptable in buttonInterceptables)
            {
                buttonInterceptable.RegisterButtonEavesdropper(this);
            }
        }
    }

    private void OnDestroy()
    {
        foreach (ButtonInterceptable buttonInterceptable in buttonInterceptables)
        {
            buttonInterceptable.UnregisterButtonEavesdropper(this); ;
        }
    }

    public virtual void ButtonClicked(ButtonInterceptable buttonInterceptable)
    {
        EavesdropperStatus = ButtonEavesdropperStatus.Blocking;
        // With alwaysFree the status is already Freeing when OnButtonClicked runs, so the button
        // does not wait on this one unless it is later cancelled.
        if (alwaysFree)
        {
            FreeButton();
        }
        OnButtonClicked();
    }

    protected abstract void OnButtonClicked();

    public virtual void FreeButton() => EavesdropperStatus = ButtonEavesdropperStatus.Freeing;
    public virtual void CancelButtonClick() => EavesdropperStatus = ButtonEavesdropperStatus.Canceling;
}
