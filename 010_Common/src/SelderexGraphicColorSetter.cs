using UnityEngine;

/// <summary>
/// Closed type so Unity can attach it; the type arguments select SelderexColorsAndFontsManager's tables.
/// </summary>
public class SelderexGraphicColorSetter : BaseGraphicColorSetter<SelderexColorName,
                                                            SelderexFontName,
                                                            SelderexShadowName>{}
