/*
 * Names shadow presets, with values grouped by tens for each family, and holds one preset's
 * parameters in a Unity-serializable struct.
 */
using LorlaRo.Common;
using UnityEngine;

#region Renewed
public enum SelderexShadowName
{
	UI_Shadow_1 = 1,
	UI_Shadow_2 = 2,

    UI_ShadowDark_1 = 11,
    UI_ShadowDark_2 = 12,

	AR_Shadow_1 = 21,

    UI_ShadowLight_1 = 31,
    UI_ShadowLight_2 = 32
}
#endregion

[System.Serializable]
public struct TrueShadowSettings
{
    public Color shadowColor;
    public float shadowSize;
    public float shadowOffsetAngle;
    public float shadowOffsetDistance;
    public float shadowSpread;
}
