/*
 * Palette and font name enums with explicit, non-contiguous values. Each entry is identified by
 * its integer, not by its name or declaration order, and Unity stores enum fields by that integer.
 */
using UnityEngine;

#region Renewed

public enum SelderexColorName
{
    White = 7,
    Black = 11,

    #region Just for tests
    /// <summary>
    /// Values are unordered and have gaps; for example, Main_2 is 502 while Main_3 is 2. Changing a
    /// value remaps every serialized field that used it.
    /// </summary>
    Main_1 = 6,
    Main_2 = 502,
    Main_3 = 2,
    Main_4 = 4,
    Main_5 = 1,

    Secondary_1 = 601,
    Secondary_2 = 3,
    Secondary_3 = 302,
    Secondary_4 = 206,
    Secondary_5 = 5,
    Secondary_6_PERCHE_NON_CE = 205,

    Tertiary_1 = 210,
    Tertiary_2 = 211,
    Tertiary_3 = 215,
    Tertiary_4 = 216,

    Cold_Grey_1 = 401,
    Cold_Grey_2 = 402,
    Cold_Grey_3 = 403,
    Cold_Grey_4 = 404,
    Cold_Grey_5 = 405,

    Dialog_Background = 800,
    Extra_1 = 501,
    #endregion


    #region Broad Colors
    Broad_Main_2 = 702,
    Broad_Main_3 = 703,
    Broad_Main_4 = 704,
    Broad_Main_5 = 705,
    Broad_Main_6 = 706,

    Broad_Secondary_1 = 721,
    Broad_Secondary_2 = 722,
    Broad_Secondary_3 = 723,
    Broad_Secondary_4 = 724,
    Broad_Secondary_5 = 725,
    Broad_Secondary_6 = 726,
    Broad_Secondary_7 = 727,
    Broad_Secondary_8 = 728
    #endregion
}

public enum SelderexFontName
{
    Main_Light = 7,
    Main_Reg = 8,
    Main_Med = 9,
    Main_SemiBold = 10,
    Main_Bold = 11,
    Main_ExtraBold = 12,
    Main_Black = 13,

    /// <summary>
    /// Shadow variants take 0–6 and plain weights take 7–13, even though the shadow variants are
    /// declared after them.
    /// </summary>
    Main_Shadow_Light = 0,
    Main_Shadow_Reg = 1,
    Main_Shadow_Med = 2,
    Main_Shadow_SemiBold = 3,
    Main_Shadow_Bold = 4,

    Main_Shadow_Med_Overlay = 5,
    Main_Shadow_Bold_Overlay = 6
}
#endregion
