/// <summary>
/// Occlusion flags read from an environment made before SDK 0.3.0, raised to the listeners of
/// EnvironmentSDKSettingsHandler.OnOcclusionDataReceived_Deprecated.
/// </summary>
public class SDKOcclusionData_Old
{
    public bool environmentOcclusionAR;
    public bool automaticStartEnvironmentOcclusionAR;
    public bool humanOcclusionAR;
    public bool automaticStartHumanOcclusionAR;
    public bool meshOcclusionAR;
    public bool automaticStartMeshOcclusionAR;

    public bool environmentOcclusionRemote;
    public bool automaticStartEnvironmentOcclusionRemote;
    public bool humanOcclusionRemote;
    public bool automaticStartHumanOcclusionRemote;
    public bool meshOcclusionRemote;
    public bool automaticStartMeshOcclusionRemote;
}
