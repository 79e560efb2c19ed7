/*
 * Scene identifiers whose implicit values run 0 to 4 in declaration order.
 */
namespace LorlaRo.Core
{
    public enum SceneName
    {
        Main,
        SelderexLive,
        Login,
        CaptureScene,
        Lobby
    }
}
