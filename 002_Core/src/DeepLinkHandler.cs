/*
 * Abstract deep-link dispatcher whose static helper forwards a URL to the Main handler.
 */
using LorlaRo.Common;
using UnityEngine;

public abstract class DeepLinkHandler : SingletonOver<DeepLinkHandler>
{
    public static string DEEP_LINK_INTERNAL_KEY = "SelderexInternalLink";

    public abstract void ExecuteLink(string url, DeepLinkType deepLinkType);

    public static bool ExecuteLinkOnMainHandler(string url, DeepLinkType deepLinkType)
    {
        // Returns false when Main is null, leaving the link unhandled.
        if (Main != null)
        {
            Main.ExecuteLink(url, deepLinkType);
            return true;
        }
        return false;
    }
}
