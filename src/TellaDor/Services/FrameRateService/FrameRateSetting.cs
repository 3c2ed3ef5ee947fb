/*
 * A settings asset read by FrameRateService. Frame rates are compared with a strict greater-than
 * to choose a band. Intervals are seconds passed to WaitForSeconds. The speed is in km/h and is
 * compared at-or-below to allow the lower-priority cameras.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.FrameRateService
{
    [Serializable, CreateAssetMenu(fileName = "FrameRateSetting.asset", menuName = "ScenerySetting/Frame Rate Setting", order = 2000)]
    public class FrameRateSetting : ScriptableObject
    {
        public int HighFrameRate = 45;
        public int MidHighFrameRate = 35;
        public int MidLowFrameRate = 30;
        public int LowFrameRate = 20;
        public float HighUpdateInterval = .01F;
        public float MidHighUpdateInterval = .01F;
        public float MidLowUpdateInterval = .01F;
        public float LowUpdateInterval = .01F;
        public float SpeedToRenderSecondaryRearviews = 5;
    }
}
