/*
 * Static hook that forwards two calls to an assigned poapConnector. While none is set,
 * TryAskPoapInfo returns false and AttachPoapTouchListener does nothing.
 */
using UnityEngine;

public class PoapBridge {

	#region IMPLEMENTATION
	public static IPoapConnector poapConnector;

	public static bool TryAskPoapInfo(GameObject obj) {
		if (poapConnector != null) {
			poapConnector.AskPoapInfo(obj);
			return true;
		} else {
			return false;
		}
	}

	public static void AttachPoapTouchListener(GameObject obj) {
		if (poapConnector != null) {
			poapConnector.AttachPoapTouchListener(obj);
		}
	}
	#endregion
}
