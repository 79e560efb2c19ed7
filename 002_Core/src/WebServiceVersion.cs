/// <summary>
/// Web service API versions; v1 is zero and so the default.
/// </summary>
public enum WebServiceVersion
{
    v1 = 0,
    v2 = 1
}
