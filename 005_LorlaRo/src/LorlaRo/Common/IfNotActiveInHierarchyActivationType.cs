/*
 * What to do when activating an object inactive in hierarchy.
 */
namespace LorlaRo.Common
{
    public enum IfNotActiveInHierarchyActivationType
    {
        DoNotActivate,
        ActivateSuddenly,
        ActivateOnEnable
    }
}
