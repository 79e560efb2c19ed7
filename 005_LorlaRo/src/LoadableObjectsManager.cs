/*
 * Keeps the active LoadableObjects, matched by Id, so askers that want the same Id share one
 * instance. GetLoadableObject does one of three things: it attaches the asker to an existing
 * object, it starts a load through web communication or Resources, or it queues the object as
 * Waiting. It queues only when useQueue is on and maxSimultaneousLoad objects are already Loading.
 * A status handler on each started or queued object starts the next queued one when a load
 * finishes, and unloading removes an object from both lists.
 */
using Newtonsoft.Json.Linq;
using LorlaRo.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;

public class LoadableObjectsManager : MonoBehaviour
{
    [Header("LoadType")]
    [SerializeField]
    protected LoadType _loadType = LoadType.WebComunication;
    protected LoadType LoadType { get { return _loadType; } }

    /// <summary>
    /// Currently active loadable objects
    /// </summary>
    [Header("LoadableObjects")]
    [SerializeField]
    protected List<LoadableObject> activeLoadableObjects = new List<LoadableObject>();
    public List<LoadableObject> ActiveLoadableObjectCopy { get { return new List<LoadableObject>(activeLoadableObjects); } }
    /// <summary>
    /// Counts only objects in Loading; Waiting, Loaded and Error ones do not take a slot.
    /// </summary>
    public int LoadingObjectsCount
    {
        get
        {
            int a = 0;
            foreach (LoadableObject item in activeLoadableObjects)
                if (item.Status == LoadableObjectStatus.Loading) a++;
            return a;
        }
    }

    /// <summary>
    /// Loadable objects in queue
    /// </summary>
    [Header("Queue")]
    [SerializeField]
    protected List<LoadableObject> _queueLoadableObjects = new QueueList<LoadableObject>();
    protected QueueList<LoadableObject> QueueLoadableObjects
    {
        get
        {
            // If the field holds a plain List or null, it is replaced by a QueueList with the same
            // items, so the cast below succeeds.
            if (!(_queueLoadableObjects is QueueList<LoadableObject>))
                _queueLoadableObjects = _queueLoadableObjects == null ? new QueueList<LoadableObject>() : new QueueList<LoadableObject>(_queueLoadableObjects);
            return (QueueList<LoadableObject>)_queueLoadableObjects;
        }
    }

    /// <summary>
    /// check if exists a loadable object
    /// </summary>
    /// <param name="loadableObject"></param>
    /// <returns></returns>
    public bool LoadableObjectAlreadyExists(LoadableObject loadableObject)
    {
        // Matching is by Id, so a different instance with the same Id counts as existing.
        foreach (LoadableObject item in activeLoadableObjects)
            if (loadableObject.Id == item.Id) return true;
        return false;
    }
    /// <summary>
    /// Get object in memory from loadableObject.Id
    /// </summary>
    /// <param name="loadableObject"></param>
    /// <returns></returns>
    public LoadableObject GetActiveLoadableObjectObject(LoadableObject loadableObject)
    {
        foreach (LoadableObject item in activeLoadableObjects)
            if (loadableObject.Id == item.Id) return item;
        return null;
    }

    public static string PREFIX_FILE { get { return "file://"; } }

    protected void Awake()
    {
    }

    /// <summary>
    /// Manage loadable object
    /// </summary>
    /// <param name="loadableObjectAsker"></param>
    /// <returns></returns>
    public LoadableObject GetLoadableObject(LoadableObjectAsker loadableObjectAsker)
    {
        // When an object exists, its instance is returned and the asker's own copy is not loaded.
        // Example with useQueue on and maxSimultaneousLoad 2: if two objects are Loading, a third
        // is queued as Waiting.
        if (LoadableObjectAlreadyExists(loadableObjectAsker.LoadableObject))
        {
            LoadableObject loadableObject = GetActiveLoadableObjectObject(loadableObjectAsker.LoadableObject);
            loadableObject.AddAsker(loadableObjectAsker);
            return loadableObject;
        }
        if (!useQueue) return StartLoadLoadableObject(loadableObjectAsker);
        else
        {
            LoadableObject loadableObject = null;
            if (LoadingObjectsCount < maxSimultaneousLoad) loadableObject = StartLoadLoadableObject(loadableObjectAsker);
            else loadableObject = PutInQueue(loadableObjectAsker);
            return loadableObject;
        }
    }
    public void NotifyLoadableObjectDisuse(LoadableObjectAsker loadableObjectAsker)
    {
        if (loadableObjectAsker != null && loadableObjectAsker.LoadableObject != null)
        {
            loadableObjectAsker.LoadableObject.RemoveAsker(loadableObjectAsker);
            // This unloads at once, without waiting for the object's main coroutine.
            if (loadableObjectAsker.LoadableObject.AskerCount == 0) UnLoadLoadableObject(loadableObjectAsker.LoadableObject);
        }
    }

