/// <summary>
/// Two detector states; Idle is zero and so the default value.
/// </summary>
public enum DetectorStatus
{
    Idle, Recording
}
