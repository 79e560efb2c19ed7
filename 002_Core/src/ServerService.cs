/// <summary>
/// Server identifiers with fixed values 0 to 4; SELDEREX is the default.
/// </summary>
public enum ServerService
{
    SELDEREX = 0,
    UWAY = 1,
    P4R = 2,
    SYTEMEX = 3,
    BRIVITEC = 4,
}
