/*
 * Drives two screen effects through one material: a breathalyzer preset supplies distortion
 * values, and a tiredness preset plus a blink coroutine supply an eyelid value. Levels come from
 * the exercise parameters in Init, and later from the Apply methods and their step-by-one
 * wrappers, which write the new level back to the modified parameters. Update pushes the eyelid
 * value every frame while tiredness is on. OnRenderImage runs the material passes only while
 * either effect is active.
 */
using System.Collections;
using cerberus.core;
using TellaDor.Services;
using UnityEngine;

public class UserBehavior : MonoBehaviour
{
    public Material m_Mat;
    /// <summary>
    /// When both flags are false, OnRenderImage skips every pass. _tirednessLevel also keeps the
    /// blink loop running.
    /// </summary>
    private bool _tirednessLevel;
    private bool _breathalyerLevel;

    public UserBehaviorPreset BreathalyerHighLevel;
    public UserBehaviorPreset BreathalyerMediumLevel;
    public UserBehaviorPreset BreathalyerLowLevel;
    public UserBehaviorPreset BreathalyerNoneLevel;
    public UserBehaviorPreset TirednessHighLevel;
    public UserBehaviorPreset TirednessMediumLevel;
    public UserBehaviorPreset TirednessNoneLevel;

    private UserBehaviorPreset CurrentTirednessPreset;
    private UserBehaviorPreset CurrentBreathalyerPreset;
    private TirednessLevel CurrentTirednessLevel;
    private BreathalyzerLevel CurrentBreathalyerLevel;
    /// <summary>
    /// Eyelid value sent as _Dimensions.y. The coroutine moves it between currentEyeCloseLimit and
    /// the tiredness preset's m_EyeClose.
    /// </summary>
    private float currentEyeClose = 0.5F;
    private float currentEyeCloseLimit = 0.1F;
    private Coroutine coroutine;

    private IContextService contextService;

    void Start()
    {
    }

    /// <summary>
    /// The coroutine only changes currentEyeClose; this per-frame copy to the material is what
    /// makes each blink step visible.
    /// </summary>
    void Update()
    {
        SetTirednessPreset();
    }

    /// <summary>
    /// Must run before any level change, because StoreInContext uses the context stored here. A
    /// missing key leaves that effect untouched. With updateTiredness false, tiredness is forced to
    /// the NONE preset.
    /// </summary>
    public void Init(IContextService context, bool updateTiredness = true)
    {
        contextService = context;

        string brealyzer = string.Empty;
        string tiredness = string.Empty;

        if (contextService.OriginalExerciseParameteres.TryGetValue("BREATHALYZER_LEVEL", out brealyzer))
        {
            switch (brealyzer)
            {
                case "HIGH":
                    CurrentBreathalyerPreset = BreathalyerHighLevel;
                    CurrentBreathalyerLevel = BreathalyzerLevel.HIGH;
                    _breathalyerLevel = true;
                    break;
                case "MEDIUM":
                    CurrentBreathalyerPreset = BreathalyerMediumLevel;
                    CurrentBreathalyerLevel = BreathalyzerLevel.MEDIUM;
                    _breathalyerLevel = true;
                    break;
                case "LOW":
                    CurrentBreathalyerPreset = BreathalyerLowLevel;
                    CurrentBreathalyerLevel = BreathalyzerLevel.LOW;
                    _breathalyerLevel = true;
                    break;
                case "NONE":
                    CurrentBreathalyerPreset = BreathalyerNoneLevel;
                    CurrentBreathalyerLevel = BreathalyzerLevel.NONE;
                    _breathalyerLevel = false;
                    break;
            }

            ApplyBreathalyerPreset();
        }

        if (contextService.OriginalExerciseParameteres.TryGetValue("TIREDNESS_LEVEL", out tiredness))
        {
            if (updateTiredness)
            {
                switch (tiredness)
                {
                    case "HIGH":
                        if (!_breathalyerLevel)
                        {
                            CurrentBreathalyerPreset = BreathalyerNoneLevel;
                        }

                        // HIGH lets the eye close fully (limit 0), while MEDIUM stops at 0.35.
                        currentEyeCloseLimit = 0;
                        CurrentTirednessPreset = TirednessHighLevel;
                        CurrentTirednessLevel = TirednessLevel.HIGH;
                        StartTirednessCoroutine();
                        break;
                    case "MEDIUM":
                        if (!_breathalyerLevel)
                        {
                            CurrentBreathalyerPreset = BreathalyerNoneLevel;
                        }

                        currentEyeCloseLimit = 0.35F;
                        CurrentTirednessPreset = TirednessMediumLevel;
                        CurrentTirednessLevel = TirednessLevel.MEDIUM;
                        StartTirednessCoroutine();
                        break;
                    case "NONE":
                        CurrentTirednessPreset = TirednessNoneLevel;
                        CurrentTirednessLevel = TirednessLevel.NONE;
                        // Clearing the flag ends a running blink loop at its next outer check; the
                        // coroutine is not stopped here.
                        _tirednessLevel = false;
                        break;
                }
            }
            else
            {
                CurrentTirednessLevel = TirednessLevel.NONE;
                CurrentTirednessPreset = TirednessNoneLevel;
            }

            // Blinking starts from the preset's open-eye value.
            currentEyeClose = CurrentTirednessPreset.m_EyeClose;
            ApplyTirednessPreset();
        }
    }

