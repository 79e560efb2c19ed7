/// <summary>
/// Origin of a load: unknown, web communication or Resources.
/// </summary>
public enum LoadType
{
    Unknown,
    WebComunication,
    Resources
}
