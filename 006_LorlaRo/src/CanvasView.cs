/*
 * Base view: Activate and Deactivate only switch the GameObject on or off and ignore suddenly, and
 * Toggle chooses between them by activeSelf.
 */
using UnityEngine;

public class CanvasView : MonoBehaviour
{
    public virtual void Activate(bool suddenly = false)
    {
        gameObject.SetActive(value: true);
    }

    public virtual void Deactivate(bool suddenly = false)
    {
        gameObject.SetActive(value: false);
    }

    public virtual void Toggle()
    {
        if (gameObject.activeSelf)
        {
            Deactivate();
        }
        else
        {
            Activate();
        }
    }
}
