/*
 * Serializable result of an IPFS request: a success flag and a message.
 */
using System;

[Serializable]
public struct IpfsResponse
{
    public bool result;
    public string message;
}
