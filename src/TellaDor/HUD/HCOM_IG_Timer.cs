/*
 * Draws the exercise clock from SMKTimeManager: elapsed time when the manager is infinite,
 * otherwise remaining time floored at zero. The text is rewritten only when the whole second
 * changes. ShowComponent reloads the session duration and forces a redraw on the next frame.
 */
using System.Globalization;
using TellaDor.Services;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Reloj del ejercicio: muestra el tiempo restante (o el transcurrido si el ejercicio no tiene límite) del
    /// SMKTimeManager, refrescado cada segundo.
    /// </summary>
    public class HCOM_IG_Timer : AbstractHComponent
    {
        [Inject] private SMKTimeManager _timeManager;
        [Inject] private IContextService _contextService;

        private HDES_IG_Timer _timerDescriptor;
        /// <summary>
        /// -1 matches no real second, so the first Update after showing always draws.
        /// </summary>
        private int _lastShownSecond = -1;

        /// <summary>
        /// Duración total del ejercicio en segundos (0 si no tiene límite).
        /// </summary>
        protected float ExerciseTime { get; private set; }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            ParseDescriptor(descriptor);
        }

        public override void ShowComponent(object screenData)
        {
            string sessionTime;
            float exerciseTime;
            // A missing SESSION_TIME, or one that does not parse as an invariant-culture float,
            // gives 0. "90.5" gives 90.5 whatever the system culture is.
            ExerciseTime = _contextService.OriginalExerciseParameteres.TryGetValue("SESSION_TIME", out sessionTime)
                           && float.TryParse(sessionTime, NumberStyles.Float, CultureInfo.InvariantCulture, out exerciseTime)
                ? exerciseTime
                : 0f;
            _lastShownSecond = -1;
        }

        protected virtual void ParseDescriptor(IHComponentDescriptor descriptor)
        {
            // A descriptor of another type throws here, and SetShowTime relies on this having run.
            _timerDescriptor = (HDES_IG_Timer) descriptor;
        }

        protected virtual void SetShowTime(float showTime)
        {
            int dMinutes, mMinutes, dSeconds, mSeconds;
            TimeUtils.GetNumbersForTime(showTime, out dMinutes, out mMinutes, out dSeconds, out mSeconds);
            _timerDescriptor.TimerText.text = string.Format("{0}{1}:{2}{3}", dMinutes, mMinutes, dSeconds, mSeconds);
        }

        private void Update()
        {
            if (_timeManager == null)
            {
                return;
            }

            float showTime = _timeManager.IsInfinite ? _timeManager.GetCurrentTime() : UnityEngine.Mathf.Max(0f, _timeManager.GetRemainingTime());
            // Truncation makes 65.9 and 65.1 both give 65, so the label is set once per second
            // rather than every frame.
            int second = (int) showTime;
            if (second != _lastShownSecond)
            {
                _lastShownSecond = second;
                SetShowTime(showTime);
            }
        }
    }
}
