/*
 * Base for components that react whenever MarkerManager's found count is set to zero or to a
 * nonzero value. It is subscribed to those static events from Awake until destroy.
 */
using UnityEngine;

public abstract class MarkerAmountListener : MonoBehaviour
{
    protected void Awake()
    {
        MarkerManager.ZeroMarkerFounds += OnZeroMarkerFounds;
        MarkerManager.NotZeroMarkerFounds += OnNotZeroMarkerFounds;
    }

    protected void OnDestroy()
    {
        MarkerManager.ZeroMarkerFounds -= OnZeroMarkerFounds;
        MarkerManager.NotZeroMarkerFounds -= OnNotZeroMarkerFounds;
    }

    protected abstract void OnZeroMarkerFounds();
    protected abstract void OnNotZeroMarkerFounds();
}
