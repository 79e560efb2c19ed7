/*
 * Tries out nested coroutines around a web request. Start runs coroutine1 as a nestable coroutine.
 * coroutine1 starts a GET for a fixed URL as a child of mainCoroutine, waits one second, then
 * stops the child and the main coroutine, logging each step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using LorlaRo.Common;

public class UseUWRNestedCoroutineExemple : MonoBehaviour
{
    /// <summary>
    /// Main is empty in testing
    /// Only for upgrading to MainCoroutine
    /// </summary>
    NestableCoroutine mainCoroutine;

    private void Start()
    {
        mainCoroutine = this.StartNestableCoroutine(coroutine1(), true);
    }
    private IEnumerator coroutine1()
    {
        uwrH = new UWRHelper();
        this.StartUWRNestedCoroutine(uwrH, uwrH.WaitForRequestGet("https://openload.co/stream/hlhpy51o50Y~1506948306~94.38.0.0~f93o84Wd", WebCommunicationHandlerType.None, null, false), mainCoroutine, out NestableCoroutine coroutine, false);
        yield return new WaitForSeconds(1);
        this.StopNestableCoroutine(coroutine);
        Debug.Log("STOPED");
        this.StopNestableCoroutine(mainCoroutine);
        Debug.Log("STOPED ALL");
        yield return null;
        Debug.Log("STOPED ALL CONFIRM");

    }

    UWRHelper uwrH;

    /// <summary>
    /// Logs every frame while the helper holds a request.
    /// </summary>
    private void Update()
    {
        if (uwrH != null && uwrH.IsRequestNotNull)
        {
            Debug.Log("working");
        }
    }
}
