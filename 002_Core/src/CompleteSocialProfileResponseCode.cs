/*
 * Response codes for completing a social profile, with None as the zero default before any
 * response.
 */
using UnityEngine;
public enum CompleteSocialProfileResponseCode
{
    None, Success, Fail, AccountAlreadyPresent, TooManyAccounts
}
