// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): a source holds the clip the code
// gives it; no sound is played here.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
    }
}
