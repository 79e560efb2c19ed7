/*
 * Stands in for an on-screen dialog system by recording each requested dialog as data and logging
 * it, so dialogs can be answered from code. Every public Open overload funnels into Open, which
 * fills a Dialog with one to three label and callback pairs. PressButton then finds the newest
 * dialog still open, closes it and runs the callback that matches the pressed label, passing the
 * typed input. Parameterless callbacks are wrapped by NoInput, so every button shares one
 * string-taking signature. OnDestroy clears the static slots only while they still point at this
 * instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The plainest dialog system behind UserInterfaceBridge: every dialog is kept (title, text,
/// buttons) and logged, toasts and notifications are only logged; a dialog stays open until one of
/// its buttons is pressed through PressButton, which closes it and runs that button's callback.
/// Registers itself as the bridge implementation in Awake and survives scene loads.
/// </summary>
public class SimpleUserInterfaceBridge : MonoBehaviour, IUserInterfaceBridgeImplementation
{
    /// <summary>
    /// One shown dialog. Buttons are in the order the dialog lists them: main, left, middle.
    /// </summary>
    public class Dialog
    {
        public string title;
        public string text;
        public List<string> buttons = new List<string>();
        /// <summary>
        /// Parallel to buttons: the callback at index i belongs to the label at index i, and it may
        /// be null.
        /// </summary>
        public List<UnityAction<string>> callbacks = new List<UnityAction<string>>();
        /// <summary>
        /// Starts true and is set false only by PressButton; closed dialogs stay in the list, and
        /// OpenDialog skips them.
        /// </summary>
        public bool isOpen = true;
    }

    /// <summary>
    /// The instance whose Awake ran last; a later instance replaces it rather than being destroyed.
    /// </summary>
    public static SimpleUserInterfaceBridge main;

    [Header("Dialogs")]
    public List<Dialog> dialogs = new List<Dialog>();

    /// <summary>
    /// Returned as is by GetMainCanvasHeight; nothing here measures a canvas.
    /// </summary>
    public float mainCanvasHeight = 1920;

    protected void Awake()
    {
        main = this;
        // Detached first, because DontDestroyOnLoad applies only to root objects.
        transform.SetParent(null);
        DontDestroyOnLoad(this);
        UserInterfaceBridge.userInterfaceBridgeImplementation = this;
    }

    protected void OnDestroy()
    {
        if (main == this)
        {
            main = null;
        }
        // Compared through the interface, so only this instance's own registration is cleared and
        // a bridge installed later by another component stays.
        if (UserInterfaceBridge.userInterfaceBridgeImplementation == (IUserInterfaceBridgeImplementation)this)
        {
            UserInterfaceBridge.userInterfaceBridgeImplementation = null;
        }
    }

    /// <summary>
    /// The last dialog still open, or null.
    /// </summary>
    public Dialog OpenDialog
    {
        get
        {
            // Walks from the end so the newest open dialog wins: with A closed, B open and C open,
            // it returns C.
            for (int i = dialogs.Count - 1; i >= 0; i--)
            {
                if (dialogs[i].isOpen)
                {
                    return dialogs[i];
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Presses the button with that label on the last open dialog (input is what was typed in an
    /// input-field dialog); false when no open dialog has such a button.
    /// </summary>
    public bool PressButton(string buttonText, string input = "")
    {
        Dialog dialog = OpenDialog;
        // Labels must match exactly; if two buttons share a label, IndexOf below picks the first
        // one's callback.
        if (dialog == null || !dialog.buttons.Contains(buttonText))
        {
            return false;
        }
        // Closed before the callback runs, so a dialog opened by the callback becomes the
        // OpenDialog, and a press made inside the callback does not land on this dialog.
        dialog.isOpen = false;
        Debug.Log("[Dialog] pressed \"" + buttonText + "\" on \"" + dialog.title + "\"");
        UnityAction<string> callback = dialog.callbacks[dialog.buttons.IndexOf(buttonText)];
        if (callback != null)
        {
            callback(input);
        }
        return true;
    }

    protected string Title(DialogsStringKey titleStringKey)
    {
        // With no key or no strings manager, the title is empty rather than the key's name.
        if (titleStringKey == DialogsStringKey.None || LocalizedStringsManager.main == null)
        {
            return "";
        }
        // When the lookup returns null, the key's enum name becomes the title.
        return LocalizedStringsManager.main.GetString(DialogsStringKeyData.GetOneNew(this, titleStringKey)) ?? titleStringKey.ToString();
    }

    protected static UnityAction<string> NoInput(UnityAction action)
    {
        if (action == null)
        {
            return null;
        }
        // The typed input is discarded. A null action stays null, so PressButton skips the call
        // but still closes the dialog.
        return (s) => action();
    }

    /// <summary>
    /// Keeps and logs a dialog; a button with no label is shown as "OK" (main), "Cancel" (left)
    /// or "Other" (middle).
    /// </summary>
    protected void Open(string title, string text, string buttonText, UnityAction<string> onClick, string leftButtonText, UnityAction<string> onLeftClick, string middleButtonText, UnityAction<string> onMiddleClick, int buttonCount)
    {
        Dialog dialog = new Dialog();
        dialog.title = title ?? "";
        dialog.text = text ?? "";
        // Each slot has a fixed default, so a double dialog with no labels gets "OK" and "Cancel".
        string[] labels = { buttonText ?? "OK", leftButtonText ?? "Cancel", middleButtonText ?? "Other" };
        UnityAction<string>[] actions = { onClick, onLeftClick, onMiddleClick };
        // Only the first buttonCount entries are kept: 1 keeps main, 2 adds left, 3 adds middle.
        // With 0 there is no button to press, so the dialog stays open and is hidden from
        // OpenDialog only while a newer open dialog exists.
        for (int i = 0; i < buttonCount; i++)
        {
            dialog.buttons.Add(labels[i]);
            dialog.callbacks.Add(actions[i]);
        }
        dialogs.Add(dialog);
        Debug.Log("[Dialog] \"" + dialog.title + "\": " + dialog.text + " [" + string.Join(" | ", dialog.buttons) + "]");
    }

    public void OpenSimpleDialogPopUp(string title, string text, string buttonText = null, UnityAction onClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool buttonEnabled = true, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true)
    {
        // buttonEnabled false gives a dialog with no buttons (count 0).
        Open(title, text, buttonText, NoInput(onClickEvent), null, null, null, null, buttonEnabled ? 1 : 0);
    }

    public void OpenSimpleDialogPopUp(string text, string buttonText = null, UnityAction onClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool buttonEnabled = true, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true, DialogsStringKey titleStringKey = DialogsStringKey.None)
    {
        // The title comes from titleStringKey through Title, so the default None gives an empty
        // title.
        Open(Title(titleStringKey), text, buttonText, NoInput(onClickEvent), null, null, null, null, buttonEnabled ? 1 : 0);
    }

    public void OpenSimpleDoubleDialogPopUp(string title, string text, string buttonText = null, UnityAction onClickEvent = null, string leftButtonText = null, UnityAction onLeftClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true)
    {
        // Always two buttons, whatever labels are passed.
        Open(title, text, buttonText, NoInput(onClickEvent), leftButtonText, NoInput(onLeftClickEvent), null, null, 2);
    }

    public void OpenSimpleDoubleDialogPopUp(string text, string buttonText = null, UnityAction onClickEvent = null, string leftButtonText = null, UnityAction onLeftClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true, DialogsStringKey titleStringKey = DialogsStringKey.None)
    {
        Open(Title(titleStringKey), text, buttonText, NoInput(onClickEvent), leftButtonText, NoInput(onLeftClickEvent), null, null, 2);
    }

    public void OpenSimpleTripleDialogPopUp(string title, string text, string buttonText = null, UnityAction onClickEvent = null, string leftButtonText = null, UnityAction onLeftClickEvent = null, string middleButtonText = null, UnityAction onMiddleClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true)
    {
        Open(title, text, buttonText, NoInput(onClickEvent), leftButtonText, NoInput(onLeftClickEvent), middleButtonText, NoInput(onMiddleClickEvent), 3);
    }

    public void OpenSimpleTripleDialogPopUp(string text, string buttonText = null, UnityAction onClickEvent = null, string leftButtonText = null, UnityAction onLeftClickEvent = null, string middleButtonText = null, UnityAction onMiddleClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, bool allowCloseOnClick = true, DialogsStringKey titleStringKey = DialogsStringKey.None)
    {
        Open(Title(titleStringKey), text, buttonText, NoInput(onClickEvent), leftButtonText, NoInput(onLeftClickEvent), middleButtonText, NoInput(onMiddleClickEvent), 3);
    }

    public void OpenSimpleDoubleDialogPopUp_InputField(string title, string text, string buttonText = null, UnityAction<string> onClickEvent = null, string leftButtonText = null, UnityAction<string> onLeftClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, float multiLineDimension = 0, bool closeLeft = false, bool enableRightIfHasInput = false)
    {
        // These callbacks take the string directly, so the input given to PressButton reaches them
        // unchanged.
        Open(title, text, buttonText, onClickEvent, leftButtonText, onLeftClickEvent, null, null, 2);
    }

    public void OpenSimpleDoubleDialogPopUp_InputField(string text, string buttonText = null, UnityAction<string> onClickEvent = null, string leftButtonText = null, UnityAction<string> onLeftClickEvent = null, bool suddenly = false, bool enableBackgoundButton = false, bool enableWaitingDots = false, bool enableSlider = false, Func<float> sliderFunc = null, float multiLineDimension = 0, bool closeLeft = false, bool enableRightIfHasInput = false, DialogsStringKey titleStringKey = DialogsStringKey.None)
    {
        Open(Title(titleStringKey), text, buttonText, onClickEvent, leftButtonText, onLeftClickEvent, null, null, 2);
    }

    public void OpenSimpleTaostPopUp(string text)
    {
        Debug.Log("[Toast] " + text);
    }

    public float GetMainCanvasHeight()
    {
        return mainCanvasHeight;
    }

    /// <summary>
    /// The loader component on the asking object (added on first use).
    /// </summary>
    public OverlayLoaderAskerBase GetMainOverlayLoaderAsker(GameObject obj, bool arSecondaryLoader = false)
    {
        // GetOrAddComponent reuses a SimpleOverlayLoaderAsker already on obj or adds one, so
        // repeated calls for the same object share one loader.
        return obj.GetOrAddComponent<SimpleOverlayLoaderAsker>();
    }

    public void AddNotification(string text, float secondsOn)
    {
        Debug.Log("[Notification " + secondsOn + " s] " + text);
    }
}

/// <summary>
/// The overlay loader of SimpleUserInterfaceBridge: keeps whether it is asked for and the
/// progress, text, colour and rotator it is given.
/// </summary>
public class SimpleOverlayLoaderAsker : OverlayLoaderAskerBase
{
    /// <summary>
    /// Set by AskForLoader and cleared by LoaderNotLongerNeeded. The calls are not counted, so one
    /// LoaderNotLongerNeeded clears it after any number of asks.
    /// </summary>
    public bool isShown;

    /// <summary>
    /// Serialized so the stored values show in the inspector; the properties below only read and
    /// write them, with no range check on progress.
    /// </summary>
    [SerializeField] float progress;
    [SerializeField] string loadText = "";
    [SerializeField] Color backgroundColor = Color.black;
    [SerializeField] bool loaderRotatorEnabled = true;

    public override void AskForLoader()
    {
        isShown = true;
    }

    public override void LoaderNotLongerNeeded()
    {
        isShown = false;
    }

    public override float Progress { get { return progress; } set { progress = value; } }
    public override string LoadText { get { return loadText; } set { loadText = value; } }
    public override Color BackgroundColor { get { return backgroundColor; } set { backgroundColor = value; } }
    public override bool LoaderRotatorEnabled { get { return loaderRotatorEnabled; } set { loaderRotatorEnabled = value; } }
}
