/*
 * Applies a shared font, picked by enum name, to whichever of a UI Text, TextMesh or
 * TextMeshProUGUI the textType field selects. OnValidate fills missing references from the same
 * GameObject once. Awake applies the font and subscribes to the static language-changed event.
 * Each language change or manager push re-reads the font, so a font-list swap made before that
 * event reaches the text.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BaseTextFontSetter<T, U, S> : SharedFontListener
    where T : Enum
    where U : Enum
    where S : Enum
{
    [Header("References")]
    public GraphicTextType textType;

    public Text text;

    public TextMesh textMesh;

    public TextMeshProUGUI textMeshProUGUI;

    [Header("String")]
    public U fontName;

    [InspectorButton("UpdateSharedFont", ButtonName = "Update")]
    public bool updateFont;

    // Auto-generate flag
    public bool updateReferences = true;

    protected void OnValidate()
    {
        // References are looked up once and the flag is then cleared. Lookups run in the order UI,
        // TextMesh, TMP, and each one found overwrites textType, so the last found wins; an object
        // holding only a TextMeshProUGUI ends with TMPUGUI.
        if (updateReferences)
        {
            // If ui text null
            if (this.text == null)
            {
                // Get UI Text reference
                this.text = GetComponent<Text>();

                // If ref found
                if (this.text != null)
                {
                    this.textType = GraphicTextType.UI;
                }

                // Update font
                UpdateSharedFont();
            }

            // If text mesh null
            if (this.textMesh == null)
            {
                // Get TextMesh reference
                this.textMesh = GetComponent<TextMesh>();

                // If ref found
                if (this.textMesh != null)
                {
                    this.textType = GraphicTextType.TextMesh;
                }

                // Update font
                UpdateSharedFont();
            }

            // If textmeshpro mesh null
            if (this.textMeshProUGUI == null)
            {
                // Get TMPUGUI reference
                this.textMeshProUGUI = GetComponent<TextMeshProUGUI>();

                // If ref found
                if (this.textMeshProUGUI != null)
                {
                    this.textType = GraphicTextType.TMPUGUI;
                }

                // Update font
                UpdateSharedFont();
            }

            // Turn off flag
            updateReferences = false;
        }
    }

    // SharedFontListener implementation
    public override void UpdateSharedFont()
    {
        // Only the component matching textType is touched; a null reference for that type skips
        // the update without error.
        switch (this.textType)
        {
            case GraphicTextType.UI:
                if (this.text != null)
                {
                    this.text.font = 
                        BaseColorsAndFontsManager<T, U, S>.GetSharedFont(
                            this.fontName);
                }
                break;
            case GraphicTextType.TextMesh:
                if (this.textMesh != null)
                {
                    this.textMesh.font = 
                        BaseColorsAndFontsManager<T, U, S>.GetSharedFont(
                            this.fontName);
                }
                break;

            case GraphicTextType.TMPUGUI:
                if (this.textMeshProUGUI != null)
                {
                    // TMP text needs a TMP_FontAsset, so this branch reads the tmpFont entry
                    // instead of the legacy Font.
                    this.textMeshProUGUI.font = 
                        BaseColorsAndFontsManager<T, U, S>.GetTMPSharedFont(
                            this.fontName);
                }
                break;
        }
    }

    protected void Awake()
    {
        // Listen for LanguageChanged
        LanguagesManager.LanguageChanged += OnLanguageChanged;

        UpdateSharedFont();
    }

    /// <summary>
    /// The event is static, so removing the handler stops it from calling into a destroyed
    /// component.
    /// </summary>
    protected void OnDestroy()
    {
        // Stop listening for LanguageChanged
        LanguagesManager.LanguageChanged -= OnLanguageChanged;
    }

    // OnLanguageChanged
    void OnLanguageChanged(Language language)
    {
        UpdateSharedFont();
    }
}
