/*
 * Singleton that owns the active web requests, keyed by WebCommunicationObject Id, so askers with
 * the same Id share one request. AskForAnActiveWebCommunicationObject adds the asker to an
 * existing match or starts a new request. NotifyWebCommunicationObjectDisuse removes the asker,
 * and when none remain, StopCommunication stops the coroutine and drops the object. Requests run
 * as nested coroutines hosted on this component.
 */
using System.Collections.Generic;
using LorlaRo.Common;
using UnityEngine;
using UnityEngine.Networking;

public class WebCommunicationManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake becomes main; later ones destroy their GameObject.
    /// </summary>
    public static WebCommunicationManager main;

    [SerializeField] private List<WebCommunicationObject> activeWebCommunications=new List<WebCommunicationObject>();

    /// <summary>
    /// A copy lets callers iterate while requests are added or removed.
    /// </summary>
    public List<WebCommunicationObject> ActiveWebCommunicationsCopy => new List<WebCommunicationObject>(activeWebCommunications);
    [Header("Http")]
    public bool forceHttpWebCallSystem;

    [Header("Debug")]
    public bool debugReferenceToAsker;
    [HideInInspector]
    public bool debugLogWebCalls;

    NestableCoroutine mainCoroutine;

    private void Awake()
    {
        if (main == null)
        {
            main = this;
            // Moved to the root because DontDestroyOnLoad applies only to root objects.
            transform.SetParent(null);
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Always turned off at Start, whatever was serialized.
        debugLogWebCalls = false;
    }

    /// <summary>
    /// Compares Id only, by linear search.
    /// </summary>
    public bool WebCommunicationAlreadyExists(WebCommunicationObject webCommunicationObject)
    {
        foreach (WebCommunicationObject wco in activeWebCommunications)
        {
            if (wco.Id == webCommunicationObject.Id)
            {
                return true;
            }
        }

        return false;
    }

    public WebCommunicationObject GetActiveWebCommunicationObject(WebCommunicationObject webCommunicationObject)
    {
        foreach (WebCommunicationObject wco in activeWebCommunications)
        {
            if (wco.Id == webCommunicationObject.Id)
            {
                return wco;
            }
        }

        return null;
    }

    /// <summary>
    /// With onlyGet it only looks the object up: no asker is added, and it returns null when none
    /// is active. For example, two askers with Id "a": the first starts the request, the second
    /// joins it, and one of them leaving keeps it running.
    /// </summary>
    public WebCommunicationObject AskForAnActiveWebCommunicationObject(WebCommunicationAsker webCommunicationAsker,
        bool onlyGet = false)
    {
        if (WebCommunicationAlreadyExists(webCommunicationAsker.WebCommunicationObject))
        {
            WebCommunicationObject wco = GetActiveWebCommunicationObject(webCommunicationAsker.WebCommunicationObject);
            if (onlyGet==false)
            {
                wco.AddAsker(webCommunicationAsker);
            }

            return wco;
        }
        
        if (onlyGet==false)
        {
            return StartCommunication(webCommunicationAsker);
        }

        return null;
    }

    /// <summary>
    /// The asker's object is handed on as it is, without a lookup in the active list.
    /// </summary>
    public void NotifyWebCommunicationObjectDisuse(WebCommunicationAsker webCommunicationAsker)
    {
        if (webCommunicationAsker != null && webCommunicationAsker.WebCommunicationObject != null)
        {
            webCommunicationAsker.WebCommunicationObject.RemoveAsker(webCommunicationAsker);

            if (webCommunicationAsker.WebCommunicationObject.AskerCount == 0)
            {
                StopCommunication(webCommunicationAsker.WebCommunicationObject);
            }
        }
    }

    /// <summary>
    /// The asker is added before the request starts, so AskerCount is at least one.
    /// </summary>
    private WebCommunicationObject StartCommunication(WebCommunicationAsker webCommunicationAsker)
    {
        UWRHelper uwrHelper = new UWRHelper();

        WebCommunicationObject wco = webCommunicationAsker.WebCommunicationObject;
        wco.AddAsker(webCommunicationAsker);
        
        // File sets a save path, FileUpload an upload path; other types set neither.
        switch (wco.WebCommunicationObjectType)
        {
            case WebCommunicationHandlerType.File:
                uwrHelper.filePathWhereSave = wco.FilePathWhereSave;
                break;
            
            case WebCommunicationHandlerType.FileUpload:
                uwrHelper.filePathToUpload = wco.FilePathToUpload;
                break;
        }

        NestableCoroutine coroutine = null;
        if (debugLogWebCalls)
            Debug.Log("webCommunicationObject.URL " + wco.URL + "   " + webCommunicationAsker.name + "   " +
                      webCommunicationAsker.gameObject.name);

        // POST sends FormFields, POSTCONBODYJSON and PUT send Body, and GET sends the fields only
        // when present. Any other type starts nothing and leaves coroutine null.
        if (wco.UWRType == UWRType.POST)
        {
            this.StartUWRNestedCoroutine(uwrHelper, uwrHelper.WaitForRequestPost(wco.URL, wco.FormFields, wco.WebCommunicationObjectType, wco.Headers, wco.ProgressNeeded),
                wco.MainCoroutine, out coroutine, false);
        }
        else if (wco.UWRType == UWRType.POSTCONBODYJSON)
        {
            this.StartUWRNestedCoroutine(uwrHelper, uwrHelper.WaitForRequestPost(wco.URL, wco.Body, wco.WebCommunicationObjectType, wco.Headers, wco.ProgressNeeded),
                wco.MainCoroutine, out coroutine, false);
        }
        else if (wco.UWRType == UWRType.GET)
        {
            if (wco.FormFields != null && wco.FormFields.Count > 0)
            {
                this.StartUWRNestedCoroutine(uwrHelper, uwrHelper.WaitForRequestGet(wco.URL, wco.FormFields, wco.WebCommunicationObjectType, wco.Headers, wco.ProgressNeeded),
                    wco.MainCoroutine, out coroutine, false);
            }
            else
            {
                this.StartUWRNestedCoroutine(uwrHelper, uwrHelper.WaitForRequestGet(wco.URL, wco.WebCommunicationObjectType, wco.Headers, wco.ProgressNeeded),
                    wco.MainCoroutine, out coroutine, false);
            }
        }
        else if (wco.UWRType == UWRType.PUT)
        {
            this.StartUWRNestedCoroutine(uwrHelper, uwrHelper.WaitForRequestPut(wco.URL, wco.Body, wco.WebCommunicationObjectType, wco.Headers, wco.ProgressNeeded),
                wco.MainCoroutine, out coroutine, false);
        }

        // The out value is cast so progress and state can be read through the helper.
        wco.UWRNestedCoroutine = (UWRNestedCoroutine)coroutine;
        
        // Listed even when no coroutine started, so later asks with the same Id still join it.
        activeWebCommunications.Add(wco);
        return wco;
    }

    private void StopCommunication(WebCommunicationObject webCommunicationObject)
    {
        WebCommunicationObject wco = GetActiveWebCommunicationObject(webCommunicationObject);
        
        if (wco != null && wco.UWRNestedCoroutine!=null)
        {
            this.StopNestableCoroutine(wco.UWRNestedCoroutine);
        }
        else
        {
            if(debugLogWebCalls)
                Debug.LogWarning("Why null activeWebCommunicationObject? on StopCommunication");
        }

        // When no match was found wco is null, and the list's Remove then returns false and
        // changes nothing.
        activeWebCommunications.Remove(wco);
    }
}
