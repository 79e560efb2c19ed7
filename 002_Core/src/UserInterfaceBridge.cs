/*
 * Lets code reach the app's UI through one static IUserInterfaceBridgeImplementation, assigned
 * elsewhere, which receives dialog, toast, notification, canvas and loader requests. Each static
 * method forwards its arguments unchanged when the slot is set. Otherwise dialogs and
 * notifications are dropped silently, GetMainCanvasHeight returns 0 and GetMainOverlayLoaderAsker
 * returns null. Most dialog methods come in pairs: one takes a title string first, the other takes
 * only text plus an optional DialogsStringKey title that defaults to None.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Abstract loader overlay returned by GetMainOverlayLoaderAsker. Subclasses supply the two request
/// methods and the four read-write properties.
/// </summary>
public abstract class OverlayLoaderAskerBase : MonoBehaviour
{
    public abstract void AskForLoader();
    public abstract void LoaderNotLongerNeeded();
    /// <summary>
    /// No range is enforced here; the subclass decides how Progress values are read.
    /// </summary>
    public abstract float Progress { get; set; }
    public abstract string LoadText { get; set; }
    public abstract Color BackgroundColor { get; set; }
    public abstract bool LoaderRotatorEnabled { get; set; }
}

public class UserInterfaceBridge {
  #region IMPLEMENTATION
	/// <summary>
	/// Null until code elsewhere assigns it. Each method checks it on every call, so assigning or
	/// clearing it later takes effect at once.
	/// </summary>
	public static IUserInterfaceBridgeImplementation userInterfaceBridgeImplementation;

	/// <summary>
	/// With two positional strings the first is the title here but the text in the next overload,
	/// so naming the arguments makes the intended overload clear.
	/// </summary>
	public static void OpenSimpleDialogPopUp(string title, string text, string buttonText = null, UnityAction onClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool buttonEnabled = true, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true) {
		if (userInterfaceBridgeImplementation != null) {
			userInterfaceBridgeImplementation.OpenSimpleDialogPopUp(title, text, buttonText, onClickEvent, suddenly, enableBackgoundButton, enableWaitingDots, buttonEnabled, enableSlider, sliderFunc, allowCloseOnClick);
		}
	}
	
	/// <summary>
	/// The title comes from titleStringKey rather than a string; it defaults to None, and the
	/// implementation decides how that is shown.
	/// </summary>
	public static void OpenSimpleDialogPopUp(string text, string buttonText = null, UnityAction onClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool buttonEnabled = true, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true, DialogsStringKey titleStringKey = DialogsStringKey.None) {
		if (userInterfaceBridgeImplementation != null) {
			userInterfaceBridgeImplementation.OpenSimpleDialogPopUp(text, buttonText, onClickEvent, suddenly, enableBackgoundButton, enableWaitingDots, buttonEnabled, enableSlider, sliderFunc, allowCloseOnClick, titleStringKey);
		}
	}

	/// <summary>
	/// Two-button form: buttonText goes with onClickEvent and leftButtonText with onLeftClickEvent.
	/// Unlike the single-button dialog it has no buttonEnabled parameter.
	/// </summary>
	public static void OpenSimpleDoubleDialogPopUp(string title, string text, string buttonText = null, UnityAction onClickEvent = null, string leftButtonText = null, UnityAction onLeftClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true) {
		if (userInterfaceBridgeImplementation != null) {
			userInterfaceBridgeImplementation.OpenSimpleDoubleDialogPopUp(title, text, buttonText, onClickEvent, leftButtonText, onLeftClickEvent, suddenly, enableBackgoundButton, enableWaitingDots, enableSlider, sliderFunc, allowCloseOnClick);
		}
	}
	
	/// <summary>
	/// The same two-button dialog with a DialogsStringKey title in place of a title string.
	/// </summary>
	public static void OpenSimpleDoubleDialogPopUp(string text, string buttonText = null, UnityAction onClickEvent = null, string leftButtonText = null, UnityAction onLeftClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true, DialogsStringKey titleStringKey = DialogsStringKey.None) {
		if (userInterfaceBridgeImplementation != null) {
			userInterfaceBridgeImplementation.OpenSimpleDoubleDialogPopUp(text, buttonText, onClickEvent, leftButtonText, onLeftClickEvent, suddenly, enableBackgoundButton, enableWaitingDots, enableSlider, sliderFunc, allowCloseOnClick, titleStringKey);
		}
	}

	/// <summary>
	/// Three-button form that adds middleButtonText and onMiddleClickEvent; the other parameters
	/// follow the two-button order.
	/// </summary>
	public static void OpenSimpleTripleDialogPopUp(string title, string text, string buttonText = null, UnityAction onClickEvent = null, string leftButtonText = null, UnityAction onLeftClickEvent = null, string middleButtonText = null, UnityAction onMiddleClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true) {
		if (userInterfaceBridgeImplementation != null) {
			userInterfaceBridgeImplementation.OpenSimpleTripleDialogPopUp(title, text, buttonText, onClickEvent, leftButtonText, onLeftClickEvent, middleButtonText, onMiddleClickEvent, suddenly, enableBackgoundButton, enableWaitingDots, enableSlider, sliderFunc, allowCloseOnClick);
		}
	}
	
	/// <summary>
	/// The same three-button dialog with a DialogsStringKey title in place of a title string.
	/// </summary>
	public static void OpenSimpleTripleDialogPopUp(string text, string buttonText = null, UnityAction onClickEvent = null, string leftButtonText = null, UnityAction onLeftClickEvent = null, string middleButtonText = null, UnityAction onMiddleClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true, DialogsStringKey titleStringKey = DialogsStringKey.None) {
		if (userInterfaceBridgeImplementation != null) {
			userInterfaceBridgeImplementation.OpenSimpleTripleDialogPopUp(text, buttonText, onClickEvent, leftButtonText, onLeftClickEvent, middleButtonText, onMiddleClickEvent, suddenly, enableBackgoundButton, enableWaitingDots, enableSlider, sliderFunc, allowCloseOnClick, titleStringKey);
		}
	}

	/// <summary>
	/// Input-field form in which both callbacks are UnityAction&lt;string&gt;. multiLineDimension,
	/// closeLeft and enableRightIfHasInput are passed through, and there is no allowCloseOnClick
	/// parameter.
	/// </summary>
	public static void OpenSimpleDoubleDialogPopUp_InputField(string title, string text, string buttonText = null, UnityAction<string> onClickEvent = null, string leftButtonText = null, UnityAction<string> onLeftClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, float multiLineDimension = 0f, bool closeLeft = false, bool enableRightIfHasInput = false) {
		if (userInterfaceBridgeImplementation != null) {
			userInterfaceBridgeImplementation.OpenSimpleDoubleDialogPopUp_InputField(title, text, buttonText, onClickEvent, leftButtonText, onLeftClickEvent, suddenly, enableBackgoundButton, enableWaitingDots, enableSlider, sliderFunc, multiLineDimension, closeLeft, enableRightIfHasInput);
		}
	}

	/// <summary>
	/// The same input-field dialog with a DialogsStringKey title in place of a title string.
	/// </summary>
	public static void OpenSimpleDoubleDialogPopUp_InputField(string text, string buttonText = null, UnityAction<string> onClickEvent = null, string leftButtonText = null, UnityAction<string> onLeftClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, float multiLineDimension = 0f, bool closeLeft = false, bool enableRightIfHasInput = false, DialogsStringKey titleStringKey = DialogsStringKey.None) {
		if (userInterfaceBridgeImplementation != null) {
			userInterfaceBridgeImplementation.OpenSimpleDoubleDialogPopUp_InputField(text, buttonText, onClickEvent, leftButtonText, onLeftClickEvent, suddenly, enableBackgoundButton, enableWaitingDots, enableSlider, sliderFunc, multiLineDimension, closeLeft, enableRightIfHasInput, titleStringKey);
		}
	}

	/// <summary>
	/// Forwards the text only and drops it when no implementation is set.
	/// </summary>
	public static void OpenSimpleTaostPopUp(string text) {
		if (userInterfaceBridgeImplementation != null) {
			userInterfaceBridgeImplementation.OpenSimpleTaostPopUp(text);
		}
	}

	/// <summary>
	/// Returns 0 with no implementation, so callers that divide by this height must handle zero.
	/// </summary>
	public static float GetMainCanvasHeight() {
		if (userInterfaceBridgeImplementation != null) {
			return userInterfaceBridgeImplementation.GetMainCanvasHeight();
		}
		return 0;
	}

	/// <summary>
	/// Returns null with no implementation, so callers must check the result before calling
	/// AskForLoader or setting its properties.
	/// </summary>
	public static OverlayLoaderAskerBase GetMainOverlayLoaderAsker(GameObject obj, bool arSecondaryLoader = false)
	{
		if (userInterfaceBridgeImplementation != null)
		{
			return userInterfaceBridgeImplementation.GetMainOverlayLoaderAsker(obj, arSecondaryLoader);
		}
		return null;
	}

	/// <summary>
	/// secondsOn is passed unchanged with no range check here, so zero or negative values reach the
	/// implementation as given.
	/// </summary>
	public static void AddNotification(string text, float secondsOn) {
        if (userInterfaceBridgeImplementation != null) {
			userInterfaceBridgeImplementation.AddNotification(text, secondsOn);
        }
    }
	#endregion
}
