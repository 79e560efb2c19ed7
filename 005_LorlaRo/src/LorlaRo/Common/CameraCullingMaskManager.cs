/*
 * Controls a Camera's culling mask and clear flags, and supports an exclusive blocked state.
 * SetOnlyLayerMask saves the current mask and clear flags, rebuilds the mask from everCullingMask
 * plus the requested layers, and sets Status to Blocked. While blocked, add and remove calls are
 * ignored, and only UnBlockLayerMask called with the same mask restores the saved state and sets
 * Status to Open. Init records the camera's starting mask and clear flags, either in Awake or
 * lazily from the clear-flag methods. When useDefaultClearFlag is set, restoring uses
 * currentDefaultClearFlags, which SetOnlyDepthClearFlag switches to Depth and
 * ResetCurrentDefaultClearFlag sets back to defaultClearFlags.
 */
using UnityEngine;
using System;

namespace LorlaRo.Common
{
    [RequireComponent(typeof(Camera))]
    public class CameraCullingMaskManager : MonoBehaviour
    {
        [Header("CameraCullingMaskManager")]
        [SerializeField]
        protected Camera camera = default;

        [Header("Status")]
        [SerializeField]
        protected CameraCullingMaskStatus _status;
        public CameraCullingMaskStatus Status
        {
            get => _status;
            // Every assignment runs the hook and then raises CameraCullingMaskStatusChanged, even
            // when the value does not change.
            set
            {
                _status = value;
                OnCameraCullingMaskStatusChange();
                CameraCullingMaskStatusChanged(_status);
            }
        }

        [Header("MainMasks")]
        public LayerMask everCullingMask = 0;
        public LayerMask startCullingMask = 0;

        public LayerMask ActualCullingMask
        {
            get => camera.cullingMask;
        }



        [Header("Block")]
        public LayerMask preBlockCullingMask = 0;
        public LayerMask blockRequestLayer = 0;

        [Header("ClearFlag")]
        public CameraClearFlags startCameraClearFlags;
        public CameraClearFlags preBlockClearFlag;

        /// <summary>
        /// Serialized, so a scene saved with this flag set skips Init in Awake and keeps the stored
        /// start values.
        /// </summary>
        [SerializeField]
        protected bool initDone = false;

        /// <summary>
        /// Event that informes that the status have changed.
        /// </summary>
        public event Action<CameraCullingMaskStatus> CameraCullingMaskStatusChanged = new Action<CameraCullingMaskStatus>((a) => { });


        #region DefaultClearFlag

        [Header("DefaultClearFlag")]
        public bool useDefaultClearFlag = true;
        public CameraClearFlags defaultClearFlags = CameraClearFlags.SolidColor;

        [SerializeField, ReadOnly]
        protected CameraClearFlags currentDefaultClearFlags = CameraClearFlags.SolidColor;

        #endregion

        #region Functions


        private void OnValidate()
        {
            if (camera == null)
            {
                camera = GetComponent<Camera>();
            }
        }

        private void Awake()
        {
            if (initDone == false)
            {
                Init();
            }
        }

        protected void Init()
        {
            // Sets the current default clear flags back to defaultClearFlags before the start
            // values are recorded.
            ResetCurrentDefaultClearFlag();
            startCullingMask = camera.cullingMask;
            startCameraClearFlags = camera.clearFlags;
            initDone = true;
        }

        protected void OnCameraCullingMaskStatusChange()
        { }

        public void AddLayerMask(LayerMask layerMask)
        {
            // While blocked, requests to change single layers are dropped silently, so they cannot
            // disturb the exclusive mask.
            if (Status != CameraCullingMaskStatus.Blocked)
            {
                Cameras.AddLayerMaskToCullingMask(camera, layerMask);
            }
        }

        public void Addlayer(int layer)
        {
            if (Status != CameraCullingMaskStatus.Blocked)
            {
                Cameras.AddLayerToCullingMask(camera, layer);
            }
        }

        public void RemoveLayerMask(LayerMask layerMask)
        {
            if (Status != CameraCullingMaskStatus.Blocked)
            {
                Cameras.RemoveLayerMaskToCullingMask(camera, layerMask);
            }
        }

        public void RemoveLayer(int layer)
        {
            if (Status != CameraCullingMaskStatus.Blocked)
            {
                Cameras.RemoveLayerToCullingMask(camera, layer);
            }
        }

        public void SetOnlyLayerMaskWithDefaultClearFlag(LayerMask layerMask)
        {
            SetOnlyLayerMask(layerMask, startCameraClearFlags);
        }

        public void SetOnlyLayerMaskWithActualClearFlag(LayerMask layerMask)
        {
            SetOnlyLayerMask(layerMask, camera.clearFlags);
        }

        public void SetOnlyLayerMask(LayerMask layerMask, CameraClearFlags cameraClearFlags)
        {
            if (Status != CameraCullingMaskStatus.Blocked)
            {
                // Saves the state before any change, so UnBlockLayerMask can restore it; a
                // rejected second call never overwrites it.
                preBlockCullingMask = ActualCullingMask;
                preBlockClearFlag = camera.clearFlags;
                blockRequestLayer = layerMask;

                camera.clearFlags = cameraClearFlags;
                // Clears the mask first, so the camera ends up with only the two masks added next
                // and none of its earlier layers.
                camera.cullingMask = 0;

                Cameras.AddLayerMaskToCullingMask(camera, everCullingMask);
                Cameras.AddLayerMaskToCullingMask(camera, layerMask);

                Status = CameraCullingMaskStatus.Blocked;
            }
            else
            {
                // A second block while already blocked is refused; the first caller keeps control
                // until it unblocks.
                Debug.LogError("CameraCullingMaskManager: SetOnlyLayerMask: Status is blocked");
            }
        }

        public void UnBlockLayerMask(LayerMask layerMask)
        {
            if (Status == CameraCullingMaskStatus.Blocked)
            {
                // Only the caller that passes the same mask it blocked with can unblock; any other
                // mask is ignored without a log.
                if (layerMask == blockRequestLayer)
                {
                    if (useDefaultClearFlag)
                    {
                        // With useDefaultClearFlag set, the clear flags saved before the block are
                        // discarded in favour of the current default.
                        camera.clearFlags = currentDefaultClearFlags;
                    }
                    else
                    {
                        camera.clearFlags = preBlockClearFlag;
                    }

                    camera.cullingMask = preBlockCullingMask;
                    Status = CameraCullingMaskStatus.Open;
                }
            }
        }

        public void SetOnlyDepthClearFlag()
        {
            // Initializes lazily, so calls that arrive before this object's Awake still record the
            // start values first.
            if (initDone == false)
            {
                Init();
            }

            // Stored even while blocked, so the Depth default takes effect on the next unblock
            // when useDefaultClearFlag is set.
            currentDefaultClearFlags = CameraClearFlags.Depth;

            if (Status != CameraCullingMaskStatus.Blocked)
            {
                camera.clearFlags = CameraClearFlags.Depth;
            }
        }

        public void ResetClearFlag()
        {
            if (initDone == false)
            {
                Init();
            }

            // Resetting the saved flags matters only for an unblock with useDefaultClearFlag off.
            // The camera itself is changed below even while blocked.
            preBlockClearFlag = startCameraClearFlags;

            if (useDefaultClearFlag)
            {
                camera.clearFlags = currentDefaultClearFlags;
            }
            else
            {
                camera.clearFlags = startCameraClearFlags;
            }
        }

        public void ResetCurrentDefaultClearFlag()
        {
            currentDefaultClearFlags = defaultClearFlags;
        }

        #endregion
    }
}
