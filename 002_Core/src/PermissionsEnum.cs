/// <summary>
/// Device permission kinds; values are implicit, so reordering changes their integers.
/// </summary>
public enum PermissionsEnum
{
    Camera,
    Microphone,
    FineLocation,
    CoarseLocation,
    ExternalStorageRead,
    ExternalStorageWrite,
    MediaImages,
    MediaVideo
}
