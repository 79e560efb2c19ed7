/*
 * Static hook for opening an in-app browser. TryOpenInAppBrowser forwards to the assigned
 * implementation and returns false when none is set.
 */
using UnityEngine;

public class BrowserInAppBridge {

	#region IMPLEMENTATION
	public static IBrowserInAppBridgeImplementation browserInAppBridgeImplementation;

	public static bool TryOpenInAppBrowser(string url, string title) {
		if (browserInAppBridgeImplementation != null) {
			browserInAppBridgeImplementation.OpenInAppBrowserAction(url, title);
			return true;
		} else {
			return false;
		}
	}
	#endregion
}
