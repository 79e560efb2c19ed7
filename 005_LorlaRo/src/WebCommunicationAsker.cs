/*
 * Base component for anything that needs a web request. It asks WebCommunicationManager.main for a
 * shared WebCommunicationObject and moves its status through None, Asking and GotIt. Each status
 * change runs OnAskStatusChanged. Reaching GotIt either finishes at once or polls the request
 * every frame. Going back to None stops the polling and tells the manager, which ends the request
 * once it has no askers left. Results are reported through the WebCommunicationEnded event, and
 * destroying the component releases its request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

public class WebCommunicationAsker : MonoBehaviour
{
    [Header("WebCommunicationAsker")]
    [SerializeField]
    protected WebCommunicationObjectAskerStatus _askStatus;

    public WebCommunicationObjectAskerStatus AskStatus
    {
        get => _askStatus;
        // Every assignment, even of the same value, runs OnAskStatusChanged.
        protected set
        {
            _askStatus = value;
            OnAskStatusChanged();
        }
    }
    
    [SerializeField]
    protected WebCommunicationObject _webCommunicationObject;

    public WebCommunicationObject WebCommunicationObject
    {
        get => _webCommunicationObject;
        protected set
        {
            // While GotIt the object is locked; the release path sets None first and only then
            // clears it.
            if (AskStatus != WebCommunicationObjectAskerStatus.GotIt)
            {
                _webCommunicationObject = value;
            }            
        }
    }
    
    /// <summary>
    /// Starting with empty handlers means invoking the events never hits null.
    /// </summary>
    public event Action WebCommunicationObjectWaiting = () => { };
    public event Action<bool> WebCommunicationEnded = (b) => { };

    protected Coroutine waitWebCommunicationObject;

    protected void OnDestroy()
    {
        WebCommunicationObjectNoLongerNeeded();
    }

    public void AskForWebCommunicationObject(WebCommunicationObject webCommunicationObject = null)
    {
        // Only acts from None; any other status just logs a warning.
        if (AskStatus == WebCommunicationObjectAskerStatus.None)
        {
            if (webCommunicationObject != null)
            {
                WebCommunicationObject = webCommunicationObject;
            }

            AskStatus = WebCommunicationObjectAskerStatus.Asking;

            // Returns either the active object with the same Id, with this asker added, or a newly
            // started one.
            WebCommunicationObject = WebCommunicationManager.main.AskForAnActiveWebCommunicationObject(this);
            AskStatus = WebCommunicationObjectAskerStatus.GotIt;
        }
        else
        {
            Debug.LogWarning("WebCall Gia Richiesta");
        }
    }

    public void Stop()
    {
        WebCommunicationObjectAskerStatus statusBeforeStop = AskStatus;
        WebCommunicationObjectNoLongerNeeded();

        // Only a stop made while Asking raises the failure event.
        if (statusBeforeStop == WebCommunicationObjectAskerStatus.Asking)
            OnWebCommunicationError();
    }

    protected void WebCommunicationObjectNoLongerNeeded()
    {
        // The guard avoids a second manager notification when the status is already None. The
        // object is cleared last so the manager can still read it.
        if (AskStatus != WebCommunicationObjectAskerStatus.None)
            AskStatus = WebCommunicationObjectAskerStatus.None;
        WebCommunicationObject = null;
    }

    protected virtual void OnAskStatusChanged()
    {
        if (AskStatus == WebCommunicationObjectAskerStatus.None)
        {
            if (waitWebCommunicationObject != null)
            {
                StopCoroutine(waitWebCommunicationObject);
            }

            // The manager reads this asker's object, which is still set at this point.
            WebCommunicationManager.main.NotifyWebCommunicationObjectDisuse(this);
        }
        else if (AskStatus == WebCommunicationObjectAskerStatus.GotIt)
        {
            // A request that is already complete, for example when joining one another asker
            // started earlier, finishes at once without a coroutine.
            if (WebCommunicationObject.UWRHelper.IsRequestErrorNull && WebCommunicationObject.UWRHelper.IsRequestDone)
            {
                if(WebCommunicationManager.main.debugLogWebCalls)
                    Debug.Log("WebCommunicationObject.UWRHelper.Request.isDone"+ WebCommunicationObject.UWRHelper.IsRequestDone);
                OnWebCommunicationFinished();
            }
            else
            {
                waitWebCommunicationObject = StartCoroutine(WaitWebCommunicationObject());
            }
        }
    }

    protected IEnumerator WaitWebCommunicationObject()
    {
        // Raises the waiting event once per frame until the request has an error or is done.
        while (WebCommunicationObject.UWRHelper.IsRequestErrorNull && WebCommunicationObject.UWRHelper.IsRequestDone == false)
        {
            OnWebCommunicationObjectWaiting();
            yield return null;
        }

        // An error is reported and then the object is released. On success the object is kept and
        // the status stays GotIt.
        if (WebCommunicationObject.UWRHelper.IsRequestErrorNotNull)
        {
            OnWebCommunicationError();
            WebCommunicationObjectNoLongerNeeded();
        }
        else
        {
            OnWebCommunicationFinished();
        }
    }

    protected virtual void OnWebCommunicationObjectWaiting()
    {
        WebCommunicationObjectWaiting();
    }

    protected virtual void OnWebCommunicationFinished()
    {
        WebCommunicationEnded(true);
    }

    protected virtual void OnWebCommunicationError()
    {
        WebCommunicationEnded(false);
        // Logs only when the manager's debug flag is on.
        if(WebCommunicationManager.main.debugLogWebCalls)
            Debug.LogError("Communication ERROR " + WebCommunicationObject.URL + " " + WebCommunicationObject.UWRHelper.RequestError + " || In GameOject: "+ gameObject.name,gameObject);
    }
}
