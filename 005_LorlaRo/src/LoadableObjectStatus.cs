/// <summary>
/// Lifecycle of a loadable object from unloaded to loaded or error.
/// </summary>
public enum LoadableObjectStatus
{
    Unloaded,
    Waiting,
    Loading,
    Loaded,
    Error
}
