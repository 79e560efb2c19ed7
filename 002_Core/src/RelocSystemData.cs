/*
 * Relocalization settings: inference endpoint, JPEG quality, timeout and maximum retry count.
 */
using UnityEngine;

[System.Serializable]
public struct RelocSystemData
{
    public string inferenceUrl;
    public int relocJpegQuality;
    public int relocalizationTimeout;
    public int relocalizationMaxTries;
}