    private void ApplyBreathalyerPreset()
    {
        // Sends all eight breathalyzer values. Nothing in this class sets them per frame, so the
        // material keeps them until the next call.
        m_Mat.SetFloat("_RGBShiftFactor", CurrentBreathalyerPreset.m_RGBShiftFactor);
        m_Mat.SetFloat("_RGBShiftPower", CurrentBreathalyerPreset.m_RGBShiftPower);
        m_Mat.SetFloat("_GhostSeeRadius", CurrentBreathalyerPreset.m_GhostSeeRadius);
        m_Mat.SetFloat("_GhostSeeMix", CurrentBreathalyerPreset.m_GhostSeeMix);
        m_Mat.SetFloat("_GhostSeeAmplitude", CurrentBreathalyerPreset.m_GhostSeeAmplitude);
        m_Mat.SetFloat("_Frequency", CurrentBreathalyerPreset.m_Frequency);
        m_Mat.SetFloat("_Period", CurrentBreathalyerPreset.m_Period);
        m_Mat.SetFloat("_Amplitude", CurrentBreathalyerPreset.m_Amplitude);
    }

    private void ApplyTirednessPreset()
    {
        // x is fixed at 0.8 and only y varies, carrying the eyelid value.
        m_Mat.SetVector("_Dimensions", new Vector4(0.8f, currentEyeClose, 0, 0));
        m_Mat.SetFloat("_RandomNumber", 1f);
    }

    private void SetTirednessPreset()
    {
        if (_tirednessLevel)
        {
            ApplyTirednessPreset();
        }
    }

    private void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // With both effects off, the image is copied unchanged and no temporary textures are
        // taken.
        if (!_breathalyerLevel && !_tirednessLevel)
        {
            Graphics.Blit(src, dst);
            return;
        }

        // The pass choice below reads m_Type and m_SleepyEye, so a breathalyzer-only state uses
        // the None tiredness preset.
        if (ObjectUtil.IsNull(CurrentTirednessPreset))
        {
            CurrentTirednessPreset = TirednessNoneLevel;
        }

