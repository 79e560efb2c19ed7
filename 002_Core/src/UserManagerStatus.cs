/// <summary>
/// Login and sign-up states of the user manager; None is the default.
/// </summary>
public enum UserManagerStatus
{
    None,
    LoggedOut,
    LoggingIn,
    LoggedIn,
    Error,
    SingingUp
}
