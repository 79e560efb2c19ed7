/// <summary>
/// The available types of Users Terms.
/// </summary>
public enum UserTermsType
{
    /// <summary>
    /// General terms, needed for the app to work.
    /// </summary>
    General = 0,
    /// <summary>
    /// Move 2 Earn terms, needed to have access to wallet connection and M2E functionalities.
    /// </summary>
    M2E = 1
}
