/// <summary>
/// Sign-up error kinds; None is zero and so the default value.
/// </summary>
public enum SignUpErrorType
{
    None,
    Unknown,
    General,
    ProfileAlreadyExist,
    GetTokenError
}
