/*
 * What to do when deactivating an object not active in hierarchy.
 */
namespace LorlaRo.Common
{
    public enum IfNotDeactiveInHierarchyActivationType
    {
        DoNotDeactivate,
        DeactivateSuddenly
    }
}
