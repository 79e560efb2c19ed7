using UnityEngine;

/// <summary>
/// Closed type so Unity can attach it; reads fonts from SelderexColorsAndFontsManager's tables.
/// </summary>
public class SelderexTextFontSetter : BaseTextFontSetter<SelderexColorName,
                                                    SelderexFontName,
                                                    SelderexShadowName>{}
