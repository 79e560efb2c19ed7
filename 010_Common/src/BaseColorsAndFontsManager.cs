/*
 * Keeps shared colors, fonts and shadow settings in static lists keyed by enums, so any component
 * can look them up by name without holding a manager reference. A concrete subclass supplies the
 * data by overriding the four list hooks. Awake fills the color, font and shadow lists, and an
 * inspector toggle refills one list and pushes it to the listeners found in loaded scenes. A
 * language-will-change callback swaps the font list between the regular and Chinese sets, and the
 * static lookups return the first entry whose name matches.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[Serializable]
public abstract class BaseSharedColor<T> where T : Enum
{
    public T colorName;

    public Color color;

    //! Constructor
    public BaseSharedColor(T colorName, Color color)
    {
        this.colorName = colorName;
        this.color = color;
    }
}

[Serializable]
public abstract class BaseSharedFont<U> where U : Enum
{
    public U fontName;

    public Font font;

    public TMP_FontAsset tmpFont;

    //! Constructor
    public BaseSharedFont(U fontName, Font font, TMP_FontAsset tmpFont)
    {
        this.fontName = fontName;
        this.font = font;
        this.tmpFont = tmpFont;
    }
}

[Serializable]
public abstract class BaseSharedShadow<S> where S : Enum
{
    public S shadowName;

    public TrueShadowSettings trueShadowSettings;

    //! Constructor
    public BaseSharedShadow(S shadowName,
                            TrueShadowSettings trueShadowSettings)
    {
        this.shadowName = shadowName;
        this.trueShadowSettings = trueShadowSettings;
    }
}

/// <summary>
/// Static fields belong to each closed generic type, so lookups through one set of type arguments
/// see only the lists filled by a manager subclass with exactly those arguments; the color and font
/// setters must use the same three.
/// </summary>
public abstract class BaseColorsAndFontsManager<T, U, S> : MonoBehaviour
    where T : Enum
    where U : Enum
    where S : Enum
{
    // Store Shared Colors
    [SerializeField]
    protected static List<BaseSharedColor<T>> sharedColorsStatic = 
        new List<BaseSharedColor<T>>();

    // Color change broadcast
    public static Action SharedColorsChanged = () => {};

#region Inspector

    // Inspector fields

    [Header("Colors")]
    public bool updateColors;

    // Store Shared Fonts
    [SerializeField]
    protected static List<BaseSharedFont<U>> sharedFontsStatic = 
        new List<BaseSharedFont<U>>();

    // Font change broadcast
    public static Action SharedFontsChanged = () => {};

    [Header("Font")]
    public bool updateFonts;

    /// <summary>
    /// Read only when the language about to be applied is Chinese_Simplified; then true selects the
    /// Chinese font set and false keeps the regular one.
    /// </summary>
    [Header("Font Chinese")]
    public bool useChinaFonts;

    // Store Shared Chinese Fonts
    [SerializeField]
    protected static List<BaseSharedFont<U>> sharedFontsChineseStatic = 
        new List<BaseSharedFont<U>>();

    // Store Shared Shadows
    [SerializeField]
    protected static List<BaseSharedShadow<S>> sharedShadowsStatic = 
        new List<BaseSharedShadow<S>>();

    // Shadows change broadcast
    public static Action SharedShadowsChanged = () => {};

    [Header("Shadows")]
    public bool updateShadows;

#endregion

#region Serialize Methods

    /// <summary>
    /// Each hook refills one static list from the subclass's own data; the base calls them from
    /// Awake, OnValidate and OnLanguageWillChanged.
    /// </summary>
    protected abstract void UpdateStaticColorsList();

    protected abstract void UpdateStaticFontList();

    protected abstract void UpdateStaticFontListChinese();

    protected abstract void UpdateStaticShadowsList();

#endregion

#region Unity Methods

    /// <summary>
    /// The update bools act as one-shot inspector buttons: ticking one refreshes its list, pushes
    /// it to the listeners found in loaded scenes, and clears itself so the work runs once per
    /// tick.
    /// </summary>
    protected void OnValidate()
    {
        // Evaluate update colors
        if (updateColors)
        {
            UpdateStaticColorsList();

            // Force update SharedColors components ingame
            var sharedColorListeners = 
                FindObjectsOfType<SharedColorListener>();

            foreach(var listener in sharedColorListeners)
            {
                listener.UpdateSharedColor();
            }

            updateColors = false;
        }

        // Evaluate update Fonts
        if (updateFonts)
        {
            UpdateStaticFontList();

            // Force update SharedFonts components ingame
            var sharedFontListeners = 
                FindObjectsOfType<SharedFontListener>();

            foreach(var listener in sharedFontListeners)
            {
                listener.UpdateSharedFont();
            }

            updateFonts = false;
        }

        if (updateShadows)
        {
            UpdateStaticShadowsList();

            // Force update SharedShadows components ingame
            var sharedShadowListeners = 
                FindObjectsOfType<SharedShadowListener>();

            foreach(var listener in sharedShadowListeners)
            {
                listener.UpdateSharedShadow();
            }

            updateShadows = false;
        }
    }

    protected void Awake()
    {
        // Only the regular font list is loaded here; the Chinese list is installed only by
        // OnLanguageWillChanged.
        UpdateStaticColorsList();

        UpdateStaticFontList();

        UpdateStaticShadowsList();

        // Listen for LanguageChanged
        LanguagesManager.LanguageWillChanged += OnLanguageWillChanged;

        LanguagesManager.LanguageChanged += OnLanguageChanged;
    }

    /// <summary>
    /// The language events are static, so without this they would keep calling into a destroyed
    /// manager.
    /// </summary>
    protected void OnDestroy()
    {
        // Stop listening for LanguageChanged
        LanguagesManager.LanguageWillChanged -= OnLanguageWillChanged;

        LanguagesManager.LanguageChanged -= OnLanguageChanged;
    }

#endregion

#region Mixed Interface

    /// <summary>
    /// Only changes which list GetSharedFont reads and notifies no listener; the text setters
    /// re-read their fonts on LanguageChanged.
    /// </summary>
    protected void OnLanguageWillChanged(Language language)
    {
        // If is chinese language
        if (language == Language.Chinese_Simplified)
        {
            // Check if has to use China Fonts
            if (useChinaFonts)
            {
                UpdateStaticFontListChinese();
            }
            else
            {
                UpdateStaticFontList();
            }

        }
        else // Not chinese
        {
            UpdateStaticFontList();
        }
    }

    protected void OnLanguageChanged(Language language) { }

#endregion

    //! Returns Shared Color by ColorName
    public static Color GetSharedColor(T colorName)
    {
        foreach (var item in sharedColorsStatic)
        {
            // Equals is needed because == is not defined for a generic enum parameter; with
            // duplicate names the first entry in the list wins.
            if (item.colorName.Equals(colorName))
            {
                return item.color;
            }
        }

        // A missing name yields Color.clear, transparent black, so an unmatched graphic turns
        // invisible instead of failing.
        return Color.clear;
    }

	//! Returns Shared Font by FontName
	public static Font GetSharedFont(U fontName)
	{
		foreach (var item in sharedFontsStatic)
		{
			if (item.fontName.Equals(fontName))
			{
				return item.font;
			}
		}

		// An unmatched name returns null, which the setters assign straight to their text
		// component.
		return null;
	}

	//! Return TMP Shared Font by FontName
	public static TMP_FontAsset GetTMPSharedFont(U fontName)
	{
		foreach (var item in sharedFontsStatic)
		{
			if(item.fontName.Equals(fontName))
			{
				return item.tmpFont;
			}
		}

		return null;
	}

    public static TrueShadowSettings GetSharedShadow(S shadowName)
    {
        foreach (var item in sharedShadowsStatic)
        {
            if (item.shadowName.Equals(shadowName))
            {
                // A missing shadow name gets a freshly built settings object on each call, so this
                // method never returns null.
                return item.trueShadowSettings;
            }
        }

        // If not exists then return empty settings
        return new TrueShadowSettings();
    }
}
