/*
 * Streams a Sprite through Addressables into the Image on the same GameObject. The Status setter
 * here is a plain field write, with no hook or event. Start marks the component as started and
 * loads. OnEnable and OnDisable reload and unload only when loadAndUnloadOnEnableAndDisable is
 * set, and OnDestroy unloads. An unload that arrives during loading is finished by the completion
 * handler. While locked, the sprite on the Image is neither replaced nor cleared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using UnityEngine.Events;

namespace LorlaRo.Common
{
    public class Addressables_ImageLocalStreamer : MonoBehaviour
    {
        [SerializeField]
        private Addressables_LoadStatus _status;

        protected Addressables_LoadStatus Status { get => _status; set => _status = value; }

        [SerializeField]
        private Image imageComponentReference = default;
        [SerializeField]
        private AssetReferenceSprite imageToStream = default;
        [SerializeField]
        private bool loadAndUnloadOnEnableAndDisable = false;
        [SerializeField]
        private bool isLocked = false;
        protected bool IsLocked { get => isLocked; set => isLocked = value; }
        private bool isStarted = false;


        [SerializeField]
        private bool automaticEnableImage = false;

        private void OnDestroy()
        {
            UnloadStreaminImage();
        }

        // Load Images on enable and unload on disable if you need
        private void OnEnable()
        {
            // Replaces the serialized reference with the Image found on this GameObject on every
            // enable; without one the component turns itself off.
            if (TryGetComponent<Image>(out imageComponentReference))
            {
            }
            else
            {
                enabled = false;
            }

            // Skipped on the first enable, because OnEnable runs before Start and Start does the
            // first load.
            if (isStarted && loadAndUnloadOnEnableAndDisable)
            {
                LoadStreamingImage();
            }
        }

        private void OnDisable()
        {
            if (isStarted && loadAndUnloadOnEnableAndDisable)
            {
                UnloadStreaminImage();
            }
        }

        private void Start()
        {
            isStarted = true;
            LoadStreamingImage();
        }

        private void Addressables_ImageLocalStreamer_Completed(AsyncOperationHandle<Sprite> obj)
        {
            obj.Completed -= Addressables_ImageLocalStreamer_Completed;

            // An unload requested while the load was running left the status at Unload; calling
            // unload again now releases the finished handle instead of showing it.
            if (Status == Addressables_LoadStatus.Unload)
            {
                UnloadStreaminImage();
                return;
            }
            else
            {
                if (imageComponentReference != null)
                {
                    // A locked component keeps its current sprite, yet the status below still
                    // becomes Loaded.
                    if (IsLocked == false)
                    {
                        imageComponentReference.sprite = obj.Result;
                    }
                }

                // Lets the Image start disabled in the scene and turn on only once its sprite has
                // arrived.
                if (automaticEnableImage)
                {
                    imageComponentReference.enabled = true;
                }
                Status = Addressables_LoadStatus.Loaded;
            }
        }

        public void LoadStreamingImage()
        {
            if (IsLocked == false)
            {
                Status = Addressables_LoadStatus.Loading;
                imageToStream.LoadAssetAsync<Sprite>().Completed += Addressables_ImageLocalStreamer_Completed;
            }
        }

        public void UnloadStreaminImage(bool block = false)
        {
            if (imageComponentReference != null)
            {
                if (IsLocked == false)
                {
                    imageComponentReference.sprite = null;
                }
            }

            // Loading is excluded because the completion handler releases that load itself once it
            // sees Unload.
            if (Status == Addressables_LoadStatus.Loaded || Status == Addressables_LoadStatus.Unload)
            {
                imageToStream.ReleaseAsset();
            }
            Status = Addressables_LoadStatus.Unload;
            // After a blocking unload, LoadStreamingImage does nothing and the sprite is left
            // untouched.
            if (block)
            {
                IsLocked = true;
            }
        }
    }
}
