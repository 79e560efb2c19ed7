/// <summary>
/// Manager load states; Unloaded is zero, so an unset field reads Unloaded.
/// </summary>
public enum EventEnvironmentManagerStatus
{
    Unloaded, Loaded, Loading, NotConnected
}
