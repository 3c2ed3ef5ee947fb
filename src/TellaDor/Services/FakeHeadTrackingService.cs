/*
 * Head-tracking service whose global initialization reports ready immediately and whose
 * recentering does nothing.
 */
using UnityEngine;
using TellaDor.HeadTracking.Models;
using TellaDor.Utils;
using VRC.HeadTracking;

namespace TellaDor.Services
{
    public class FakeHeadTrackingService : AbstractHeadTrackingService
    {
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public override void ResetCentering()
        {
        }

        public override void GlobalInitialization()
        {
            // Set before the event is raised, so handlers of the ready event already see the
            // service as ready.
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
    }
}
