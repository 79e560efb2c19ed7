/// <summary>
/// Kinds of environment source; SelderexLiveBundle_Deprecated is zero and the default.
/// </summary>
public enum EnvironmentType
{
    SelderexLiveBundle_Deprecated,
    BuilderFile,
    UnitySDKBundle,
    InAppGenericEnv,
    InAppGenericEnv_NoPlane,
}
