/*
 * Static hooks for several login providers, each slot filled by code outside this class. Each
 * Execute method is a coroutine that yields to the provider's own coroutine when its slot is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginBridge {

	#region IMPLEMENTATION
	public static IFacebookLoginBridgeImplementation facebookLoginBridgeImplementation;
	public static IWeChatLoginBridgeImplementation weChatLoginBridgeImplementation;
	public static IAppleLoginBridgeImplementation appleLoginBridgeImplementation;
	public static IGoogleLoginBridgeImplementation googleLoginBridgeImplementation;
	public static IMetamaskLoginBridgeImplementation metamaskLoginBridgeImplementation;

	/// <summary>
	/// As an iterator, this checks for null on the first MoveNext, not at the call, so a slot
	/// assigned before the coroutine starts is still used. With no implementation the coroutine
	/// ends at once and callback is never invoked.
	/// </summary>
	public static IEnumerator ExecuteFacebookLogin(System.Action<string> callback) {
		if (facebookLoginBridgeImplementation != null) {
			// Under Unity's StartCoroutine, yielding an IEnumerator runs it to completion before
			// this coroutine continues.
			yield return facebookLoginBridgeImplementation.ExecuteFacebookLogin(callback);
		}
	}
	
	/// <summary>
	/// Both callbacks go to the implementation unchanged; neither fires here when the slot is null.
	/// </summary>
	public static IEnumerator ExecuteWeChatLogin(System.Action<string> callback, System.Action<string> callbackError) {
		if (weChatLoginBridgeImplementation != null) {
			yield return weChatLoginBridgeImplementation.ExecuteWeChatLogin(callback, callbackError);
		}
	}

	public static IEnumerator ExecuteAppleLogin(System.Action<string, string, string> callback) {
		if (appleLoginBridgeImplementation != null) {
			yield return appleLoginBridgeImplementation.ExecuteAppleLogin(callback);
		}
	}

	public static IEnumerator ExecuteGoogleLogin(System.Action<string> callback) {
		if (googleLoginBridgeImplementation != null) {
			yield return googleLoginBridgeImplementation.ExecuteGoogleLogin(callback);
		}
	}

	/// <summary>
	/// onSuccessfulLogin goes to the implementation unchanged; the meaning of its four arguments is
	/// set there.
	/// </summary>
	public static IEnumerator ExecuteMetamaskLogin(System.Action<string, string, string, bool> onSuccessfulLogin) {
		if (metamaskLoginBridgeImplementation != null) {
			yield return metamaskLoginBridgeImplementation.ExecuteMetamaskLogin(onSuccessfulLogin);
		}
	}
	#endregion
}
