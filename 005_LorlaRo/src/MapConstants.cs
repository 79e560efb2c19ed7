/// <summary>
/// Limits for map latitude, longitude and Web Mercator coordinates, plus a float epsilon.
/// </summary>
public static class MapConstants
{
    public const double LatitudeMax = 85.0511;
    public const double LongitudeMax = 180;

    public const double WebMercMax = 20037508.342789244;

    public const float EpsilonFloatingPoint = 0.00001f;
}
