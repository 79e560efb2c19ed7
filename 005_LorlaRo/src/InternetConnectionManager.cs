/*
 * Rates internet quality by pinging a target address on a timer. Start picks the main target, then
 * InternetCheck starts a Ping and reschedules itself. FixedUpdate polls that Ping on each physics
 * step and stores each reply time in a rolling window. On a timeout it retries, switches to the
 * fallback target, or reports no connection. Every rating goes through the
 * InternetConnectionStatus setter, and the dnsDone, pingFailed and usefallbackPing flags declared
 * further down carry state between these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using System.Net;

public class InternetConnectionManager : MonoBehaviour
{
    
    public static InternetConnectionManager main;

    [Header("Blocks")]
    public bool startOnStart = true;
    
    [Header("Address")]
    [SerializeField] protected string pingAddress = "8.8.8.8";
    /// <summary>
    /// Seconds between InternetCheck runs; each run replaces any Ping still in flight.
    /// </summary>
    public float testPingInterval = 5;
    
    [Header("Address Main")]
    [SerializeField] protected string mainPingAddress = "8.8.8.8";
    /// <summary>
    /// When empty, mainPingAddress is pinged as given; otherwise this host is resolved and its last
    /// listed address is pinged.
    /// </summary>
    [SerializeField] protected string strHostName = "";
    
    [Header("Fallback")]
    [SerializeField] protected string fallbackPingAddress = "8.8.8.8";
    [SerializeField] protected string fallbackStrHostName = "";
    
    
    [Header("Ping")]
    [SerializeField] protected float pingTimeOut = 5;
    /// <summary>
    /// A reply time above this value rates the connection NotGoodConnection; it is compared
    /// directly with Ping.time.
    /// </summary>
    [SerializeField] protected float pingConsideredLow = 1;

    [Header("InternetConnectionStatus")]
    [SerializeField] protected InternetConnectionStatus _internetConnectionStatus;

    [Header("Varianza")] 
    public List<float> lastPings = new List<float>();
    public int maxPingCount = 5;
    public int maxVarianza = 300;

    /// <summary>
    /// The empty delegate lets the setter raise this event without a null check.
    /// </summary>
    public static event Action ConnectionTypeChanged = delegate { };
    
    public InternetConnectionStatus InternetConnectionStatus
    {
        get
        {
            return _internetConnectionStatus;
        }
        // Stores the new value first. Only when it differs from the old one does it log any status
        // other than GoodConnection as an error and raise ConnectionTypeChanged, so handlers
        // already read the new value.
        set
        {
            bool hasChanged = false;
            if (_internetConnectionStatus != value)
            {
                hasChanged = true;
            }
            
            _internetConnectionStatus = value;
            
            if (hasChanged)
            {
                if (_internetConnectionStatus != InternetConnectionStatus.GoodConnection)
                {
                    Debug.LogError(_internetConnectionStatus);
                }
                
                ConnectionTypeChanged();
            }
        }
    }
    /// <summary>
    /// GoodConnection and NotGoodConnection count as connected; SoBadConnection and NoConnection do
    /// not.
    /// </summary>
    public bool ThereIsAConnection => InternetConnectionStatus == InternetConnectionStatus.GoodConnection || InternetConnectionStatus == InternetConnectionStatus.NotGoodConnection;
    public bool ThereIsAReachableConnection => Application.internetReachability != NetworkReachability.NotReachable; 
    public bool ThereIsALANConnection => Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
    public bool ThereIsACDNConnection => Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
   
   
    
    [Header("Debug")]
    [InspectorButton(nameof(SetStatusInEditor))]
    [SerializeField] bool setStatusInEditor = default;
    [SerializeField] protected InternetConnectionStatus _editorStatus = default;
    
    /// <summary>
    /// FOR DEBUGING
    /// </summary>
    protected void SetStatusInEditor()
    {
        InternetConnectionStatus = _editorStatus;
    }
    
    
    protected void Awake()
    {
        if (main == null)
        {
            main = this;
            transform.parent = null;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        
        
        // Starts as GoodConnection when the OS reports any route; later ping results overwrite
        // this status.
        if (ThereIsAReachableConnection)
        {
            InternetConnectionStatus = InternetConnectionStatus.GoodConnection;
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // On resume, the target is reset to the main address and the reply history is cleared; no
        // check is started here.
        if (!pause)
        {
            StartUseMainPing();
        }
    }

    protected void Start()
    {
        StartUseMainPing();
        if (startOnStart)
            InternetCheck();
    }
    
    protected Ping ping = null;
    [SerializeField] protected float pingTime = 0;
    [SerializeField] protected float pingStartTime = 0;
    public float varianza = 0;
    protected void FixedUpdate()
    {
        if (ping != null)
        {
            // if the ping times out, the check is repeated
            bool failedPingWasHandled = false;
            // and remove any existing ping request
            bool cleanUnnecessaryPing = true;

            // A reply clears pingFailed, adds the time to the window, drops the oldest entry once
            // the count exceeds maxPingCount, and rates the connection.
            if (ping.isDone)
            {
                pingFailed = false;
                // record pint time
                pingTime = ping.time;
                lastPings.Add(pingTime);
                if (lastPings.Count > maxPingCount)
                {
                    lastPings.RemoveAt(0);
                }

                InternetAvailable();
            }
            else if (Time.time - pingStartTime >= pingTimeOut)
            {
                // A first timeout only sets pingFailed. A second consecutive timeout switches to
                // the fallback target, and a third while on the fallback reports no connection.
                // Only a reply clears pingFailed.
                if (pingFailed)
                {
                    if (usefallbackPing)
                    {
                        InternetIsNotAvailable();
                    }
                    else
                    {
                        StartUsefallbackPing();
                    }
                }
                else
                {
                    pingFailed = true;
                    
                }
                failedPingWasHandled = true;
            }
            else
            {
                cleanUnnecessaryPing = false;
            }

            if (cleanUnnecessaryPing)
            {
                ping.DestroyPing();
                ping = null;
            }

            // After a timeout, a new ping starts at once rather than at the next scheduled check,
            // and InternetCheck restarts that schedule.
            if (failedPingWasHandled)
                InternetCheck();
        }
    }

    protected void StartUsefallbackPing()
    {
        // The history is cleared when the target changes so the spread never mixes two addresses,
        // and dnsDone is reset so the new target gets resolved.
        lastPings.Clear();
        usefallbackPing = true;
        dnsDone = false;
        TryGetIPFormDns(fallbackStrHostName, fallbackPingAddress);
    }
    
    protected void StartUseMainPing()
    {
        lastPings.Clear();
        usefallbackPing = false;
        dnsDone = false;
        TryGetIPFormDns(strHostName, mainPingAddress);
    }

    protected void TryGetIPFormDns(string strHostName, string pingAddress)
    {
        if (!dnsDone)
        {
            if (strHostName != null && strHostName != "")
            {
                try
                {
                    // Dns.GetHostEntry resolves synchronously. An empty AddressList throws into
                    // the catch branch, which schedules RetryDns. The parameter shadows the field,
                    // so "this." is required to store the result.
                    IPAddress[] ipv4Addresses = Dns.GetHostEntry(strHostName).AddressList;
                    this.pingAddress = ipv4Addresses[ipv4Addresses.Length-1].ToString();
                    dnsDone = true;
                }
                catch (Exception exception)
                {
                    // Invoke calls the method with no arguments, so the retry goes through a
                    // parameterless wrapper.
                    Invoke(nameof(RetryDns), dnsTestInterval);
                    Debug.LogError("DNS not Done "+ exception.Message);
                }
            }
            else
            {
                this.pingAddress = pingAddress;
                dnsDone = true;
            }
        }
    }

    private void RetryDns()
    {
        if (usefallbackPing)
            TryGetIPFormDns(fallbackStrHostName, fallbackPingAddress);
        else
            TryGetIPFormDns(strHostName, mainPingAddress);
    }

    /// <summary>
    /// Tests if you are connected to the internet and triggers an event if you are not.
    /// </summary>
    protected void InternetCheck()
    {
        if (dnsDone)
        {
            // CancelInvoke drops every pending invoke on this component, including a RetryDns,
            // leaving this reschedule as the only one pending.
            CancelInvoke();
            Invoke("InternetCheck", testPingInterval);
            
            // With neither a carrier nor a LAN route, Unity reports NotReachable, so
            // InternetIsNotAvailable sets NoConnection without pinging.
            if (!ThereIsACDNConnection && !ThereIsALANConnection)
            {
                // no network reachable, considered offline
                InternetIsNotAvailable();
            }
            else
            {
                if (ping != null)
                {
                    ping.DestroyPing();
                    ping = null;
                }
                
                ping = new Ping(pingAddress);
                pingStartTime = Time.time;
                //make the ping
            }
        }
        else
        {
            Invoke("InternetCheck", testPingInterval);
        }
    }

    protected void InternetIsNotAvailable()
    {
        // un able to ping, considered offline
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            InternetConnectionStatus = InternetConnectionStatus.NoConnection;
        }
        else
        {
            // The network is reachable but no ping was answered. pingFailed stays set, so the next
            // timeout on the main target jumps straight back to the fallback.
            StartUseMainPing();
            
            InternetConnectionStatus = InternetConnectionStatus.SoBadConnection;
        }
    }

    protected void InternetAvailable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.LogError("Why no reach?");
            InternetConnectionStatus = InternetConnectionStatus.NoConnection;
        }
        else
        {
            // When pingTime alone exceeds the limit, evaluation short-circuits: GetPingVarianza is
            // not called and varianza keeps its old value.
            if (pingTime > pingConsideredLow || GetPingVarianza() > maxVarianza)
            {
                InternetConnectionStatus = InternetConnectionStatus.NotGoodConnection;
            }
            else
            {
                InternetConnectionStatus = InternetConnectionStatus.GoodConnection;
            }
        }
    }

    /// <summary>
    /// dnsDone gates pinging, pingFailed marks one unanswered timeout, usefallbackPing selects the
    /// target, and dnsTestInterval is the RetryDns delay.
    /// </summary>
    public float dnsTestInterval = 0;
    public bool dnsDone = false;
    public bool pingFailed = false;
    public bool usefallbackPing = false;

    protected float GetPingVarianza()
    {
        // The window is never empty here, because InternetAvailable calls this method right after
        // adding a reply.
        float min = lastPings.Min();
        float max = lastPings.Max();
        varianza = max - min;
        
        // A partial window returns 0, so the spread cannot lower the rating until maxPingCount
        // replies exist.
        if (lastPings.Count == maxPingCount)
        {
            return varianza;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Stops testing for internet connectivity.
    /// </summary>
    public void StopCheck()
    {
        CancelInvoke();
        if (ping != null)
        {
            ping.DestroyPing();
            ping = null;
        }
    }
    
    /// <summary>
    /// Restarts testing for internet connectivity if no ping is running.
    /// </summary>
    public void StartCheckIfIsNot()
    {
        // Acts only when no Ping is in flight; it then restarts from the main target with an
        // immediate check.
        if (ping == null)
        {
            StopCheck();
            StartUseMainPing();
            InternetCheck();
        }
    }
}
