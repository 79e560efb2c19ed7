using LorlaRo.Common;
using UnityEngine;

/// <summary>
/// Opens its URL when the object is clicked on screen.
/// </summary>
public class TouchableOpenUrlBehaviour : TouchTrigger
{
    public bool useUrl;
    public string url;

    protected override void OneClick()
    {
        base.OneClick();
        if (useUrl && !string.IsNullOrEmpty(url))
            Application.OpenURL(url);
    }
}
