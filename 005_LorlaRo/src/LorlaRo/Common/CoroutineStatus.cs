/*
 * Coroutine lifecycle states; Removed shares the value of Dead.
 */
namespace LorlaRo.Common
{
    public enum CoroutineStatus
    {
        Starting,
        Finisced,
        Running,
        WaitingNested,
        MaybeFinisced,
        Dead,
        Removed = Dead
    }
}
