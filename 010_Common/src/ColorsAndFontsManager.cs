using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

[Serializable]
public struct SharedColor
{
    public ColorName colorName;

    public Color color;

    //! Constructor
    public SharedColor(ColorName colorName, Color color)
    {
        this.colorName = colorName;
        this.color = color;
    }
}

[Serializable]
public struct SharedFont
{
    public FontName fontName;

    public Font font;

    public TMP_FontAsset tmpFont;

    //! Constructor
    public SharedFont(FontName fontName, Font font, TMP_FontAsset tmpFont)
    {
        this.fontName = fontName;
        this.font = font;
        this.tmpFont = tmpFont;
    }
}

/// <summary>
/// Non-generic manager with colour and font tables only; its statics are separate from those of the
/// generic base.
/// </summary>
public class ColorsAndFontsManager : MonoBehaviour
{
    // ColorsAndFonts Central Instance
    public static ColorsAndFontsManager main;

#region Stores

    // Shared Colors Marsrket
    [Header("Colors")]
    [SerializeField]
    private List<SharedColor> sharedColors = new List<SharedColor>();

    // Static Colors Store
    [SerializeField]
    static List<SharedColor> sharedColorsStatic = new List<SharedColor>();

    // Shared Fonts Market
    [Header("Font")]
    [SerializeField]
    List<SharedFont> sharedFonts = new List<SharedFont>();

    // Shared Fonts Chinese Market
    [SerializeField]
    List<SharedFont> sharedFontsChinese = new List<SharedFont>();

    // Static Fonts Store
    [SerializeField]
    static List<SharedFont> sharedFontsStatic = new List<SharedFont>();
#endregion

#region Inspector

    // Manual Udate Shared Colors
    public bool updateColors;

    // Manual Udate Fonts
    public bool updateFonts;

    // Use chinese language
    [Header("Chinese")]
    public bool useChinaFonts;

#endregion

#region Change Broadcasting

    // Color change broadcast
    public static Action SharedColorsChanged = () => {};

    // Font change broadcast
    public static Action SharedFontsChanged = () => {};
#endregion

#region Unity Methods

    void OnValidate()
    {
        // Evaluate update colors
        if (updateColors)
        {
            // Assigns the list itself, so later inspector edits to sharedColors show up in lookups
            // without another update.
            sharedColorsStatic = sharedColors;

            // Force update SharedColors components ingame
            var sharedColorListeners = 
                FindObjectsOfType<SharedColorListener>();

            foreach (var item in sharedColorListeners)
            {
                item.UpdateSharedColor();
            }

            updateColors = false;
        }

        // Evaluate update Fonts
        if (updateFonts)
        {
            sharedFontsStatic = sharedFonts;

            // Force update SharedFonts components ingame
            var sharedFontListeners = 
                FindObjectsOfType<SharedFontListener>();

            foreach (var item in sharedFontListeners)
            {
                item.UpdateSharedFont();
            }

            updateFonts = false;
        }
    }

    void Awake()
    {
        main = this;

        // Init statics
        sharedColorsStatic = sharedColors;
        // Fonts are copied, unlike colours, so edits to sharedFonts need an update or language
        // switch to take effect.
        sharedFontsStatic = new List<SharedFont>(sharedFonts);

        // Listen for LanguageChanged
        LanguagesManager.LanguageWillChanged += OnLanguageWillChanged;

        LanguagesManager.LanguageChanged += OnLanguageChanged;
    }

    void OnDestroy()
    {
        // Stop listening for LanguageChanged
        LanguagesManager.LanguageWillChanged -= OnLanguageWillChanged;

        LanguagesManager.LanguageChanged -= OnLanguageChanged;
    }

#endregion

#region Mixed Interface

    protected void OnLanguageWillChanged(Language language)
    {
        // If is chinese language
        if (language == Language.Chinese_Simplified)
        {
            // Check if has to use China Fonts
            if (useChinaFonts)
            {
                // An empty Chinese list makes every lookup fall through to the fallback below,
                // which then returns null too.
                sharedFontsStatic = 
                    new List<SharedFont>(sharedFontsChinese);
            }
            else
            {
                sharedFontsStatic = new List<SharedFont>(sharedFonts);
            }

        }
        else // Not chinese
        {
            sharedFontsStatic = 
                new List<SharedFont>(sharedFonts);
        }
    }

    protected void OnLanguageChanged(Language language) { }

#endregion

	//! Returns Shared Color by ColorName
	public static Color GetSharedColor(ColorName colorName)
	{
		foreach (var item in sharedColorsStatic)
		{
			if (item.colorName == colorName)
			{
				return item.color;
			}
		}

		return Color.clear;
	}

	//! Returns Shared Font by FontName
	public static Font GetSharedFont(FontName fontName)
	{
		// Try get main font
		foreach (var item in sharedFontsStatic)
		{
			if (item.fontName == fontName)
			{
				return item.font;
			}
		}

		// If chinese then Chinese language then search for specific font
		if (fontName != FontName.New_Main_Reg &&
		    LanguagesManager.main != null &&
		    LanguagesManager.main.ActualLanguage == 
		    Language.Chinese_Simplified)
		{
			// If specific font not found get main fallback
			return GetSharedFont(FontName.New_Main_Reg);
		}

		return null;
	}

	//! Return TMP Shared Font by FontName
	public static TMP_FontAsset GetTMPSharedFont(FontName fontName)
	{
		// Try get main font
		foreach (var item in sharedFontsStatic)
		{
			if(item.fontName == fontName)
			{
				return item.tmpFont;
			}
		}

		// If chinese then Chinese language then search for specific font
		if (fontName != FontName.New_Main_Reg &&
		    LanguagesManager.main != null &&
		    LanguagesManager.main.ActualLanguage == 
		    Language.Chinese_Simplified)
		{
			// If specific font not found get main fallback
			return GetTMPSharedFont(FontName.New_Main_Reg);
		}

		return null;
	}
}
