/*
 * Keeps one target value per key and raises OnTargetChange on each SetTarget. InitializeInScene
 * empties the targets and then reports the service ready. FinalizeInScene empties them again and
 * clears the ready flag, so no target carries over from one scene to the next.
 */
using System.Collections.Generic;

namespace TellaDor.Services
{
    /// <summary>
    /// Scene service that keeps the targets set for the driver (pedals, speedometer, tachometer)
    /// and tells its listeners when one changes.
    /// </summary>
    public class DriverTargetService : IDriverTargetService
    {
        public enum TargetKey
        {
            Accelerator,
            Clutch,
            Brake,
            Speedometer,
            Tachometer
        }

        /// <summary>
        /// Holds at most one value per key; a key that was never set reads as null through
        /// GetTarget.
        /// </summary>
        private readonly Dictionary<TargetKey, ITargetValue> _targets = new Dictionary<TargetKey, ITargetValue>();

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }
        public int MaxPoints { get; private set; }
        public int CurrentPoints { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event TargetChange OnTargetChange;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            _targets.Clear();
            IsServiceReady = true;

            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            _targets.Clear();
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public ITargetValue GetTarget(TargetKey targetType)
        {
            ITargetValue targetValue;
            // A key with no entry gives null instead of throwing.
            return _targets.TryGetValue(targetType, out targetValue) ? targetValue : null;
        }

        public void SetTarget(TargetKey targetType, ITargetValue targetValue)
        {
            // Replaces any earlier value for the key, and null may be stored. Listeners are told
            // on every call, even when the same value is set again, since nothing compares old and
            // new.
            _targets[targetType] = targetValue;
            if (ObjectUtil.IsNotNull(OnTargetChange))
            {
                OnTargetChange(targetType, targetValue);
            }
        }
    }
}
