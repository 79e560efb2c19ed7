/*
 * Scene change state; Changed is zero, so it is the default value.
 */
namespace LorlaRo.Core
{
    public enum ChangeSceneStatus
    {
        Changed = 0,
        Changing = 1,
    }
}