        // Two screen-sized temporaries let the passes ping-pong. Both are released at the end of
        // each frame that takes them.
        RenderTexture tmp = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);
        RenderTexture tmp1 = RenderTexture.GetTemporary(Screen.width, Screen.height, 0);
        // Pass 0 always runs first, then pass 1 for ET_Rotated or pass 2 otherwise, then pass 4,
        // and pass 3 last only with m_SleepyEye. For example, ET_Splitted with sleepy eye goes
        // src→tmp (0), tmp→tmp1 (2), tmp1→tmp (4), tmp→dst (3).
        Graphics.Blit(src, tmp, m_Mat, 0);

        if (CurrentTirednessPreset.m_Type == UserBehaviorPreset.EType.ET_Rotated)
        {
            if (CurrentTirednessPreset.m_SleepyEye)
            {
                Graphics.Blit(tmp, tmp1, m_Mat, 1);
                Graphics.Blit(tmp1, tmp, m_Mat, 4);
                Graphics.Blit(tmp, dst, m_Mat, 3);
            }
            else
            {
                Graphics.Blit(tmp, tmp1, m_Mat, 1);
                Graphics.Blit(tmp1, dst, m_Mat, 4);
            }
        }
        else
        {
            if (CurrentTirednessPreset.m_SleepyEye)
            {
                Graphics.Blit(tmp, tmp1, m_Mat, 2);
                Graphics.Blit(tmp1, tmp, m_Mat, 4);
                Graphics.Blit(tmp, dst, m_Mat, 3);
            }
            else
            {
                Graphics.Blit(tmp, tmp1, m_Mat, 2);
                Graphics.Blit(tmp1, dst, m_Mat, 4);
            }
        }

        RenderTexture.ReleaseTemporary(tmp);
        RenderTexture.ReleaseTemporary(tmp1);
    }

    /// <summary>
    /// Unlike Init, this also records the level name in the modified parameters. HIGH is stored as
    /// "HIGH", the same string Init matches.
    /// </summary>
    internal void ApplyBreathalyerLevel(BreathalyzerLevel level)
    {
        switch (level)
        {
            case BreathalyzerLevel.HIGH:
                CurrentBreathalyerPreset = BreathalyerHighLevel;
                CurrentBreathalyerLevel = BreathalyzerLevel.HIGH;
                _breathalyerLevel = true;
                break;
            case BreathalyzerLevel.MEDIUM:
                CurrentBreathalyerPreset = BreathalyerMediumLevel;
                CurrentBreathalyerLevel = BreathalyzerLevel.MEDIUM;
                _breathalyerLevel = true;
                break;
            case BreathalyzerLevel.LOW:
                CurrentBreathalyerPreset = BreathalyerLowLevel;
                CurrentBreathalyerLevel = BreathalyzerLevel.LOW;
                _breathalyerLevel = true;
                break;
            case BreathalyzerLevel.NONE:
                CurrentBreathalyerPreset = BreathalyerNoneLevel;
                CurrentBreathalyerLevel = BreathalyzerLevel.NONE;
                _breathalyerLevel = false;
                break;
        }

        ApplyBreathalyerPreset();
        StoreInContext("BREATHALYZER_LEVEL", level.ToString());
    }

    /// <summary>
    /// With updateTiredness false, the NONE preset is applied but the passed level is still stored.
    /// NONE stops the coroutine at once instead of waiting for the current cycle.
    /// </summary>
    internal void ApplyTirednessLevel(TirednessLevel level, bool updateTiredness = true)
    {
        if (updateTiredness)
        {
            switch (level)
            {
                case TirednessLevel.HIGH:
                    CurrentTirednessPreset = TirednessHighLevel;
                    CurrentTirednessLevel = TirednessLevel.HIGH;
                    currentEyeCloseLimit = 0;
                    // Switching between HIGH and MEDIUM reuses the running coroutine, which reads
                    // the new limit and preset on its next steps.
                    StartTirednessCoroutine();
                    break;
                case TirednessLevel.MEDIUM:
                    CurrentTirednessPreset = TirednessMediumLevel;
                    CurrentTirednessLevel = TirednessLevel.MEDIUM;
                    currentEyeCloseLimit = 0.35F;
                    StartTirednessCoroutine();
                    break;
                case TirednessLevel.NONE:
                    CurrentTirednessPreset = TirednessNoneLevel;
                    CurrentTirednessLevel = TirednessLevel.NONE;
                    _tirednessLevel = false;
                    if (ObjectUtil.IsNotNull(coroutine))
                    {
                        StopCoroutine(coroutine);
                    }

                    break;
            }
        }
        else
        {
            CurrentTirednessLevel = TirednessLevel.NONE;
            CurrentTirednessPreset = TirednessNoneLevel;
        }

        currentEyeClose = CurrentTirednessPreset.m_EyeClose;
        ApplyTirednessPreset();
        StoreInContext("TIREDNESS_LEVEL", level.ToString());
    }

    void StartTirednessCoroutine()
    {
        // Prevents a second coroutine from blinking the same value.
        if (_tirednessLevel)
        {
            return;
        }

        _tirednessLevel = true;
        coroutine = StartCoroutine("StartBlinkCoroutine");
    }

    /// <summary>
    /// Each cycle waits 4–7 s, closes by 0.0025 per frame down to the limit, holds for 0.7–1.4 s,
    /// then opens by 0.05 per frame back to m_EyeClose. With m_EyeClose 0.2 and HIGH's limit 0,
    /// closing takes 80 frames and opening takes 4.
    /// </summary>
    IEnumerator StartBlinkCoroutine()
    {
        while (_tirednessLevel)
        {
            yield return new WaitForSeconds(Random.Range(4f, 7f));

            while (currentEyeClose > currentEyeCloseLimit)
            {
                // Clamps so the value lands exactly on the limit instead of stepping past it.
                if (currentEyeClose - 0.0025f < currentEyeCloseLimit)
                {
                    currentEyeClose = currentEyeCloseLimit;
                }
                else
                {
                    currentEyeClose -= 0.0025f;
                }

                yield return null;
            }

            yield return new WaitForSeconds(Random.Range(0.7f, 1.4f));

            while (currentEyeClose < CurrentTirednessPreset.m_EyeClose)
            {
                if (currentEyeClose + 0.05f > CurrentTirednessPreset.m_EyeClose)
                {
                    currentEyeClose = CurrentTirednessPreset.m_EyeClose;
                }
                else
                {
                    currentEyeClose += 0.05f;
                }

                yield return null;
            }

            // Ends each cycle on the current preset's value, which may have changed during the
            // blink.
            currentEyeClose = CurrentTirednessPreset.m_EyeClose;
        }
    }

    private void OnDisable()
    {
        if (ObjectUtil.IsNotNull(coroutine))
        {
            StopCoroutine(coroutine);
        }
    }

    /// <summary>
    /// Restarts blinking after re-enable if tiredness is still on, because OnDisable stopped it.
    /// </summary>
    private void OnEnable()
    {
        if (_tirednessLevel)
        {
            coroutine = StartCoroutine("StartBlinkCoroutine");
        }
    }

    /// <summary>
    /// Steps one value up or down in the enum's numeric order. Stepping past either end does
    /// nothing.
    /// </summary>
    public void ApplyNextBreathalyerLevel(bool nextLevel)
    {
        if (nextLevel)
        {
            if (System.Enum.IsDefined(typeof(BreathalyzerLevel), (int)CurrentBreathalyerLevel + 1))
            {
                var nextCurrentBreathalyerLevel = (BreathalyzerLevel)((int)CurrentBreathalyerLevel + 1);
                CurrentBreathalyerLevel = nextCurrentBreathalyerLevel;
                ApplyBreathalyerLevel(nextCurrentBreathalyerLevel);
            }
        }
        else if (System.Enum.IsDefined(typeof(BreathalyzerLevel), (int)CurrentBreathalyerLevel - 1))
        {
            var nextCurrentBreathalyerLevel = (BreathalyzerLevel)((int)CurrentBreathalyerLevel - 1);
            CurrentBreathalyerLevel = nextCurrentBreathalyerLevel;
            ApplyBreathalyerLevel(nextCurrentBreathalyerLevel);
        }
    }

    /// <summary>
    /// Same stepping for tiredness, applied through ApplyTirednessLevel with updateTiredness true.
    /// </summary>
    public void ApplyNextTirednessLevel(bool nextLevel)
    {
        if (nextLevel)
        {
            if (System.Enum.IsDefined(typeof(TirednessLevel), (int)CurrentTirednessLevel + 1))
            {
                var nextCurrentTirednessLevel = (TirednessLevel)((int)CurrentTirednessLevel + 1);
                CurrentTirednessLevel = nextCurrentTirednessLevel;
                ApplyTirednessLevel(nextCurrentTirednessLevel);
            }
        }
        else if (System.Enum.IsDefined(typeof(TirednessLevel), (int)CurrentTirednessLevel - 1))
        {
            var nextCurrentTirednessLevel = (TirednessLevel)((int)CurrentTirednessLevel - 1);
            CurrentTirednessLevel = nextCurrentTirednessLevel;
            ApplyTirednessLevel(nextCurrentTirednessLevel);
        }
    }

    void StoreInContext(string param, string value)
    {
        // Overwrites any earlier value stored for the key.
        contextService.ModifiedExerciseParameteres[param] = value;
    }
}
