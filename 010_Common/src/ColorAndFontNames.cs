/*
 * Two name enums whose values are implicit and sequential from 0. Unity stores enum fields as
 * integers, so inserting a member mid-list shifts every later value (New_Main_One is 14).
 */
using UnityEngine;
using LorlaRo.Common;

public enum ColorName
{
    BaseColor = 0,
    MainOne,
    MainTwo,
    MainThree,
    MenuHamb,
    Gray1,
    Indaco1,
    Indeco2,
    Azzurrino,
    Viola,
    ViolaScuro,
    Fucsia,
    Giallo,
    Azzurino2,

    #region Renewed

    New_Main_One,
    New_Main_Two,
    New_Main_Three

    #endregion
}

public enum FontName
{
    Font1SemiBold = 0,
    Font1Bold,
    Roboto,
    RobotoBold,
    RobotoReg,

    #region Renewed

    New_Main_Light,
    New_Main_Reg,
    New_Main_Med,
    New_Main_Bold,

    #endregion
}
