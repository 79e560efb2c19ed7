/// <summary>
/// Marks something as alive or dead.
/// </summary>
public enum LiveStatus
{
    Alive,
    Dead
}
