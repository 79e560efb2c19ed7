// Stand-in for the engine's UnityEngine.ISerializationCallbackReceiver: called around serialization,
// which in the stand-in is the copy Instantiate makes.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
