/// <summary>
/// State of a web communication: none, ongoing or ended.
/// </summary>
public enum WebCommunicationStatus
{
    None,
    Ended,
    Communicating
}
