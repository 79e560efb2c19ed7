// Stand-in for the engine's UnityEngine.Pose: a position and a rotation.
namespace UnityEngine
{
    [System.Serializable]
    public partial struct Pose
    {
        public Vector3 position;
        public Quaternion rotation;

        public Pose(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }
    }
}
