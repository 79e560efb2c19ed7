/// <summary>
/// Values mirror Android AudioDeviceInfo and AudioManager integers and must keep those numbers.
/// </summary>
public static class AudioManagerConstants
{
    
    public const int TYPE_BUILTIN_EARPIECE = 1;
    public const int TYPE_BUILTIN_SPEAKER = 2;
    public const int TYPE_WIRED_HEADSET = 3;
    public const int TYPE_WIRED_HEADPHONES = 4;
    public const int TYPE_BLUETOOTH_SCO = 7;
    public const int TYPE_BLUETOOTH_A2DP = 8;
    public const int TYPE_HDMI = 9;
    public const int TYPE_HDMI_ARC = 24;
    public const int TYPE_HDMI_EARC = 25;
    public const int TYPE_DOCK = 10;
    public const int TYPE_DOCK_ANALOG = 100;
    public const int TYPE_USB_ACCESSORY = 12;
    public const int TYPE_USB_DEVICE = 11;
    public const int TYPE_USB_HEADSET = 22;
    public const int TYPE_TELEPHONY = 23;
    public const int TYPE_LINE_ANALOG = 18;
    public const int TYPE_LINE_DIGITAL = 19;
    public const int TYPE_FM = 14;
    public const int TYPE_TV_TUNER = 17;
    public const int TYPE_FM_TUNER = 16;
    public const int TYPE_AUX_LINE = 20;
    public const int TYPE_IP = 13;
    public const int TYPE_BUS = 21;
    /// <summary>
    /// Several device types share a value (25, 21, 22, 23, 24), so a value alone cannot tell them
    /// apart.
    /// </summary>
    public const int TYPE_HEARING_AID = 25;
    public const int TYPE_BLE_HEADSET = 21;
    public const int TYPE_BLE_SPEAKER = 22;
    public const int TYPE_ECHO_REFERENCE = 23;
    public const int TYPE_BLE_BROADCAST = 24;
    public const int TYPE_BUILTIN_MIC = 15;
    public const int TYPE_BUILTIN_SPEAKER_SAFE = 1999;
    public const int TYPE_REMOTE_SUBMIX = 1998;
    /// <summary>
    /// Flags for the device query; -1 is the all-devices value.
    /// </summary>
    public const int GET_DEVICES_ALL = -1;
    public const int GET_DEVICES_OUTPUTS = 2;
    
}
