/*
 * Suspends traffic while a deformable-surface environment event is active, then restores it. The
 * constructor runs the ready handler at once or waits for OnReady; that handler subscribes to the
 * surface environment's events, and Release removes that subscription.
 */
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services
{
    public class DeformableSurfaceTraffic
    { 
        private ITrafficService _trafficService;
        private IEnvironmentComponents _environmentComponents;
        private IDeformableSurfaceEnvironment _dsEnvironment;
        /// <summary>
        /// Intensity saved when an event enables and written back when it disables.
        /// </summary>
        private float _currentTrafficIntensity;
        
        public DeformableSurfaceTraffic(ITrafficService trafficService, IEnvironmentComponents environmentComponents)
        { 
            _trafficService = trafficService;
            _environmentComponents = environmentComponents;

            if (environmentComponents.IsReady)
            {
                OnEnvironmentComponentsReady();
            }
            else
            {
                environmentComponents.OnReady += OnEnvironmentComponentsReady;
            }
        }
        
        private void OnEnvironmentComponentsReady()
        {
            // Detaching here stops the handler from running again if OnReady is raised later.
            _environmentComponents.OnReady -= OnEnvironmentComponentsReady;
            _dsEnvironment = _environmentComponents.DeformableSurfaceEnvironment;

            if (ObjectUtil.IsNotNull(_dsEnvironment))
            {
                 _dsEnvironment.OnEnvEvent += OnEnvEvent;
            }
        }
        
        private void OnEnvEvent(IEnvironmentEvent environmentEvent, bool isEnabled)
        {
           
            // The lock flag records the state: enabling acts only when unlocked and disabling only
            // when locked, so a repeated enable cannot overwrite the saved intensity with 0.
            if (isEnabled && !_trafficService.TrafficIntensityLocked)
            {
                _currentTrafficIntensity = _trafficService.TrafficIntensity;
                _trafficService.TrafficIntensity = 0.0F;
                _trafficService.ClearTraffic();
                _trafficService.TrafficIntensityLocked = true;
            }
            else if (!isEnabled && _trafficService.TrafficIntensityLocked)
            {
                _trafficService.TrafficIntensityLocked = false;
                _trafficService.TrafficIntensity = _currentTrafficIntensity;	
            }

        }

        public void Release()
        {
            if (ObjectUtil.IsNotNull(_dsEnvironment))
            {
                 _dsEnvironment.OnEnvEvent -= OnEnvEvent;
            }
        }
        

    }
}
