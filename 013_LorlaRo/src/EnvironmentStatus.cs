/// <summary>
/// Environment setup stages in order; None is zero and the default.
/// </summary>
public enum EnvironmentStatus
{
    None,
    Initializing,
    Initialized
}
