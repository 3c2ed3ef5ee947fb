using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Base of the head tracking services (the device's, or a fake one).
    /// </summary>
    public abstract class AbstractHeadTrackingService : MonoBehaviour, IHeadTrackingService
    {
        public abstract event ServiceReady OnServiceReady;
        public abstract event ServiceInitializationFailed OnServiceFailed;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; protected set; }

        public abstract void GlobalInitialization();

        public abstract void ResetCentering();
    }
}
