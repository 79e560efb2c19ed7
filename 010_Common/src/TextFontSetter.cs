using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Applies a named font to whichever text component textType selects; the other references are
/// ignored.
/// </summary>
public class TextFontSetter : SharedFontListener
{
	[Header("References")]
	public TextType textType;

	public Text text;

	public TextMesh textMesh;

	public TextMeshProUGUI textMeshProUGUI;

	[Header("String")]
    public FontName fontName;

	public bool updateFont;

    // Auto-generate flag
    public bool updateReferences = true;

    // Unity OnValidate callback
    protected void OnValidate()
	{
		// Probes each component in turn, so with several present the last one found (TMP over
		// TextMesh over UI) decides textType.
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
					this.textType = TextType.UI;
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
					this.textType = TextType.TextMesh;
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
					this.textType = TextType.TMPUGUI;
				}

				// Update font
				UpdateSharedFont();
			}

			// Turn off flag
			updateReferences = false;
		}

		// If update font
		if (updateFont)
		{
			UpdateSharedFont();

			// Turn off flag
			updateFont = false;
		}
	}

	// SharedFontListener implementation
	public override void UpdateSharedFont()
	{
		// Legacy Text and TextMesh take the Font asset; TextMeshPro takes the TMP asset of the
		// same entry.
		switch (this.textType)
		{
			case TextType.UI:
				if (this.text != null)
				{
					this.text.font = 
						ColorsAndFontsManager.GetSharedFont(this.fontName);
				}
				break;
			case TextType.TextMesh:
				if (this.textMesh != null)
				{
					this.textMesh.font = 
						ColorsAndFontsManager.GetSharedFont(this.fontName);
				}
				break;
			
			case TextType.TMPUGUI:
				if (this.textMeshProUGUI != null)
				{
					this.textMeshProUGUI.font = 
						ColorsAndFontsManager.GetTMPSharedFont(this.fontName);
				}
				break;
		}
	}

    /// <summary>
    /// Subscribes to LanguageChanged, which fires after the manager swapped its table on
    /// LanguageWillChanged, so the refresh reads the new fonts.
    /// </summary>
    protected void Awake()
    {
        // Listen for LanguageChanged
        LanguagesManager.LanguageChanged += OnLanguageChanged;

        UpdateSharedFont();
    }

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
