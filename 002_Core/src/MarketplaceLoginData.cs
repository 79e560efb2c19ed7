/*
 * Two serializable structs, each holding a result flag, a message and token fields.
 */
using System;

[Serializable]
public struct MarketplaceLoginTokenAskerData
{
	public bool result;
	public string token;
	public string user_uuid;
	public string message;
}

[Serializable]
public struct MarketplaceTokenAskerData
{
	public bool result;
	public string auth_token;
	public string message;
}
