/*
 * Non-generic, serializable subclasses of the Addressables AssetReferenceT for Sprite, Texture2D
 * and GameObject, so that Unity can show and store them as inspector fields. Each constructor only
 * hands the GUID to the base.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;


namespace LorlaRo.Common
{
    [System.Serializable]
    public class AssetReferenceSprite : AssetReferenceT<Sprite>
    {
        public AssetReferenceSprite(string guid) : base(guid)
        {
        }
    }
}

namespace LorlaRo.Common
{
    [System.Serializable]
    public class AssetReferenceTexture2D : AssetReferenceT<Texture2D>
    {
        public AssetReferenceTexture2D(string guid) : base(guid)
        {
        }
    }
}

namespace LorlaRo.Common
{
    [System.Serializable]
    public class AssetReferenceGameObject : AssetReferenceT<GameObject>
    {
        public AssetReferenceGameObject(string guid) : base(guid)
        {
        }
    }
}
