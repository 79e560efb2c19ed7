/// <summary>
/// Permission levels; User is zero and the default, Admin is 99.
/// </summary>
public enum UserPermission
{
    User = 0,
    Admin = 99
}
