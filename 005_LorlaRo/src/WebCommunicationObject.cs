/*
 * Keeps the settings for one web request (URL, file paths, form fields, body, headers) and works
 * out its status from the helper held by its nested coroutine. Callers register as askers. The
 * first asker starts a main coroutine on WebCommunicationManager.main, which polls each frame
 * until no askers remain and then stops itself. A later AddAsker starts a fresh main coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;

[System.Serializable]
public class WebCommunicationObject
{
    [SerializeField] private string _id;
    [SerializeField] private string _url;
    [SerializeField] private WebCommunicationHandlerType _webCommunicationObjectType;
    [SerializeField] private string _filePathWhereSave;
    [SerializeField] private string _filePathToUpload;
    [SerializeField] private UWRType _uwrType;
    [SerializeField] private List<FormField> _field;
    [SerializeField] private bool _progressNeeded;

    /// <summary>
    /// These two fields lack SerializeField, so Unity does not serialize them with the rest of the
    /// object.
    /// </summary>
    private byte[] _body;
    private List<UWRHeaderField> _headers;
    
    [SerializeField] private UWRNestedCoroutine _UWRNestedCoroutine;
    [SerializeField] private NestableCoroutine mainCoroutine;
    
    public WebCommunicationStatus WebCommunicationStatus
    {
        get
        {
            // Without a nested coroutine or a request there is nothing to report, so the status is
            // None.
            if (UWRHelper != null && UWRHelper.IsRequestNotNull)
            {
                // Communicating needs both no error and not done. A request with an error, or one
                // that is done, counts as Ended.
                if (UWRHelper.IsRequestErrorNull && !UWRHelper.IsRequestDone)
                {
                    return WebCommunicationStatus.Communicating;
                }
                return WebCommunicationStatus.Ended;
            }
            return WebCommunicationStatus.None;
        }
    }
    
    public string Id
    {
        get => _id;
        set => _id = value;
    }
    
    public string URL
    {
        get => _url;
        set => _url = value;
    }
    
    public WebCommunicationHandlerType WebCommunicationObjectType
    {
        get => _webCommunicationObjectType;
        set => _webCommunicationObjectType = value;
    }

    public string FilePathWhereSave
    {
        get => _filePathWhereSave;
        set => _filePathWhereSave = value;
    }

    public string FilePathToUpload
    {
        get => _filePathToUpload;
        set => _filePathToUpload = value;
    }
    
    public UWRType UWRType
    {
        get => _uwrType;
        set => _uwrType = value;
    }
    
    public List<FormField> FormFields
    {
        get => _field;
        set => _field = value;
    }

    public bool ProgressNeeded
    {
        get => _progressNeeded;
        set => _progressNeeded = value;
    }
    
    /// <summary>
    /// Null whenever no nested coroutine is assigned.
    /// </summary>
    public UWRHelper UWRHelper => UWRNestedCoroutine != null ? UWRNestedCoroutine.UWRHelper : null;
    
    public UWRNestedCoroutine UWRNestedCoroutine
    {
        get => _UWRNestedCoroutine;
        set => _UWRNestedCoroutine = value;
    }

    public byte[] Body
    {
        get => _body;
        set => _body = value;
    }

    public List<UWRHeaderField> Headers
    {
        get => _headers;
        set => _headers = value;
    }
    
    /// <summary>
    /// AddAsker keeps each asker in this list at most once.
    /// </summary>
    private List<WebCommunicationAsker> askers = new List<WebCommunicationAsker>();

    public void AddAsker(WebCommunicationAsker webCommunicationAsker)
    {
        if(!askers.Contains(webCommunicationAsker))
            askers.Add(webCommunicationAsker);
        
        // The field is passed by reference so the start call can record the handle there. A null
        // field means no main coroutine is running, so a routine is started only then.
        if (mainCoroutine == null)
            MonobehaviourExtensionForNestedCoroutine.StartNestableCoroutine(WebCommunicationManager.main, 
                CommunicationMainCoroutine(), 
                ref mainCoroutine);
    }

    public bool ContainsAsker(WebCommunicationAsker webCommunicationAsker)
    {
        return askers.Contains(webCommunicationAsker);
    }

    public void RemoveAsker(WebCommunicationAsker webCommunicationAsker)
    {
        // Removing an asker that is not in the list does nothing. Removing the last one lets the
        // main coroutine end at its next frame check.
        askers.Remove(webCommunicationAsker);
    }
    
    /// <summary>
    /// Runs until the last asker is removed, checking once per frame. When askers is empty it clears
    /// mainCoroutine and stops the routine that was recorded there.
    /// </summary>
    private IEnumerator CommunicationMainCoroutine()
    {
        while (askers.Count > 0)
        {
            yield return null;
        }

        // The handle is kept in a local because the field is set to null before the stop call.
        NestableCoroutine finishedCoroutine = mainCoroutine;
        mainCoroutine = null;
        MonobehaviourExtensionForNestedCoroutine.StopNestableCoroutine(WebCommunicationManager.main, finishedCoroutine);
    }

    public NestableCoroutine MainCoroutine => mainCoroutine;
    
    public int AskerCount => askers.Count;
}
