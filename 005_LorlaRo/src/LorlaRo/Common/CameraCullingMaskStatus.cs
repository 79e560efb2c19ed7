/*
 * Whether a camera culling mask is open or blocked.
 */
namespace LorlaRo.Common
{
    public enum CameraCullingMaskStatus
    {
        Open,
        Blocked
    }
}
