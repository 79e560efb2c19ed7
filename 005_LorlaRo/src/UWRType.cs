/// <summary>
/// Request kinds for web requests, including POST with a JSON body.
/// </summary>
public enum UWRType
{
    GET,
    POST,
    POSTCONBODYJSON,
    DELETE,
    CREATE,
    HEAD,
    PATCH,
    PUT
}
