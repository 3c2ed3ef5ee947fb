/*
 * Extends the generic timer to show the time as four text digits and, when an exercise duration is
 * set, as a bar filled by the fraction of that duration.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_LSP_ExerciseTime : HCOM_IG_Timer
    {
        private HDES_LSP_ExerciseTime _descriptor;

        protected override void ParseDescriptor(IHComponentDescriptor descriptor)
        {
            // Casts the component's descriptor rather than the parameter; any other descriptor
            // type throws InvalidCastException.
            _descriptor = (HDES_LSP_ExerciseTime) ComponentDescriptor;
        }

        protected override void SetShowTime(float showTime)
        {
            int dMinutes, mMinutes, mSeconds, dSeconds;

            TimeUtils.GetNumbersForTime(showTime, out dMinutes, out mMinutes, out mSeconds, out dSeconds);


            _descriptor.MinutesSlot[1].text = dMinutes.ToString();
            _descriptor.MinutesSlot[0].text = mMinutes.ToString();
            _descriptor.SecondsSlot[1].text = mSeconds.ToString();
            _descriptor.SecondsSlot[0].text = dSeconds.ToString();

            // A zero duration would give an empty range, so the bar is left untouched in that
            // case.
            if (ExerciseTime != 0f)
            {
                float time = MathUtils.Scale(showTime, 0, ExerciseTime, 0f, 1f);

                _descriptor.TimeBar.fillAmount = time;
            }
        }
    }
}
