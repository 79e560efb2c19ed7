/// <summary>
/// States of a pass that unloads unused assets.
/// </summary>
public enum UnloadUnusedAssetsStatus
{
    Stoped,
    Unloading,
    Waiting,
    UnlockWaiting
}
