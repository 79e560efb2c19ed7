/*
 * Static hook that forwards AttachScreenShare to an assigned connector and does nothing while none
 * is set.
 */
using UnityEngine;

public class OverLiveBridge : MonoBehaviour {
	#region IMPLEMENTATION
	public static IOverLiveBridgeConnector overLiveBridgeConnector;

	public static void AttachScreenShare(GameObject obj) {
		if (overLiveBridgeConnector != null) {
			overLiveBridgeConnector.AttachScreenShare(obj);
		}
	}
	#endregion
}
