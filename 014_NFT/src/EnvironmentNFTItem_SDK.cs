using UnityEngine;

/// <summary>
/// An NFT slot of a Unity-bundle environment: the token shown at this object's pose once the user
/// is found to own it.
/// </summary>
public class EnvironmentNFTItem_SDK : MonoBehaviour
{
    public string NftId;
    public string NftName;
    public string NftAddress;
    public bool IsControllable;
}
