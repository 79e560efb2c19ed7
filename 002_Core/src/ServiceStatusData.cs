[System.Serializable]
public struct ServiceStatusData
{
    public bool result;
    public AppStatusMessageType appStatusMessageType;
    public string text;
    public string url;

    /// <summary>
    /// The kind of message to generate.
    /// </summary>
    public enum AppStatusMessageType { None, ForceUpdate, RecommendedUpdate, Maintenance, IndependentMessage }
}
