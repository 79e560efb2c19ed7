// Stand-in for the engine's UnityEngine.ISerializationCallbackReceiver: the editor and the loader
// call it around serialization; nothing in the stand-in serializes, so nothing calls it.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
