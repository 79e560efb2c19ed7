/*
 * Streams a Texture2D through Addressables into the RawImage on the same GameObject. It loads in
 * Start, clears the texture and releases the asset in OnDestroy, and tracks no status or lock, so
 * it has no handling for an unload that arrives while a load is running.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using UnityEngine.Events;


namespace LorlaRo.Common
{
    public class Addressables_RawImageLocalStreamer : MonoBehaviour
    {
        [SerializeField]
        private RawImage imageComponentReference = default;
        [SerializeField]
        private AssetReferenceTexture2D imageToStream = default;

        private void OnEnable()
        {
            // Replaces the serialized reference with the RawImage found on this GameObject;
            // without one the component turns itself off.
            if (TryGetComponent<RawImage>(out imageComponentReference))
            {
            }
            else
            {
                enabled = false;
            }
        }

        private void Start()
        {
            LoadStreamingImage();
        }

        private void OnDestroy()
        {
            UnloadStreaminImage();
        }

        private void Addressables_ImageLocalStreamer_Completed(AsyncOperationHandle<Texture2D> obj)
        {
            obj.Completed -= Addressables_ImageLocalStreamer_Completed;

            // A missing RawImage skips the assignment, but the loaded asset stays held until
            // OnDestroy releases it.
            if (imageComponentReference != null)
            {
                imageComponentReference.texture = obj.Result;
            }
        }

        void LoadStreamingImage()
        {
            imageToStream.LoadAssetAsync<Texture2D>().Completed += Addressables_ImageLocalStreamer_Completed;
        }

        private void UnloadStreaminImage()
        {
            // The texture is cleared before the release, so the RawImage does not keep showing the
            // released texture.
            if (imageComponentReference != null)
            {
                imageComponentReference.texture = null;
            }
            imageToStream.ReleaseAsset();
        }
    }
}
