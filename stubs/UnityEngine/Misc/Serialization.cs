// Stand-in for UnityEngine.ISerializationCallbackReceiver (Unity engine): the interface of objects told
// before they are serialized and after they are deserialized.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
