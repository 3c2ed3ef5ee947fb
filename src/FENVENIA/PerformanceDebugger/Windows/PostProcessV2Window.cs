/*
 * Builds an IMGUI debug window for tweaking post-processing stack v2 effect settings and
 * reflection probe intensity at runtime. Refresh collects the PostProcessVolume components in the
 * scene, keeps their shared profiles in a parallel array and caches the reflection probes. DoStart
 * calls it, and the Refresh button calls it again. PrintWindow draws a post-processing switch that
 * calls the injected environment service, then collapsible sections, each opened by its own button
 * and flag, that write edits straight into the profile settings. Nothing is rescanned until
 * Refresh runs again, so volumes or probes added later are not listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class PostProcessV2Window : BaseWindow
    {
        /// <summary>
        /// Filled by Zenject field injection. Only the post-processing switch uses it, passing it
        /// the new flag.
        /// </summary>
        [Inject]
        private TellaDor.Services.EnvironmentService.IEnvironmentService _environmentService;

        /// <summary>
        /// Volumes found by the last Refresh. This stays null until Refresh has run.
        /// </summary>
        PostProcessVolume[] _volume;

        /// <summary>
        /// Runs parallel to _volume: entry i is the sharedProfile of volume i. A profile used by
        /// two volumes appears twice and is drawn twice in each section.
        /// </summary>
        PostProcessProfile[] _profiles;

        /// <summary>
        /// Local flag that starts false and is never read back from the service. It only reflects
        /// what the button last sent.
        /// </summary>
        private bool _postProcessEnabled = false;

        /// <summary>
        /// One flag per collapsible section. Each header button flips its flag, and the section
        /// body is drawn only while the flag is true. The flags keep their values between GUI
        /// passes.
        /// </summary>
        private bool printAmbientOcc = false;
        private bool printBloom = false;
        private bool _printColorGrading = false;
        private bool _printScreenSpaceReflection = false;
        private bool _printDepthOfField = false;
        private bool _printMotionBlur = false;

        Vector2 _scroll = Vector3.zero;

        /// <summary>
        /// Value offered to the reflection probes. It starts at 0.5 instead of being read from any
        /// probe, and it reaches the probes only when Apply is pressed.
        /// </summary>
        float _intensity = 0.5f;
        bool _printReflections = false;

        /// <summary>
        /// Probes cached by the last Refresh. Apply writes only to these.
        /// </summary>
        List<ReflectionProbe> _reflections = new List<ReflectionProbe>();

        #region Structures

        protected override Vector2 WindowSize()
        {
            return new Vector2(350, 450);
        }

        #endregion

        #region Functions

        protected override void DoStart()
        {
            Refresh();
        }

        protected override void PrintWindow()
        {
            // Both arrays are null only before the first Refresh. A scene with no volumes gives
            // empty arrays, so the sections then list no profiles and this message does not
            // appear.
            if (_volume == null || _profiles == null)
            {
                PrintError();
                PrintRefresh();
                return;
            }

            // Drawn above the scroll view so the switch stays in view while the sections scroll.
            PrintPostprocessEnabled();

            // Must be paired with the EndScrollView below. The returned position is stored so the
            // scroll offset survives from one GUI pass to the next.
            _scroll = GUILayout.BeginScrollView(_scroll);

            PrintAmbientOcc();
            PrintBloom();
            PrintColorGrading();
            PrintScreenSpaceReflection();
            PrintDepthOfField();
            PrintMotionBlur();

            PrintReflectionIntensity();

            GUILayout.EndScrollView();

            // Placed after the scroll view so the button stays visible however long the open
            // sections grow.
            PrintRefresh();
        }

        private void PrintRefresh()
        {
            GUILayout.BeginHorizontal();

            if (GUILayout.Button("Refresh"))
            {
                Refresh();
            }

            GUILayout.EndHorizontal();
        }

        private void Refresh()
        {
            // FindObjectsOfType skips objects on inactive GameObjects, so those volumes are not
            // listed until they are active and Refresh runs.
            _volume = FindObjectsOfType<PostProcessVolume>();
            _profiles = new PostProcessProfile[_volume.Length];

            for (int i = 0; i < _volume.Length; i++)
            {
                // sharedProfile is the profile asset itself. Edits made here therefore change it
                // for every volume that references it, not a per-volume copy.
                _profiles[i] = _volume[i].sharedProfile;
            }

            _reflections = FindObjectsOfType<ReflectionProbe>().ToList();
        }

        private void PrintPostprocessEnabled()
        {
            GUILayout.BeginHorizontal();

            // The Toggle's return value is discarded, so it only displays the flag. Clicking it
            // changes nothing; only the button below flips the state.
            GUILayout.Toggle(_postProcessEnabled, "Enabled PostProcessing");

            if (GUILayout.Button("Change PostProcessing"))
            {
                // The flag is flipped before the call so the service receives the same state the
                // toggle shows on the next pass.
                _postProcessEnabled = !_postProcessEnabled;
                _environmentService.SetActiveBridgeManager(_postProcessEnabled);
            }

            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Keeps the previous value whenever the text does not parse. For example, a lone "-" typed
        /// at the start of a negative number returns the fallback, so the setting is not reset
        /// while the user is still typing.
        /// </summary>
        private static float ParseFloat(string text, float fallback)
        {
            float result;
            return float.TryParse(text, out result) ? result : fallback;
        }

        private void PrintAmbientOcc()
        {
            if (GUILayout.Button("Ambient Occlusion"))
            {
                printAmbientOcc = !printAmbientOcc;
            }

            if (!printAmbientOcc) { return; }
            foreach (PostProcessProfile profile in _profiles)
            {
                // GetSetting returns null when the profile has no such effect. The
                // UnityEngine.Object bool check then skips that profile.
                AmbientOcclusion ambient = profile.GetSetting<AmbientOcclusion>();
                if (ambient)
                {
                    GUILayout.BeginVertical(GUI.skin.box);

                    GUILayout.Label(profile.name);

                    GUILayout.BeginHorizontal();

                    ambient.enabled.value = GUILayout.Toggle(ambient.enabled.value, "Enabled");

                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();

                    GUILayout.Label("Intensity");

                    // The slider and the text field edit the same value in turn: the slider result
                    // is formatted into the field, and the parsed field text is what gets stored.
                    // Because "#.##" keeps at most two decimals, a value of 1.234 is shown as
                    // "1.23" and stored as 1.23 in the same pass.
                    ambient.intensity.value = GUILayout.HorizontalSlider(ambient.intensity.value, 0, 4);
                    ambient.intensity.value = ParseFloat(GUILayout.TextField(ambient.intensity.value.ToString("#.##")), ambient.intensity.value);

                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();

                    GUILayout.Label("Thickness Modifier");

                    // Same slider-then-field pattern, with a slider range of 1 to 10.
                    ambient.thicknessModifier.value = GUILayout.HorizontalSlider(ambient.thicknessModifier.value, 1, 10);
                    ambient.thicknessModifier.value = ParseFloat(GUILayout.TextField(ambient.thicknessModifier.value.ToString("#.##")), ambient.thicknessModifier.value);

                    GUILayout.EndHorizontal();

                    GUILayout.EndVertical();
                }
            }
        }

        private void PrintBloom()
        {
            if (GUILayout.Button("Bloom"))
            {
                printBloom = !printBloom;
            }

            if (!printBloom) { return; }
            foreach (PostProcessProfile profile in _profiles)
            {
                Bloom bloom = profile.GetSetting<Bloom>();
                // Profiles without Bloom are skipped. Each Bloom parameter below gets its own
                // horizontal row.
                if (bloom)
                {
                    GUILayout.BeginVertical(GUI.skin.box);

                    GUILayout.Label(profile.name);

                    GUILayout.BeginHorizontal();

                    bloom.enabled.value = GUILayout.Toggle(bloom.enabled.value, "Enabled");

                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();

                    bloom.intensity.value = GUIFloatFieldHelper.FloatSliderField(new GUIContent("Intenstiy"), bloom.intensity.value, 0f, 10f);

                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();

                    bloom.threshold.value = GUIFloatFieldHelper.FloatSliderField(new GUIContent("Threshold"), bloom.threshold.value, 0f, 10f);

                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();

                    bloom.softKnee.value = GUIFloatFieldHelper.FloatSliderField(new GUIContent("SoftKnee"), bloom.softKnee.value, 0f, 1f);

                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();

                    // Unlike the other Bloom values, Clamp goes through FloatField, and no minimum
                    // or maximum is passed.
                    bloom.clamp.value = GUIFloatFieldHelper.FloatField(new GUIContent("Clamp"), bloom.clamp.value);

                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();

                    bloom.diffusion.value = GUIFloatFieldHelper.FloatSliderField(new GUIContent("Diffusion"), bloom.diffusion.value, 1f, 10f);

                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();

                    bloom.anamorphicRatio.value = GUIFloatFieldHelper.FloatSliderField(new GUIContent("AnamorphicRatio"), bloom.anamorphicRatio.value, -1f, 1f);

                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();

                    // FastMode is a plain on/off switch written straight into the setting.
                    bloom.fastMode.value = GUILayout.Toggle(bloom.fastMode.value, "FastMode");

                    GUILayout.EndHorizontal();

                    GUILayout.EndVertical();
                }
            }
        }

        private void PrintColorGrading()
        {
            if (GUILayout.Button("Color Grading"))
            {
                _printColorGrading = !_printColorGrading;
            }

            if (!_printColorGrading) { return; }

            foreach (PostProcessProfile profile in _profiles)
            {
                ColorGrading colorGrading = profile.GetSetting<ColorGrading>();
                if (colorGrading)
                {

                    // Any exception thrown while drawing this profile's block is caught and
                    // ignored, so the loop goes on to the remaining profiles.
                    try
                    {
                        GUILayout.BeginVertical(GUI.skin.box);

                        GUILayout.Label(profile.name);

                        GUILayout.BeginHorizontal();

                        colorGrading.enabled.value = GUILayout.Toggle(colorGrading.enabled.value, "Enabled");

                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();

                        GUILayout.Label("Temperature");

                        // Same slider-then-field pattern and two-decimal rounding, over -100 to
                        // 100.
                        colorGrading.temperature.value = GUILayout.HorizontalSlider(colorGrading.temperature.value, -100f, 100f);
                        colorGrading.temperature.value = ParseFloat(GUILayout.TextField(colorGrading.temperature.value.ToString("#.##")), colorGrading.temperature.value);

                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();

                        GUILayout.Label("Post-exposure (EV)");

                        // Post-exposure is in EV and uses a -5 to 5 slider range.
                        colorGrading.postExposure.value = GUILayout.HorizontalSlider(colorGrading.postExposure.value, -5f, 5f);
                        colorGrading.postExposure.value = ParseFloat(GUILayout.TextField(colorGrading.postExposure.value.ToString("#.##")), colorGrading.postExposure.value);

                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();

                        GUILayout.Label("Saturation");

                        colorGrading.saturation.value = GUILayout.HorizontalSlider(colorGrading.saturation.value, -100, 100);
                        colorGrading.saturation.value = ParseFloat(GUILayout.TextField(colorGrading.saturation.value.ToString("#.##")), colorGrading.saturation.value);

                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();

                        GUILayout.Label("Contrast");

                        colorGrading.contrast.value = GUILayout.HorizontalSlider(colorGrading.contrast.value, -100, 100);
                        colorGrading.contrast.value = ParseFloat(GUILayout.TextField(colorGrading.contrast.value.ToString("#.##")), colorGrading.contrast.value);

                        GUILayout.EndHorizontal();

                        GUILayout.EndVertical();

                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void PrintScreenSpaceReflection()
        {
            if (GUILayout.Button("Screen Space Reflection"))
            {
                _printScreenSpaceReflection = !_printScreenSpaceReflection;
            }

            if (!_printScreenSpaceReflection) { return; }
            foreach (PostProcessProfile profile in _profiles)
            {
                // Screen space reflections, depth of field and motion blur expose only their
                // enabled switch per profile.
                ScreenSpaceReflections screenSpace = profile.GetSetting<ScreenSpaceReflections>();
                if (screenSpace)
                {
                    GUILayout.BeginVertical(GUI.skin.box);

                    GUILayout.Label(profile.name);

                    GUILayout.BeginHorizontal();

                    screenSpace.enabled.value = GUILayout.Toggle(screenSpace.enabled.value, "Enabled");

                    GUILayout.EndHorizontal();

                    GUILayout.EndVertical();
                }
            }
        }

        private void PrintDepthOfField()
        {
            if (GUILayout.Button("Depth Of Field"))
            {
                _printDepthOfField = !_printDepthOfField;
            }

            if (!_printDepthOfField) { return; }
            foreach (PostProcessProfile profile in _profiles)
            {
                DepthOfField field = profile.GetSetting<DepthOfField>();
                if (field)
                {
                    GUILayout.BeginVertical(GUI.skin.box);

                    GUILayout.Label(profile.name);

                    GUILayout.BeginHorizontal();

                    field.enabled.value = GUILayout.Toggle(field.enabled.value, "Enabled");

                    GUILayout.EndHorizontal();

                    GUILayout.EndVertical();
                }
            }
        }

        private void PrintMotionBlur()
        {
            if (GUILayout.Button("Motion Blur"))
            {
                _printMotionBlur = !_printMotionBlur;
            }

            if (!_printMotionBlur) { return; }
            foreach (PostProcessProfile profile in _profiles)
            {
                MotionBlur blur = profile.GetSetting<MotionBlur>();
                if (blur)
                {
                    GUILayout.BeginVertical(GUI.skin.box);

                    GUILayout.Label(profile.name);

                    GUILayout.BeginHorizontal();

                    blur.enabled.value = GUILayout.Toggle(blur.enabled.value, "Enabled");

                    GUILayout.EndHorizontal();

                    GUILayout.EndVertical();
                }
            }
        }

        private void PrintReflectionIntensity()
        {
            if (GUILayout.Button("Reflection Probe Intensity"))
            {
                _printReflections = !_printReflections;
            }

            if (!_printReflections) { return; }

            GUILayout.BeginHorizontal();

            GUILayout.Label("Intensity");

            // Same slider-then-field pattern, over 0 to 2. This only changes _intensity and does
            // not touch the probes yet.
            _intensity = GUILayout.HorizontalSlider(_intensity, 0, 2);
            _intensity = ParseFloat(GUILayout.TextField(_intensity.ToString("#.##")), _intensity);

            if (GUILayout.Button("Apply"))
            {
                // Writes the single _intensity value to every probe cached by the last Refresh.
                foreach (ReflectionProbe reflection in _reflections)
                {
                    reflection.intensity = _intensity;
                }
            }

            GUILayout.EndHorizontal();
        }

        private void PrintError()
        {
            // Drawn only when PrintWindow finds the caches unset, followed by the Refresh button
            // so the user can fill them.
            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal();

            GUILayout.Label("Profile not found!");

            GUILayout.EndHorizontal();

            GUILayout.EndVertical();
        }

        #endregion
    }
}
