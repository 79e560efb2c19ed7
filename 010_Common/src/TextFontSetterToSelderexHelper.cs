/*
 * Moves a text object from legacy UI Text and TextFontSetter to TextMeshProUGUI and
 * SelderexTextFontSetter. ReplaceLegacyText copies the legacy text, size and color into saved
 * fields, then removes the old Text. It then calls ConvertToTmpAndSelderexFont, which writes those
 * values into a TMP text, maps the old font name to a Selderex one and removes the old setter.
 * Last, the helper removes itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class TextFontSetterToSelderexHelper : MonoBehaviour
{
    /// <summary>
    /// FormerlySerializedAs lets values saved under the earlier field names load into these fields.
    /// </summary>
    [FormerlySerializedAs("dsadsadsa")]
    public string savedText;
    [FormerlySerializedAs("fontsize")]
    public float savedFontSize;
    [FormerlySerializedAs("co")]
    public Color savedColor = Color.white; 

    public bool updateText = true;

    void OnValidate()
    {
    }

    public void ReplaceLegacyText()
    {
        Text text = GetComponent<Text>();
        if (text != null)
        {
            savedText = text.text;
            
            savedFontSize = text.fontSize;

            savedColor = text.color;

            // The legacy Text is removed at once because a GameObject can hold only one Graphic;
            // otherwise the TextMeshProUGUI added later could not be attached.
            DestroyImmediate(text);

            ConvertToTmpAndSelderexFont();

            // Removes this helper immediately; nothing should touch its members after this call.
            DestroyImmediate(this);

        }
    }

    /// <summary>
    /// Converts the legacy font setter into the Selderex one; a TextFontSetter must be present, as its
    /// fontName is read without a check.
    /// </summary>
    public void ConvertToTmpAndSelderexFont()
    {
        // With updateText off, the existing text is left as it is and only the font setter is
        // swapped.
        if (updateText)
        {
            TMP_Text text = GetComponent<TMP_Text>();

            if (text == null)
            {
                text = gameObject.AddComponent<TextMeshProUGUI>();
            }
            text.text = savedText;
            text.fontSize = savedFontSize;
            text.color = savedColor;
        }


        var txtFont = GetComponent<TextFontSetter>();

        var selderexFontSetter = GetComponent<SelderexTextFontSetter>();
        if (selderexFontSetter == null)
        {
            selderexFontSetter = gameObject.AddComponent<SelderexTextFontSetter>();
        }

        // Font names not listed leave the Selderex setter's fontName unchanged.
        switch (txtFont.fontName)
        {
            // Several legacy names map onto one Selderex name: Font1SemiBold, Font1Bold,
            // RobotoBold and New_Main_Bold all become Main_Shadow_Bold.
            case FontName.Font1SemiBold:
            selderexFontSetter.fontName = SelderexFontName.Main_Shadow_Bold;
            break;

            case FontName.Font1Bold:
            selderexFontSetter.fontName = SelderexFontName.Main_Shadow_Bold;
            break;

            case FontName.Roboto:
            selderexFontSetter.fontName = SelderexFontName.Main_Shadow_Med;
            break;

            case FontName.RobotoBold:
            selderexFontSetter.fontName = SelderexFontName.Main_Shadow_Bold;
            break;

            case FontName.RobotoReg:
            selderexFontSetter.fontName = SelderexFontName.Main_Shadow_Reg;
            break;

            case FontName.New_Main_Light:
            selderexFontSetter.fontName = SelderexFontName.Main_Shadow_Light;
            break;

            case FontName.New_Main_Reg:
            selderexFontSetter.fontName = SelderexFontName.Main_Shadow_Reg;
            break;

            case FontName.New_Main_Med:
            selderexFontSetter.fontName = SelderexFontName.Main_Shadow_Med;
            break;

            case FontName.New_Main_Bold:
            selderexFontSetter.fontName = SelderexFontName.Main_Shadow_Bold;
            break;
        }


        // Removed only after the switch above has read its fontName.
        DestroyImmediate(txtFont);
    }


}
