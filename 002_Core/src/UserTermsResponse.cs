/// <summary>
/// Holds a result flag and a message for a user terms response.
/// </summary>
[System.Serializable]
public struct UserTermsResponse
{
    public bool result;
    public string message;
}
