/// <summary>
/// Progress of an object asking for web-delivered content.
/// </summary>
public enum WebCommunicationObjectAskerStatus
{
    None,
    Asking,
    GotIt
}
