/*
 * Tracks one loadable asset, named by Id and Url, through its status changes and the askers that
 * hold it. The manager starts a load in one of two ways: through a web communication asker whose
 * end event reports success or failure, or through a Resources coroutine. Both paths end in
 * OnLoadAssetAsyncEnded, which sets Status. Each Status assignment first lets OnStatusChange fill
 * Object, then notifies askers and the manager. A main coroutine, started when an asker is added
 * or removed, waits until no askers remain and then calls Unload.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LorlaRo.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;

[Serializable]
public class LoadableObject
{
    public LoadableObjectsManager loadableObjectsManager;

    [SerializeField] protected string _id;
    public string Id { get { return _id; } set { _id = value; } }
    public string Url { get; set; }

    [Header("Status")]
    [SerializeField] protected LoadableObjectStatus _status;
    /// <summary>
    /// Setting Status always runs OnStatusChange before raising the events, so Object is already
    /// filled when askers hear Loaded. Assigning the same value again still raises both events.
    /// </summary>
    public LoadableObjectStatus Status
    {
        get { return _status; }
        set
        {
            _status = value;
            OnStatusChange();
            LoadableObjectStatusChanged(_status);
            ThisLoadableObjectStatusChanged(_status, this);
        }
    }

    /// <summary>
    /// Asker in maintain this object loaded
    /// </summary>
    public event Action<LoadableObjectStatus> LoadableObjectStatusChanged = delegate (LoadableObjectStatus a) { };
    /// <summary>
    /// Raised after LoadableObjectStatusChanged, with the object itself; the manager listens here
    /// to free queue slots. Both events start with an empty delegate, so raising them with no
    /// subscribers does not throw.
    /// </summary>
    public event Action<LoadableObjectStatus, LoadableObject> ThisLoadableObjectStatusChanged = delegate (LoadableObjectStatus a, LoadableObject b) { };

    [Header("Askers")]
    [SerializeField]
    protected List<LoadableObjectAsker> askers = new List<LoadableObjectAsker>();

    /// <summary>
    /// Unity object
    /// </summary>
    [Header("Asset")]
    [SerializeField]
    protected UnityEngine.Object _object;
    public UnityEngine.Object Object { get { return _object; } set { _object = value; } }

    /// <summary>
    /// Throws ArgumentOutOfRangeException when there are no askers.
    /// </summary>
    public LoadableObjectAsker FirstAsker { get { return askers[0]; } }
    public int AskerCount { get { return askers.Count; } }

    /// <summary>
    /// The asker is stored only once, but its handler is added to the status event on every call.
    /// loadableObjectsManager must already be set, because the main coroutine runs on it; a running
    /// main coroutine is left as is.
    /// </summary>
    public void AddAsker(LoadableObjectAsker loadableObjectAsker)
    {
        if (!askers.Contains(loadableObjectAsker)) askers.Add(loadableObjectAsker);
        LoadableObjectStatusChanged += loadableObjectAsker.OnLoadableObjectStatusChanged;
        if (mainCoroutine == null) MonobehaviourExtensionForNestedCoroutine.StartNestableCoroutine(loadableObjectsManager, LoadableObjectMainCoroutine(), ref mainCoroutine);
    }

    public bool ContainsAsker(LoadableObjectAsker loadableObjectAsker)
    {
        return askers.Contains(loadableObjectAsker);
    }
    /// <summary>
    /// With a manager, this only makes sure the main coroutine is running, so unloading waits until
    /// it sees zero askers. Without a manager, the object logs an error and unloads at once, even
    /// if other askers remain.
    /// </summary>
    public void RemoveAsker(LoadableObjectAsker loadableObjectAsker)
    {
        LoadableObjectStatusChanged -= loadableObjectAsker.OnLoadableObjectStatusChanged;
        askers.Remove(loadableObjectAsker);
        if (loadableObjectsManager != null)
        {
            if (mainCoroutine == null) MonobehaviourExtensionForNestedCoroutine.StartNestableCoroutine(loadableObjectsManager, LoadableObjectMainCoroutine(), ref mainCoroutine);
        }
        else
        {
            Debug.LogError("LoadableObjectsManager == null OnRemoveAsker");
            Unload();
        }
    }

    [Header("LoadType")]
    [SerializeField] protected LoadType _loadType;
    public LoadType LoadType { get { return _loadType; } set { _loadType = value; } }
    [Header("LoadType")]
    [SerializeField] protected bool _loadAsync = true;
    public bool LoadAsync { get { return _loadAsync; } set { _loadAsync = value; } }

    [Header("Web")]
    [SerializeField] protected WebCommunicationHandlerType _type;
    public WebCommunicationHandlerType WebObjectType { get { return _type; } set { _type = value; } }
    [SerializeField] protected WebCommunicationAsker _webCommunicationAsker;
    public WebCommunicationAsker WebCommunicationAsker
    {
        get { return _webCommunicationAsker; }
        set
        {
            // The ended handler moves from the old asker to the new one, so only the current web
            // request can set Status; assigning null just detaches it.
            if (_webCommunicationAsker != null) _webCommunicationAsker.WebCommunicationEnded -= OnLoadAssetAsyncEnded;
            _webCommunicationAsker = value;
            if (_webCommunicationAsker != null) _webCommunicationAsker.WebCommunicationEnded += OnLoadAssetAsyncEnded;
        }
    }

    [Header("Resources")]
    [SerializeField] protected ResourcesObjectType _resourcesObjectType;
    public ResourcesObjectType ResourcesObjectType { get { return _resourcesObjectType; } set { _resourcesObjectType = value; } }
    protected ResourceRequest resourceRequest;
    [SerializeField] protected NestableCoroutine _resourceCoroutine;
    public NestableCoroutine ResourceCoroutine
    {
        get { return _resourceCoroutine; }
        // Replacing the handle stops the previous coroutine. Setting it to null also drops the
        // request and reports failure, so Unload passes Status through Error before Unloaded.
        set
        {
            if (_resourceCoroutine != null) MonobehaviourExtensionForNestedCoroutine.StopNestableCoroutine(loadableObjectsManager, _resourceCoroutine);
            _resourceCoroutine = value;
            if (value == null)
            {
                resourceRequest = null;
                OnLoadAssetAsyncEnded(false);
            }
        }
    }

    [Header("MainCoroutine")]
    [SerializeField] protected NestableCoroutine mainCoroutine;
    public NestableCoroutine MainCoroutine { get { return mainCoroutine; } }

    /// <summary>
    /// On object Status Change
    /// </summary>
    protected virtual void OnStatusChange()
    {
        // Web content is read from the request still held by WebCommunicationAsker, so this must
        // run before that asker is destroyed. VideoClip and unlisted types leave Object unchanged.
        if (LoadType == LoadType.WebComunication)
        {
            if (Status == LoadableObjectStatus.Loaded)
            {
                switch (WebObjectType)
                {
                    case WebCommunicationHandlerType.VideoClip:
                    default:
                        break;
                    case WebCommunicationHandlerType.Texture:
                        Texture2D texture2D = DownloadHandlerTexture.GetContent(WebCommunicationAsker.WebCommunicationObject.UWRHelper.Request);
                        Object = texture2D;
                        break;
                    case WebCommunicationHandlerType.AssetBundle:
                        AssetBundle asset = DownloadHandlerAssetBundle.GetContent(WebCommunicationAsker.WebCommunicationObject.UWRHelper.Request);
                        Object = asset;
                        break;
                    case WebCommunicationHandlerType.AudioClip:
                        AudioClip audioClip = DownloadHandlerAudioClip.GetContent(WebCommunicationAsker.WebCommunicationObject.UWRHelper.Request);
                        Object = audioClip;
                        break;
                }
            }
        }
        else if (LoadType == LoadType.Resources)
        {
            // Only the asynchronous path is handled here; the synchronous path assigns Object
            // itself before reporting. The as casts give null if the asset has another type.
            switch (ResourcesObjectType)
            {
                case ResourcesObjectType.GameObject:
                    if (Status == LoadableObjectStatus.Loaded && LoadAsync) Object = resourceRequest.asset as GameObject;
                    break;
                case ResourcesObjectType.Texture:
                    if (Status == LoadableObjectStatus.Loaded && LoadAsync) Object = resourceRequest.asset as Texture;
                    break;
                case ResourcesObjectType.VideoClip:
                    if (Status == LoadableObjectStatus.Loaded && LoadAsync) Object = resourceRequest.asset as VideoClip;
                    break;
                default:
                    break;
            }
        }
    }
    /// <summary>
    /// On object Status Changed
    /// </summary>
    protected void OnLoadAssetAsyncEnded(bool good)
    {
        // Status is set before the asker is destroyed and cleared, because OnStatusChange reads
        // the downloaded content through that asker's request.
        if (good) Status = LoadableObjectStatus.Loaded;
        else Status = LoadableObjectStatus.Error;
        if (WebCommunicationAsker != null) GameObject.Destroy(WebCommunicationAsker);
        WebCommunicationAsker = null;
    }

    public void StartLoadResource()
    {
        // The callback stores the coroutine handle in ResourceCoroutine, whose setter stops any
        // earlier resource coroutine.
        MonobehaviourExtensionForNestedCoroutine.StartNestableCoroutine(loadableObjectsManager, LoadResourcesCoroutine(), callBack =>
           {
               ResourceCoroutine = callBack;
               Debug.Log("callback " + callBack);
           }
        );
    }
    public IEnumerator LoadResourcesCoroutine()
    {
        Debug.Log("Resources Debug " + Url);
        // Url is a path inside a Resources folder. Success depends only on whether an asset came
        // back, so a missing path gives Error.
        if (LoadAsync)
        {
            switch (ResourcesObjectType)
            {
                case ResourcesObjectType.GameObject:
                    resourceRequest = Resources.LoadAsync<GameObject>(Url);
                    break;
                case ResourcesObjectType.Texture:
                    resourceRequest = Resources.LoadAsync<Texture>(Url);
                    break;
                case ResourcesObjectType.VideoClip:
                    resourceRequest = Resources.LoadAsync<VideoClip>(Url);
                    break;
            }
            // Yielding the ResourceRequest resumes this coroutine once the asynchronous load
            // completes.
            yield return resourceRequest;
            Debug.Log(resourceRequest.asset);
            if (resourceRequest.asset != null) OnLoadAssetAsyncEnded(true); else OnLoadAssetAsyncEnded(false);
        }
        else
        {
            switch (ResourcesObjectType)
            {
                case ResourcesObjectType.GameObject:
                    Object = Resources.Load<GameObject>(Url);
                    break;
                case ResourcesObjectType.Texture:
                    Object = Resources.Load<Texture>(Url);
                    break;
                case ResourcesObjectType.VideoClip:
                    Object = Resources.Load<VideoClip>(Url);
                    break;
            }
            if (Object != null) OnLoadAssetAsyncEnded(true); else OnLoadAssetAsyncEnded(false);
        }
    }

    /// <summary>
    /// Status becomes Unloaded before the manager is called. The manager only calls Unload on
    /// objects that are not yet Unloaded, so its call back here does not recurse.
    /// GameObject.Destroy is applied to the loaded asset itself.
    /// </summary>
    public virtual void Unload()
    {
        if (WebCommunicationAsker != null) GameObject.Destroy(WebCommunicationAsker);
        WebCommunicationAsker = null;
        ResourceCoroutine = null;
        if (Object != null) GameObject.Destroy(Object);
        Object = null;
        // When Unload is reached from the main coroutine, this stops that same coroutine.
        if (mainCoroutine != null) MonobehaviourExtensionForNestedCoroutine.StopNestableCoroutine(loadableObjectsManager, mainCoroutine);
        mainCoroutine = null;
        Status = LoadableObjectStatus.Unloaded;
        if (loadableObjectsManager != null) loadableObjectsManager.UnLoadLoadableObject(this);
    }
    private IEnumerator LoadableObjectMainCoroutine()
    {
        // Skipping one frame first lets an asker added in the same frame as a removal keep the
        // object alive; after that, askers are checked once per frame.
        yield return null;
        while (askers.Count > 0) yield return null;
        Unload();
    }
}
