/*
 * A requested call: activate, deactivate or none.
 */
namespace LorlaRo.Common
{
    public enum CallActivationType
    {
        Activate,
        Deactivate,
        None
    }
}
