/// <summary>
/// Tooltip text keys with fixed values 0 to 3, numbered separately from TooltipKeys, so matching
/// names do not share numbers.
/// </summary>
public enum TooltipStringKey
{
    TooltipMicrophone = 0,
    TooltipFeatures = 1,
    TooltipParlAI = 2,
    TooltipFeaturesMyCapture = 3,
}
