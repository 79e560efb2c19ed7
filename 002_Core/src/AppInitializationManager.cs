using UnityEngine;

/// <summary>
/// Execution orders ([DefaultExecutionOrder]) of the services that must be ready before any other
/// script runs: the extreme priority ones first (the service provider), then those whose Awake the
/// others rely on.
/// </summary>
public static class AppInitializationManager
{
    public const int EXTREME_PRIORITY_EXECUTION_ORDER = -10000;
    public const int BEFORE_AWAKE_EXECUTION_ORDER = -5000;
}
