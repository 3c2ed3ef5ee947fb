// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessVolume and PostProcessProfile
// (post-processing package): a volume holds a profile, a profile holds the settings of its effects.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
    }

    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        // The profile's settings of that effect, or null if it has none.
        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (var setting in settings)
            {
                var found = setting as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
