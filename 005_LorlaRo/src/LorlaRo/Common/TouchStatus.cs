namespace LorlaRo.Common
{
    /// <summary>
    /// Touch counts above two have no value here.
    /// </summary>
    public enum TouchStatus
    {
        ZeroTouches,
        OneTouch,
        TwoTouches
    }
}
