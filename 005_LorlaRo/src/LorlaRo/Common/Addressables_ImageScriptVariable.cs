/*
 * Loads a Sprite through Addressables and writes it by reflection into a public field of another
 * MonoBehaviour, the one chosen in the inspector. In the editor, the Refresh button runs
 * InitializeListOfProperties, which collects the names of the target's public instance fields.
 * OnBeforeSerialize then publishes that list through the static scriptProperties, which the
 * ListToPopup attribute names as the choices for currentElementSelected. At runtime Awake starts
 * the load, the completion handler assigns the sprite, and OnDestroy sets the field to null and
 * releases the asset.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.Events;


namespace LorlaRo.Common
{
    public class Addressables_ImageScriptVariable : MonoBehaviour, ISerializationCallbackReceiver
    {
        [Tooltip("Drop here the script that you want to get the public fields.")]
        [SerializeField]
        private MonoBehaviour scriptToUpdate = default;

        // Can remove drop script to update
        private MonoBehaviour lastScriptToUpdate;

        [InspectorButton("InitializeListOfProperties", ButtonName = "Refresh")]
        [SerializeField]
        private bool refreshList = false;

        [ListToPopup(typeof(Addressables_ImageScriptVariable), "scriptProperties")]
        public string currentElementSelected;

        /// <summary>
        /// Should be private to not be serialized
        /// </summary>
        [HideInInspector]
        public List<string> propertiesListToPopup = new List<string>();

        /// <summary>
        /// Static, so it is shared by every instance; the popup shows whatever list the instance
        /// serialized most recently.
        /// </summary>
        public static List<string> scriptProperties = new List<string>();
        [SerializeField]
        private AssetReferenceSprite imageToStream = default;

        private void Awake()
        {
            LoadStreamingImage();
        }

        private void OnDestroy()
        {
            UnloadStreaminImage();
        }

        private void Addressables_ImageLocalStreamer_Completed(AsyncOperationHandle<Sprite> obj)
        {
            obj.Completed -= Addressables_ImageLocalStreamer_Completed;

            // Writes into the field named by currentElementSelected; see SetSpriteImage for which
            // fields accept the value.
            SetSpriteImage(obj.Result);
        }

        void LoadStreamingImage()
        {
            imageToStream.LoadAssetAsync<Sprite>().Completed += Addressables_ImageLocalStreamer_Completed;
        }

        private void UnloadStreaminImage()
        {
            // Clears the target field before releasing, so the other script does not keep a sprite
            // whose asset has been released.
            SetSpriteImage(null);
            imageToStream.ReleaseAsset();
        }

        private void InitializeListOfProperties()
        {
            lastScriptToUpdate = scriptToUpdate;
            propertiesListToPopup.Clear();


            if (scriptToUpdate == null)
                return;

            Type selectedObjType = scriptToUpdate.GetType();

            if (selectedObjType != null)
            {
                // Lists every public instance field of any type; filtering for Sprite happens only
                // later, in SetSpriteImage.
                foreach (FieldInfo field in selectedObjType.GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    propertiesListToPopup.Add(field.Name);
                }
            }
        }

        private void SetSpriteImage(Sprite newSprite)
        {
            FieldInfo elementToModify = scriptToUpdate.GetType().GetField(currentElementSelected);

            // The field type must be exactly Sprite; a name that matches no public field, or a
            // field of any other type, leaves the target unchanged.
            if (elementToModify != null && elementToModify.FieldType == typeof(Sprite))
            {
                elementToModify.SetValue(scriptToUpdate, newSprite);
            }
        }

        public void OnBeforeSerialize()
        {
            if (propertiesListToPopup.Count > 0)
            {
                // Assigns the list reference, not a copy, so the static list and this instance's
                // field are the same object until the next assignment.
                scriptProperties = propertiesListToPopup;
            }
            else
            {
                // With nothing collected, the popup source is cleared and the selection is reset,
                // so no stale field name survives.
                scriptProperties = null;
                currentElementSelected = string.Empty;
            }
        }

        public void OnAfterDeserialize()
        {
        }
    }
}
