/*
 * Tells short taps apart from long presses on a Button. If the pointer is held still for more than
 * 0.5 seconds, as timed in Update, Select shows selectImage and every option view and turns on the
 * shared collider. A release before then reaches OnClickButton, which shows selectImage and calls
 * the subclass's OnShortClick. The status field drives Update: dragging cancels the press, a
 * selection ends when the shared view reports a press, and a click deselects itself after another
 * 0.5 seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public abstract class SelectableButtonScript : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerExitHandler
{
    public CanvasView selectImage;
    public CanvasView[] optionsButtons;

    public RectWithSelectableComponentView rectWithSelectableComponentView;

    private float touchTime;

    protected Status status;
    protected enum Status { PointerStopedIn, PointerOut, PointerMoved, Selected, Clicked }

    protected void Awake()
    {
        status = Status.PointerOut;
    }

    protected void Start()
    {
        // onClick fires on release, after OnPointerDown has reset touchTime.
        GetComponent<Button>().onClick.AddListener(delegate { OnClickButton(); } );
    }

    private void OnClickButton()
    {
        // touchTime keeps growing once a long press has selected, so it is above 0.5 when the
        // release arrives and that click is ignored.
        if (touchTime <= 0.5f)
        {
            touchTime = 0f;
            status = Status.Clicked;
            selectImage.Activate();
            OnShortClick();
        }
    }

    protected abstract void OnShortClick();

	public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the button cancels only a plain press. A selection, a click, or any selection
        // shared through the view survives the exit.
        if(status != Status.Selected && status != Status.Clicked && !rectWithSelectableComponentView.someOneIsSelected)
            Deselect();
    }

    //Clicked button
    public void OnPointerDown(PointerEventData eventData)
    {
        status = Status.PointerStopedIn;
        touchTime = 0f;
    }

    public virtual void Deselect()
    {
        status = Status.PointerOut;
        touchTime = 0f;
        selectImage.Deactivate();
        
        foreach (var item in optionsButtons)
        {
            item.Deactivate();
            if (item.gameObject.GetComponent<BoxCollider2D>() != null)
                Destroy(item.gameObject.GetComponent<BoxCollider2DAutoFitter>());
        }

        //deactivate off screen rect
        rectWithSelectableComponentView.DeactivateBoxCollider();
    }

    public virtual void Select()
    {
        status = Status.Selected;
        selectImage.Activate();
        
        foreach(var item in optionsButtons)
        {
            item.Activate();
            // The fitter is added only once, so repeated Select calls do not stack fitters.
            if (item.gameObject.GetComponent<BoxCollider2DAutoFitter>() == null)
                item.gameObject.AddComponent<BoxCollider2DAutoFitter>();
        }
        rectWithSelectableComponentView.ActivateBoxCollider();
    }

    void Update()
    {
        if (status != Status.PointerOut)
        {
            if (status == Status.Selected)
            {
                if (rectWithSelectableComponentView.hasBeenPressed)
                    Deselect();
            }
            else if (status == Status.PointerStopedIn)
            {
                touchTime += Time.deltaTime;
                // Dragging is checked before the timeout, so a drag never turns into a selection
                // in the same frame.
                if (rectWithSelectableComponentView.isDragging)
                    status = Status.PointerMoved;
                if (!rectWithSelectableComponentView.isDragging && touchTime > 0.5f)
                    Select();
            }
            else if (status == Status.PointerMoved)
            {
                Deselect();
            }
            else if (status == Status.Clicked)
            {
                touchTime += Time.deltaTime;
                if (touchTime > 0.5)
                    Deselect();
            }
        }
    }
}
