/*
 * Highlights one of three obstacle-distance buttons, driven both by PI_SPAWNDISTANCE network
 * messages and by direct calls. Init registers the message handler when injection completes and
 * keeps its ID so that OnDisable can unregister it. OnDistanceChanged forwards the received
 * distance to OnClickDistanceObstacleButton, which highlights the button matching that distance.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Training;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_DistanceObstacles : AbstractHComponent
    {
        private HDES_PI_DistanceObstacles distanceObstaclesDescriptor;

        [Inject] private INetworkMessageService netMessageService;
        
        /// <summary>
        /// Handle returned by registration; OnDisable passes it back to unregister the handler.
        /// </summary>
        private NetworkMessageID networkMessageId;
        
        [Inject]
        private void Init()
        {
            networkMessageId = netMessageService.RegisterClientMessageHandler<CrossingSpawnDistanceNetMessage>(NetMessageType.PI_SPAWNDISTANCE, OnDistanceChanged);      
        }
        
        public void OnClickDistanceObstacleButton(float obstacleDistance)
        {
            if (ObjectUtil.IsNotNull(obstacleDistance))
            {
                // Only exact matches count, tested through MathUtils.AreEquals: 100 highlights
                // easy, 30 highlights immediate and 50 highlights difficult. Any other distance
                // leaves the highlight unchanged.
                if (MathUtils.AreEquals(obstacleDistance, 100))
                {
                    ToggleVisualActivation(distanceObstaclesDescriptor.easyDistanceButton, true);
                    ToggleVisualActivation(distanceObstaclesDescriptor.immediateDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.difficultDistanceButton, false);
                }
                if (MathUtils.AreEquals(obstacleDistance, 30))
                {
                    ToggleVisualActivation(distanceObstaclesDescriptor.easyDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.immediateDistanceButton, true);
                    ToggleVisualActivation(distanceObstaclesDescriptor.difficultDistanceButton, false);
                }
                if (MathUtils.AreEquals(obstacleDistance, 50))
                {
                    ToggleVisualActivation(distanceObstaclesDescriptor.easyDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.immediateDistanceButton, false);
                    ToggleVisualActivation(distanceObstaclesDescriptor.difficultDistanceButton, true);
                }
            }
        }
        
        private void OnDistanceChanged(BaseNetMessage netMsg)
        {
            CrossingSpawnDistanceNetMessage msg = (netMsg as CrossingSpawnDistanceNetMessage);
            OnClickDistanceObstacleButton(msg.distance);
        }
        
        #region HComponent

        #region Implementations

        /// <summary>
        /// Empty override that does not call the base method, so showing this component does
        /// nothing here.
        /// </summary>
        public override void ShowComponent(object screenData) { }

        /// <summary>
        /// After storing the descriptor, the component starts with the 50 (difficult) button
        /// highlighted until a network message sets another distance.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
        
            distanceObstaclesDescriptor = (HDES_PI_DistanceObstacles)descriptor;
        
            OnClickDistanceObstacleButton(50);
        }

        #endregion

        #endregion

        void OnDisable()
        {
            netMessageService.UnRegisterClientMessageHandler(networkMessageId);
        }
        
        
    }
    
}
