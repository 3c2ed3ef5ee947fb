/*
 * ABS, ASR and ESP each have Active, Enabled and Engaged flags. Only Active and Enabled have
 * setters, so Engaged can't be set through this interface. The differential lock has just an
 * Active flag and its setter.
 */
namespace VehicleDynamics
{
    /// <summary>
    /// The driver aids of a vehicle: ABS, ESP, ASR and differential lock.
    /// </summary>
    public interface IAids
    {
        bool IsAbsActive { get; }
        bool IsAbsEnabled { get; }
        bool IsAbsEngaged { get; }
        bool IsAsrActive { get; }
        bool IsAsrEnabled { get; }
        bool IsAsrEngaged { get; }
        bool IsDifferentialLockActive { get; }
        bool IsEspActive { get; }
        bool IsEspEnabled { get; }
        bool IsEspEngaged { get; }
        void SetAbsActive(bool active);
        void SetAbsEnabled(bool enabled);
        void SetAsrEnabled(bool enabled);
        void SetAsrActive(bool active);
        void SetDifferentialLockActive(bool activated);
        void SetEspActive(bool active);
        void SetEspEnabled(bool enabled);
    }
}
