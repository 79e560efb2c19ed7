/*
 * Chooses at startup which of two ArManager systems becomes the active AR system, and announces
 * the choice through the static ArSystemLoaded event. Start runs as a coroutine. It settles
 * support for the main system from the editor force flags, a missing reference or the system type.
 * It asks the secondary system through a callback and yields one frame at a time until both
 * answers are in. It then enables one system and disables the other; for gyro-only AR it first
 * loads the CardboardMagicWindow XR type through XRLoaderSystemManager.main. EnableMainArSystem
 * and EnableSecondaryArSystem switch between the two later, each only when its system was detected
 * as supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArSystemManager : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check; Start and the Enable
    /// methods raise it once a system has been set up.
    /// </summary>
    public static event Action ArSystemLoaded = delegate { };
    public static ArSystemManager main;

    [Header("Main Ar System")]
    public ArManager mainArSystem;
    [ReadOnly]
    [SerializeField]
    bool isMainArSystemSupported = false;

    [Header("Secondary Ar System")]
    public ArManager secondaryArSystem;
    [ReadOnly]
    [SerializeField]
    bool isSecondarySystemSupported = false;

    [ReadOnly]
    [SerializeField]
    protected bool arSystemAutodetectionDone = false;


    [Header("Editor")]
    public bool forceMainArSupportedInEditor = false;
    public bool forceMainArNotSupportedInEditor = false;

    public bool prepareArSystemsInEditor = false;
    /// <summary>
    /// Inspector one-shot button: ticking prepareArSystemsInEditor activates the main system,
    /// deactivates the secondary one if present, clears both setThisAsMainOnAwake flags and then
    /// unticks itself.
    /// </summary>
    void OnValidate()
    {
        if (prepareArSystemsInEditor)
        {
            mainArSystem.setThisAsMainOnAwake = false;
            mainArSystem.gameObject.SetActive(true);
            if (secondaryArSystem != null)
            {
                secondaryArSystem.setThisAsMainOnAwake = false;
                secondaryArSystem.gameObject.SetActive(false);
            }
            prepareArSystemsInEditor = false;
        }
    }

    public bool IsMainSystemSupported { get { return isMainArSystemSupported; } }
    public bool IsSecondarySystemSupported { get { return isSecondarySystemSupported; } }
    public bool ArSystemAutodetectionDone
    {
        get
        {
            return arSystemAutodetectionDone;
        }
    }

    public bool IsMainSystemActive
    {
        get
        {
            // Active means ArManager.main currently points at this system; being supported does
            // not make a system active.
            return mainArSystem != null && ArManager.main == mainArSystem;
        }
    }
    public bool IsSecondarySystemActive
    {
        get
        {
            return secondaryArSystem != null && ArManager.main == secondaryArSystem;
        }
    }

    protected void Awake()
    {
        main = this;
        // Outside the editor both force flags are reset, so values serialized for testing cannot
        // change detection in a build; Awake runs before the Start coroutine reads them.
        if (!Application.isEditor)
        {
            forceMainArSupportedInEditor = false;
            forceMainArNotSupportedInEditor = false;
        }
    }
    private void OnDestroy()
    {
        if(main == this)
        {
            main = null;
        }
    }
    protected IEnumerator Start()
    {
        // Each flag becomes true once its system's support is known, and the wait loop below ends
        // only when both are true. The not-supported force flag is checked first, so if both force
        // flags are ticked the main system counts as unsupported.
        bool mainAutodetectionDone = false;
        bool secondaryAutodetectionDone = false;

        //First we check if main is supported
        if (forceMainArNotSupportedInEditor)
        {
            mainAutodetectionDone = true;
            isMainArSystemSupported = false;
        }
        else
        {
            if (forceMainArSupportedInEditor)
            {
                mainAutodetectionDone = true;
                isMainArSystemSupported = true;
            }
            else
            {
                if (mainArSystem != null)
                {
                    //We check if is supported
                    if (mainArSystem.ArSystem == ArSystem.ArFoundation)
                    {
                        mainAutodetectionDone = true;
                        isMainArSystemSupported = false;
                    }
                    else
                    {
                        Debug.LogError("TODO");
                    }
                }
                else
                {
                    mainAutodetectionDone = true;
                    isMainArSystemSupported = false;
                }
            }
        }


        // The answer arrives through the callback, possibly on a later frame, which is why Start
        // polls the two flags instead of reading a return value.
        secondaryArSystem.AskIfIsASupportedDevice(this, (bool isSupported) =>
        {
            secondaryAutodetectionDone = true;
            isSecondarySystemSupported = isSupported;
        });

        while (true)
        {
            if (mainAutodetectionDone == false || secondaryAutodetectionDone == false)
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        // The main system wins: it is activated and made main, and the secondary one is switched
        // off. setThisAsMainOnAwake is cleared on each system before its activation changes,
        // leaving the SetThisAsMain call as the explicit step that picks the main system.
        if (isMainArSystemSupported)
        {
            mainArSystem.setThisAsMainOnAwake = false;
            mainArSystem.gameObject.SetActive(true);
            mainArSystem.SetThisAsMain();

            secondaryArSystem.setThisAsMainOnAwake = false;
            secondaryArSystem.gameObject.SetActive(false);

            // For ArFoundation the XR type is only recorded as AR, not loaded. On this path, only
            // this type sets the done flag and raises ArSystemLoaded.
            if (mainArSystem.ArSystem == ArSystem.ArFoundation)
            {
                XRLoaderSystemManager.main.XRType = XRType.AR;
                arSystemAutodetectionDone = true;
                ArSystemLoaded();
            }
        }
        else
        {
            // Both systems are turned off first, and the secondary is re-enabled according to its
            // type. For OnlyGyroAr this happens inside the LoadXRType callback, so the camera mode
            // is loaded before the system becomes main; FakeAr and None are enabled at once.
            if (mainArSystem != null)
            {
                mainArSystem.setThisAsMainOnAwake = false;
                mainArSystem.gameObject.SetActive(false);

            }
            secondaryArSystem.setThisAsMainOnAwake = false;
            secondaryArSystem.gameObject.SetActive(false);

            switch (secondaryArSystem.ArSystem)
            {
                case ArSystem.OnlyGyroAr:
                    {
                        XRLoaderSystemManager.main.LoadXRType(XRType.CardboardMagicWindow, () =>
                        {
                            secondaryArSystem.gameObject.SetActive(true);
                            secondaryArSystem.SetThisAsMain();
                            arSystemAutodetectionDone = true;
                            ArSystemLoaded();
                        });
                    }
                    break;
                case ArSystem.FakeAr:
                case ArSystem.None:
                    {
                        secondaryArSystem.gameObject.SetActive(true);
                        secondaryArSystem.SetThisAsMain();
                        arSystemAutodetectionDone = true;
                        ArSystemLoaded();
                    }
                    break;
            }
        }
    }

    #region Methods ---------------------------------------------
    /// <summary>
    /// Does nothing unless the main system was detected as supported. The secondary system is
    /// deactivated before its GameObject is disabled; the main one is then activated, made main and
    /// given the requested background and skybox. Only an ArFoundation main system goes on to load
    /// the AR XR type. In that callback ArManager.main is activated or deactivated according to
    /// active, and ArSystemLoaded is raised.
    /// </summary>
    public void EnableMainArSystem(bool active, bool enableBackground, bool showSkybox)
    {
        if (IsMainSystemSupported)
        {
            secondaryArSystem.DeactivateThisArSystem(false);
            secondaryArSystem.gameObject.SetActive(false);
            mainArSystem.gameObject.SetActive(true);
            mainArSystem.SetThisAsMain();
            mainArSystem.EnableCameraBackground(enableBackground);
            mainArSystem.EnableSkyBoxBackground(showSkybox);
            Debug.Log("EnableMainArSystem " + active + " " + enableBackground);
            if (mainArSystem.ArSystem == ArSystem.ArFoundation)
            {
                XRLoaderSystemManager.main.LoadXRType(XRType.AR, () =>
                {
                    if (active)
                    {
                        ArManager.main.ActivateThisArSystem(true);
                    }
                    else
                    {
                        ArManager.main.DeactivateThisArSystem(true);
                    }
                    ArSystemLoaded();
                });
            }
        }
    }
    /// <summary>
    /// Mirror of EnableMainArSystem for the secondary system; a null main system is skipped.
    /// OnlyGyroAr waits for the CardboardMagicWindow XR type before applying active, while FakeAr
    /// and None apply it immediately; both paths raise ArSystemLoaded.
    /// </summary>
    public void EnableSecondaryArSystem(bool active, bool enableBackground, bool showSkybox)
    {
        if (IsSecondarySystemSupported)
        {
            if (mainArSystem != null)
            {
                mainArSystem.DeactivateThisArSystem(false);
                mainArSystem.gameObject.SetActive(false);
            }
            secondaryArSystem.gameObject.SetActive(true);
            secondaryArSystem.SetThisAsMain();
            secondaryArSystem.EnableCameraBackground(enableBackground);
            secondaryArSystem.EnableSkyBoxBackground(showSkybox);
            Debug.Log("EnableSecondaryArSystem " + active + " " + enableBackground);
            switch (secondaryArSystem.ArSystem)
            {
                case ArSystem.OnlyGyroAr:
                    {
                        XRLoaderSystemManager.main.LoadXRType(XRType.CardboardMagicWindow, () =>
                        {
                            if (active)
                            {
                                ArManager.main.ActivateThisArSystem(true);
                            }
                            else
                            {
                                ArManager.main.DeactivateThisArSystem(true);
                            }
                            ArSystemLoaded();
                        });
                    }
                    break;
                case ArSystem.FakeAr:
                case ArSystem.None:
                    {
                        if (active)
                        {
                            ArManager.main.ActivateThisArSystem(true);
                        }
                        else
                        {
                            ArManager.main.DeactivateThisArSystem(true);
                        }
                        ArSystemLoaded();
                    }
                    break;
            }
        }
    }
    #endregion ---------------------------------------------
}
