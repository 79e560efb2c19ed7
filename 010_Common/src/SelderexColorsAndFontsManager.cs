using System.Collections.Generic;
using TMPro;
using UnityEngine;

[System.Serializable]
public class SelderexSharedColor : BaseSharedColor<SelderexColorName> 
{
	//! Constructor
	public SelderexSharedColor(SelderexColorName colorName, Color color) : 
	base(colorName, color){}
}

[System.Serializable]
public class SelderexSharedFont : BaseSharedFont<SelderexFontName> 
{
	//! Constructor
	public SelderexSharedFont(SelderexFontName fontName, Font font, TMP_FontAsset tmpFont) : 
	base(fontName, font, tmpFont){}
}

[System.Serializable]
public class SelderexSharedShadow : BaseSharedShadow<SelderexShadowName> 
{
    //! Constructor
    public SelderexSharedShadow(SelderexShadowName shadowName,
                            TrueShadowSettings trueShadowSettings) : 
    base(shadowName, trueShadowSettings){}
}

/// <summary>
/// Concrete manager whose inspector lists feed the base class's static tables.
/// </summary>
public class SelderexColorsAndFontsManager : 
    BaseColorsAndFontsManager<SelderexColorName, SelderexFontName, SelderexShadowName>
{
    public static SelderexColorsAndFontsManager main;

#region Inspector
    // Inspector fields

    // Shared Colors Marsrket
    [Header("Selderex Colors")]
    [SerializeField]
    protected List<SelderexSharedColor> sharedColors = new List<SelderexSharedColor>();

    // Shared Fonts Market
    [Header("Selderex Fonts")]
    [SerializeField]
    protected List<SelderexSharedFont> sharedFonts = new List<SelderexSharedFont>();

    // Shared Fonts Chinese Market
    [Header("Selderex Fonts Chinese")]
    [SerializeField]
    protected List<SelderexSharedFont> sharedFontsChinese = new List<SelderexSharedFont>();

    // Shared Shadow Market
    [Header("Selderex Shadows")]
    [SerializeField]
    protected List<SelderexSharedShadow> sharedShadows = 
        new List<SelderexSharedShadow>();
#endregion

#region Unity Methods

    /// <summary>
    /// Keeps the first instance across scenes; duplicates destroy their object and return before
    /// base.Awake so they never overwrite the tables.
    /// </summary>
    protected void Awake()
    {
        // Check if existing instance of this manager exists.
        if (main == null)
        {
            //if not, set instance to this
            main = this;

            // Reset transform to root parent
            transform.SetParent(null);

            //And don't destroy this object when we load a new scene
            DontDestroyOnLoad(this);
        }
        //If instance already exists:
        else
        {
            //Then destroy this. This enforces our singleton pattern, 
            // meaning there can only ever be one instance of this manager.
            Destroy(gameObject);
            return;
        }

        base.Awake();
    }

#endregion

#region BaseColsAndFontsManager Implementation

    /// <summary>
    /// Copies the list, so later inspector edits need the update flag to reach lookups.
    /// </summary>
    protected override void UpdateStaticColorsList()
    {
        sharedColorsStatic = 
            new List<BaseSharedColor<SelderexColorName>>(sharedColors);
    }

    protected override void UpdateStaticFontList()
    {
        sharedFontsStatic = 
            new List<BaseSharedFont<SelderexFontName>>(sharedFonts);
    }

    /// <summary>
    /// Replaces the main font table; switching away from Chinese restores it from sharedFonts.
    /// </summary>
    protected override void UpdateStaticFontListChinese()
    {
        sharedFontsStatic = 
            new List<BaseSharedFont<SelderexFontName>>(
                sharedFontsChinese);
    }

    protected override void UpdateStaticShadowsList()
    {
        sharedShadowsStatic = 
            new List<BaseSharedShadow<SelderexShadowName>>(
                sharedShadows);
    }

#endregion
}
