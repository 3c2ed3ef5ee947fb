// Stand-in for the effect settings of the post-processing package (PostProcessEffectSettings, its
// parameters and the effects src/ reads): holders of each parameter's value and override state, with the
// package's documented defaults; nothing is rendered.
using System;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// Lacks the package's implicit conversion to T and its Override and Interp methods, so callers
    /// read value.
    /// </summary>
    [Serializable]
    public class ParameterOverride<T>
    {
        public bool overrideState;
        public T value;
    }

    [Serializable]
    public sealed class FloatParameter : ParameterOverride<float>
    {
    }

    [Serializable]
    public sealed class BoolParameter : ParameterOverride<bool>
    {
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter { overrideState = true, value = false };
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
        public FloatParameter thicknessModifier = new FloatParameter { value = 1f };
    }

    public sealed class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
        public FloatParameter threshold = new FloatParameter { value = 1f };
        public FloatParameter softKnee = new FloatParameter { value = 0.5f };
        public FloatParameter clamp = new FloatParameter { value = 65472f };
        public FloatParameter diffusion = new FloatParameter { value = 7f };
        public FloatParameter anamorphicRatio = new FloatParameter { value = 0f };
        public BoolParameter fastMode = new BoolParameter { value = false };
    }

    public sealed class ColorGrading : PostProcessEffectSettings
    {
        public FloatParameter temperature = new FloatParameter { value = 0f };
        public FloatParameter postExposure = new FloatParameter { value = 0f };
        public FloatParameter saturation = new FloatParameter { value = 0f };
        public FloatParameter contrast = new FloatParameter { value = 0f };
    }

    /// <summary>
    /// These three stay empty here; in the package each has its own parameters beyond enabled.
    /// </summary>
    public sealed class ScreenSpaceReflections : PostProcessEffectSettings
    {
    }

    public sealed class DepthOfField : PostProcessEffectSettings
    {
    }

    public sealed class MotionBlur : PostProcessEffectSettings
    {
    }
}
