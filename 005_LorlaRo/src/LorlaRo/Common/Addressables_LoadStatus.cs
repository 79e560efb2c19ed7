/*
 * Load state of an Addressables-loaded item.
 */
namespace LorlaRo.Common
{
    public enum Addressables_LoadStatus
    {
        None,
        Loading,
        Unload,
        Loaded
    }
}
