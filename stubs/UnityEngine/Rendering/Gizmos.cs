// Stand-in for the engine's Gizmos.DrawSphere (editor scene-view drawing): draws nothing.
namespace UnityEngine
{
    public static partial class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
