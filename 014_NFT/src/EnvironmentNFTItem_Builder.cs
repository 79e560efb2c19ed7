using UnityEngine;

/// <summary>
/// A media item of a builder environment (image, audio, video or model) loaded from UrlSource and
/// placed at this object's pose as a controllable object.
/// </summary>
public class EnvironmentNFTItem_Builder : MonoBehaviour
{
    public string ObjectId;
    public string ObjectName;
    public string UrlSource;
    public AssetType Assetype;

    [HideInInspector] public GameObject instantiatedPlaceholder;
}
