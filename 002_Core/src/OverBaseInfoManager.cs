/*
 * A singleton that asks for info data on Start and keeps the last successful result, which it
 * announces through a static event. Each failure schedules another attempt about a second later,
 * with no limit on the number of tries. Each request sends the last stored GPS position if there
 * is one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorlaRo.Common;
using System.Collections;
using SimpleJSON;

public class OverBaseInfoManager : SingletonOver<OverBaseInfoManager>
{
    public static event Action SelderexInfoDataChanged = delegate { };

    [SerializeField]
    protected OverBaseInfoData lastSelderexInfoData;

    public OverBaseInfoData LastOverBaseInfoData => lastSelderexInfoData;

    [Header("Other")]
    public OverBaseInfoAsker appInfoAsker;

    protected Coroutine waitAndUpdateCoroutine;

    protected override void Awake()
    {
        base.Awake();
        // Subscribes in Awake, so the handler is in place before Start begins the first download.
        appInfoAsker.LastAppInfoMessageChanged += OnLastAppInfoMessageChanged;
    }

    protected void Start()
    {
        appInfoAsker.SetSelderexDefautUrls();
        AppInfoAskerDownload();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        appInfoAsker.LastAppInfoMessageChanged -= OnLastAppInfoMessageChanged;
    }

    protected virtual void OnLastAppInfoMessageChanged(bool well)
    {
        if (well)
        {
            lastSelderexInfoData = appInfoAsker.lastOverBaseInfoData;
            SelderexInfoDataChanged();
        }
        else
        {
            //retry
            waitAndUpdateCoroutine = StartCoroutine(WaitAndUpdate());
        }
    }

    protected virtual IEnumerator WaitAndUpdate()
    {
        yield return new WaitForSeconds(1);
        // Waits one more frame after the one-second delay.
        yield return null;
        AppInfoAskerDownload();
    }

    protected virtual void AppInfoAskerDownload()
    {
        if (PlayerPrefs.HasKey(PrefKeys.LastLocGPS))
        {
            // The stored value is latitude and longitude joined by an underscore. For example,
            // "45.1_9.2" becomes "45.1" and "9.2".
            string[] lastMapToEarnPosition = PlayerPrefs.GetString(PrefKeys.LastLocGPS).Split('_');
            appInfoAsker.Download(lastMapToEarnPosition[0], lastMapToEarnPosition[1]);
        }
        else
        {
            appInfoAsker.Download(null, null);
        }
    }
}
