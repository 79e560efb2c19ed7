/*
 * Environment creation and experience kinds, plus a serializable result holding a success flag,
 * environment data and a message.
 */
using System;
using LorlaRo;

public enum EnvCreationType
{
    None = 0,
    ByUser = 1,
    ByApp = 99
}

public enum EnvExperienceType
{
    None, Geo, Virtual
}

[Serializable]
public struct EnvironmentInfoAskerData
{
    public bool result;
    public EnvironmentData environmentData;
    public string message;
}
