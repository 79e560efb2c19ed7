/*
 * Shows the scrollbar only while this object has more than childMinNumb children. It checks again
 * on enable and whenever the child count differs from the last count seen in Update; for example,
 * with childMinNumb 3, four children show it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarActivator : MonoBehaviour
{
    public Scrollbar scrollbar;
    public int childMinNumb;
    private int lastChildNumb;

    void ToggleScrollBar()
    {
        if (transform.childCount > childMinNumb)
        {
            scrollbar.gameObject.SetActive(true);
        }
        else
        {
            scrollbar.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        ToggleScrollBar();
    }

    void Update()
    {
        if (lastChildNumb != transform.childCount)
        {
            ToggleScrollBar();
            lastChildNumb = transform.childCount;
        }
    }
}