    public LoadableObject StartLoadLoadableObject(LoadableObjectAsker loadableObjectAsker)
    {
        LoadableObject loadableObject = loadableObjectAsker.LoadableObject;
        // The manager must be set before AddAsker, which starts the object's main coroutine on it.
        loadableObject.loadableObjectsManager = this;
        if (!loadableObject.ContainsAsker(loadableObjectAsker)) loadableObject.AddAsker(loadableObjectAsker);
        // Loading is set before the queue handler is attached, so this change does not reach it.
        // Removing the handler before adding it keeps a single subscription.
        loadableObject.Status = LoadableObjectStatus.Loading;
        loadableObject.ThisLoadableObjectStatusChanged -= OnQueueLoadableObjecStatusChange;
        loadableObject.ThisLoadableObjectStatusChanged += OnQueueLoadableObjecStatusChange;
        LoadType load = LoadType;
        // An object of Unknown type takes the manager's default.
        if (loadableObject.LoadType == LoadType.Unknown) loadableObject.LoadType = load;
        else load = loadableObject.LoadType;
        if (load == LoadType.WebComunication)
        {
            // The web asker is added as a component on the manager's GameObject. Assigning it to
            // the object hooks its end event before the request is made.
            WebCommunicationAsker webCommunicationAsker = gameObject.AddComponent<WebCommunicationAsker>();
            WebCommunicationObject webCommunicationObject = new WebCommunicationObject();
            webCommunicationObject.Id = loadableObject.Id;
            webCommunicationObject.URL = loadableObject.Url;
            webCommunicationObject.WebCommunicationObjectType = loadableObject.WebObjectType;
            loadableObject.WebCommunicationAsker = webCommunicationAsker;
            webCommunicationAsker.AskForWebCommunicationObject(webCommunicationObject);
        }
        else if (load == LoadType.Resources)
        {
            loadableObject.StartLoadResource();
        }
        if (!activeLoadableObjects.Contains(loadableObject)) activeLoadableObjects.Add(loadableObject);
        return loadableObject;
    }

    public void UnLoadLoadableObject(LoadableObject loadableObject)
    {
        LoadableObject storedObject = GetActiveLoadableObjectObject(loadableObject);
        if (storedObject is null)
        {
            Debug.LogWarning("Gestito, Why null?");
            return;
        }
        // Another instance with the same Id is the one in use, and is left loaded.
        if (!ReferenceEquals(storedObject, loadableObject)) return;
        // Unload calls back here after setting Unloaded, so this check stops a second Unload while
        // the nested call still removes the object.
        if (storedObject.Status != LoadableObjectStatus.Unloaded) storedObject.Unload();
        activeLoadableObjects.Remove(storedObject);
        if (useQueue) QueueLoadableObjects.Remove(storedObject);
    }

    [Header("QueueControl")]
    public bool useQueue;
    /// <summary>
    /// max simultaneous loadable object loading
    /// </summary>
    public int maxSimultaneousLoad;

    protected LoadableObject PutInQueue(LoadableObjectAsker loadableObjectAsker)
    {
        LoadableObject loadableObject = loadableObjectAsker.LoadableObject;
        loadableObject.loadableObjectsManager = this;
        if (!loadableObject.ContainsAsker(loadableObjectAsker)) loadableObject.AddAsker(loadableObjectAsker);
        // Waiting objects stay in the active list, so later askers with the same Id attach to them
        // instead of queuing again.
        loadableObject.Status = LoadableObjectStatus.Waiting;
        if (!activeLoadableObjects.Contains(loadableObject)) activeLoadableObjects.Add(loadableObject);
        loadableObject.ThisLoadableObjectStatusChanged -= OnQueueLoadableObjecStatusChange;
        loadableObject.ThisLoadableObjectStatusChanged += OnQueueLoadableObjecStatusChange;
        QueueLoadableObjects.Enqueue(loadableObject);
        return loadableObject;
    }
    public void OnQueueLoadableObjecStatusChange(LoadableObjectStatus loadableObjectStatus, LoadableObject loadableObject)
    {
        // Loaded, Error or Unloaded frees a slot. At most one queued object is started, through
        // its first asker, and the handler is then detached from the finished object.
        if (loadableObjectStatus != LoadableObjectStatus.Waiting && loadableObjectStatus != LoadableObjectStatus.Loading)
        {
            if (LoadingObjectsCount < maxSimultaneousLoad && QueueLoadableObjects.Count != 0)
                StartLoadLoadableObject(QueueLoadableObjects.Dequeue().FirstAsker);
            loadableObject.ThisLoadableObjectStatusChanged -= OnQueueLoadableObjecStatusChange;
        }
    }
}
