/// <summary>
/// Connection quality levels, from no connection through degrees of quality.
/// </summary>
public enum InternetConnectionStatus
{
    NoConnection,
    GoodConnection,
    SoBadConnection,
    NotGoodConnection
}
