// Stand-in for the namespace UnityEngine.PostProcessing (the older Post Processing Stack v1): src/ imports
// it but uses none of its types, so its camera component is here only for the namespace to exist.
namespace UnityEngine.PostProcessing
{
    public sealed class PostProcessingBehaviour : MonoBehaviour
    {
    }
}
