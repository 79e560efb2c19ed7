/// <summary>
/// Integer codes for audio device types and for device-query flags. Together the device codes cover
/// every integer from 1 to 31 once each, across 31 constants.
/// </summary>
public static class AudioManagerConstants
{
    
    /// <summary>
    /// The codes are not declared in numeric order, so check a new code against the whole list, not
    /// just its neighbours.
    /// </summary>
    public const int TYPE_BUILTIN_EARPIECE = 1;
    public const int TYPE_BUILTIN_SPEAKER = 2;
    public const int TYPE_WIRED_HEADSET = 3;
    public const int TYPE_WIRED_HEADPHONES = 4;
    public const int TYPE_BLUETOOTH_SCO = 7;
    public const int TYPE_BLUETOOTH_A2DP = 8;
    public const int TYPE_HDMI = 9;
    public const int TYPE_HDMI_ARC = 10;
    public const int TYPE_HDMI_EARC = 29;
    public const int TYPE_DOCK = 13;
    public const int TYPE_DOCK_ANALOG = 31;
    public const int TYPE_USB_ACCESSORY = 12;
    public const int TYPE_USB_DEVICE = 11;
    public const int TYPE_USB_HEADSET = 22;
    public const int TYPE_TELEPHONY = 18;
    public const int TYPE_LINE_ANALOG = 5;
    public const int TYPE_LINE_DIGITAL = 6;
    public const int TYPE_FM = 14;
    public const int TYPE_TV_TUNER = 17;
    public const int TYPE_FM_TUNER = 16;
    public const int TYPE_AUX_LINE = 19;
    public const int TYPE_IP = 20;
    public const int TYPE_BUS = 21;
    /// <summary>
    /// Each of these device types has its own value, so a value alone tells them
    /// apart.
    /// </summary>
    public const int TYPE_HEARING_AID = 23;
    public const int TYPE_BLE_HEADSET = 26;
    public const int TYPE_BLE_SPEAKER = 27;
    public const int TYPE_ECHO_REFERENCE = 28;
    public const int TYPE_BLE_BROADCAST = 30;
    public const int TYPE_BUILTIN_MIC = 15;
    public const int TYPE_BUILTIN_SPEAKER_SAFE = 24;
    public const int TYPE_REMOTE_SUBMIX = 25;
    /// <summary>
    /// Flags for the device query; 3 (inputs | outputs) is the all-devices value.
    /// </summary>
    public const int GET_DEVICES_ALL = 3;
    /// <summary>
    /// The GET_DEVICES values share numbers with device codes 2 and 3, so keep query flags and
    /// device types apart; outputs is 2 and all is 3.
    /// </summary>
    public const int GET_DEVICES_OUTPUTS = 2;
    
}
