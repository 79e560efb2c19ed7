/*
 * Plain serializable holder for email sign-up fields, two password hashes and a wallet address.
 */
using UnityEngine;

[System.Serializable]
public class SignEmailClassData
{
    public string firstName;
    public string lastName;
    public string email;
    public string passwordHash;
    public string passwordConfirmationHash;
    public string walletAddress;

}
