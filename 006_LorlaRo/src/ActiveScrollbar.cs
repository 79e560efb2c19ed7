/*
 * Keeps a Scrollbar and a ScrollRect in step each frame. While no pointer is held on the bar, the
 * bar's value follows the scroll rect's normalized position. While a pointer is held, the scroll
 * rect follows the bar. OnPointerDown and OnPointerUp switch the direction through a shared flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActiveScrollbar : Scrollbar
{
    public ScrollRect scrollRect;
    private bool pointerDown = false;

    // Update is called once per frame
    void Update()
    {
        if (pointerDown == false)
        {
            float normalizedPos = 0;
            // The vertical axis wins when both axes are enabled; with neither, the bar is set to
            // 0.
            if (scrollRect.vertical == true)
            {
                normalizedPos = scrollRect.verticalNormalizedPosition;
            }
            else if (scrollRect.horizontal == true)
            {
                normalizedPos = scrollRect.horizontalNormalizedPosition;
            }
            base.value = normalizedPos;
        }
        else
        {
            if (scrollRect.vertical == true)
            {
                scrollRect.verticalNormalizedPosition = base.value;
            }
            else if (scrollRect.horizontal == true)
            {
                scrollRect.horizontalNormalizedPosition = base.value;
            }
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        pointerDown = true;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        pointerDown = false;
    }
}
