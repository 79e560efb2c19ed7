/*
 * Holds flags shared by selectable buttons, which read isDragging, someOneIsSelected and
 * hasBeenPressed. ActivateBoxCollider and DeactivateBoxCollider switch a BoxCollider2D and set or
 * clear the selection flags at the same time. Enabling or disabling the component resets the
 * collider and the flags.
 */
using UnityEngine;

public class RectWithSelectableComponentView : MonoBehaviour
{
    private BoxCollider2D boxCollider2D;

    public bool isDragging;
    public bool someOneIsSelected;
    public bool hasBeenPressed;

    void Awake()
    {
        boxCollider2D = GetComponent<BoxCollider2D>();
        isDragging = false;
        hasBeenPressed = false;
        someOneIsSelected = false;
    }

    void OnEnable()
    {
        DeactivateBoxCollider();
    }

    private void OnDisable()
    {
        DeactivateBoxCollider();
    }

    public void IsDragging()
    {
        isDragging = true;
    }

    public void IsNotDragging()
    {
        isDragging = false;
    }

    public void ActivateBoxCollider()
    {
        boxCollider2D.enabled = true;
        someOneIsSelected = true;
    }

    public void DeactivateBoxCollider()
    {
        if (boxCollider2D != null)
        {
            boxCollider2D.enabled = false;
        }
        hasBeenPressed = false;
        someOneIsSelected = false;
    }

    void Press()
    {
        hasBeenPressed = true;
    }
}
