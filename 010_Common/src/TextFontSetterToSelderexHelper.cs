using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class TextFontSetterToSelderexHelper : MonoBehaviour
{
    public string dsadsadsa;
    public float fontsize;
    public Color co = Color.white; 

    public bool updateText = true;

    void OnValidate()
    {
    }

    /// <summary>
    /// Saves text, size and colour before removing the legacy Text, since the replacement TMP
    /// component needs them and both cannot share one object.
    /// </summary>
    public void doitadssad324324234324()
    {
        Text text = GetComponent<Text>();
        if (text != null)
        {
            dsadsadsa = text.text;
            
            fontsize = text.fontSize;

            co = text.color;

            DestroyImmediate(text);

            doitadssad();

            DestroyImmediate(this);

        }
    }

    /// <summary>
    /// Converts the legacy font setter into the Selderex one; a TextFontSetter must be present, as its
    /// fontName is read without a check.
    /// </summary>
    public void doitadssad()
    {
        if (updateText)
        {
            TMP_Text text = GetComponent<TMP_Text>();

            if (text == null)
            {
                text = gameObject.AddComponent<TextMeshProUGUI>();
            }
            text.text = dsadsadsa;
            text.fontSize = fontsize;
            text.color = co;
        }


        var txtFont = GetComponent<TextFontSetter>();

        var tmtmt = GetComponent<SelderexTextFontSetter>();
        if (tmtmt == null)
        {
            tmtmt = gameObject.AddComponent<SelderexTextFontSetter>();
        }

        // Font names not listed leave the Selderex setter's fontName unchanged.
        switch (txtFont.fontName)
        {
            case FontName.Font1SemiBold:
            tmtmt.fontName = SelderexFontName.Main_Shadow_Bold;
            break;

            case FontName.Font1Bold:
            tmtmt.fontName = SelderexFontName.Main_Shadow_Bold;
            break;

            case FontName.Roboto:
            tmtmt.fontName = SelderexFontName.Main_Shadow_Med;
            break;

            case FontName.RobotoBold:
            tmtmt.fontName = SelderexFontName.Main_Shadow_Bold;
            break;

            case FontName.RobotoReg:
            tmtmt.fontName = SelderexFontName.Main_Shadow_Reg;
            break;

            case FontName.New_Main_Light:
            tmtmt.fontName = SelderexFontName.Main_Shadow_Light;
            break;

            case FontName.New_Main_Reg:
            tmtmt.fontName = SelderexFontName.Main_Shadow_Reg;
            break;

            case FontName.New_Main_Med:
            tmtmt.fontName = SelderexFontName.Main_Shadow_Med;
            break;

            case FontName.New_Main_Bold:
            tmtmt.fontName = SelderexFontName.Main_Shadow_Bold;
            break;
        }


        // Removes the legacy setter last, after its font name has been read.
        DestroyImmediate(txtFont);
    }


}
