/// <summary>
/// Tooltip identifiers with implicit values 0 to 4 in declared order.
/// </summary>
public enum TooltipKeys
{
    MicrophoneTooltip,
    FeatureTooltip,
    BountyTooltip,
    ParlAITooltip,
    FeatureMyCaptureTooltip
}
