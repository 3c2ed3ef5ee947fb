/*
 * Asset holding one set of screen-effect values. UserBehavior copies the RGB shift, ghost and
 * distortion fields to its material for a breathalyzer preset, and reads m_SleepyEye, m_Type and
 * m_EyeClose for a tiredness preset. Range attributes limit only the Inspector sliders.
 */
using System;
using UnityEngine;

[Serializable]
public class UserBehaviorPreset : ScriptableObject
{
    [HeaderAttribute("RGB Shift")]
    [SerializeField][Range(0.0F, 0.05F)]
    public float m_RGBShiftFactor;
    [SerializeField][Range(0.0F, 16.0F)]
    public float m_RGBShiftPower = 3.0f;
    
    [HeaderAttribute("Ghost")]
    [SerializeField][Range(0.0F, 0.06F)]
    public float m_GhostSeeRadius = 0.01f;
    [SerializeField][Range(0.0F, 1.0F)]
    public float m_GhostSeeMix = 0.5f;
    [SerializeField][Range(0.0F, 0.2F)]
    public float m_GhostSeeAmplitude = 0.05f;
    
    [HeaderAttribute("Distortion")]
    [SerializeField][Range(0.0F, 8.0F)]
    public float m_Frequency = 1.0f;
    [SerializeField][Range(0.0F, 4.0F)]
    public float m_Period = 1.5f;
    [SerializeField][Range(0.0F, 16.0F)]
    public float m_Amplitude = 1.0f;

    [HeaderAttribute("SleepyEye")]
    [SerializeField]
    public bool m_SleepyEye;

    /// <summary>
    /// ET_Rotated selects pass 1 in UserBehavior's render chain; any other value selects pass 2.
    /// </summary>
    [SerializeField]
    public EType m_Type;

    /// <summary>
    /// Open-eye value that the blink returns to; UserBehavior's limits of 0 and 0.35 are compared
    /// against it.
    /// </summary>
    [SerializeField]
    [Range(0.0f, 0.5f)]
    public float m_EyeClose = 0.2f;

    [Serializable]
    public enum EType
    {
        ET_Rotated,
        ET_Splitted
    }
}
