/*
 * Serializable result carrying a flag, oauth strings, a profile list, a message and error details.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct SelderexLoginAskerData
{
	public bool result;
	public List<string> oauths;
	public List<ProfileSelderexUserData> userDataList;
	public string message;
	public string error;
	public string error_code;
}
