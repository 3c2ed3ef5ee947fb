/*
 * Writes Unity's global shadow quality settings from the ShadowSetting entry for a daytime.
 * Initialize, and later the scenery-ready callback, load the setting and report the bridge ready.
 * Apply remembers the last daytime it found, so the tunnel methods can reapply it with or without
 * the extra tunnel distance.
 */
using TellaDor.Configuration;
using TellaDor.Services.SceneryService;
using UnityEngine;
using Zenject;
using IConfiguration = TellaDor.Configuration.IConfiguration;

namespace TellaDor.Services.EnvironmentService.Shadow
{   
    public class ShadowManager : EnvironmentBridgeManager, IShadowManager
    {
        private ShadowSetting _shadowSetting;
        private bool usingTunnelDistance;
        /// <summary>
        /// Updated only when Apply finds an entry. Before that it holds the enum's default value,
        /// which the tunnel methods then reapply.
        /// </summary>
        private EnvironmentParams.TDaytime lastDaytime;

        public ShadowManager(IConfiguration configuration) : base(configuration)
        {
            _configuration = configuration;
        }

        public override void Initialize(Transform transform)
        {
            base.Initialize(transform);

            _shadowSetting = _configuration.GetSetting<ShadowSetting>();
            SendBridgeReady();
        }

        protected override void OnSceneryServiceReady(IService service)
        {
            _shadowSetting = _configuration.GetSetting<ShadowSetting>();
            SendBridgeReady();
        }

        public override void Apply(EnvironmentParams.TDaytime daytime)
        {
            // Without a setting nothing is written, and the previous quality values stay in
            // effect.
            if (ObjectUtil.IsNull(_shadowSetting))
            {
                Debug.LogWarning("No se ha definido el ShadowSetting");
                return;
            }

            ShadowValue value;
            if (_shadowSetting.Setting.TryGetValue(new ShadowKey(daytime), out value))
            {
                lastDaytime = daytime;

                // The tunnel value is added, not multiplied. For example, a distance of 50 with a
                // tunnel value of 20 gives 70.
                QualitySettings.shadowDistance = usingTunnelDistance ? value.ShadowDistance + _shadowSetting.TunnelDistanceMultiplier : value.ShadowDistance;
                QualitySettings.shadowCascades = (int) value.ShadowCascades;
                QualitySettings.shadowCascade2Split = value.ShadowCascade2Split;
                QualitySettings.shadowCascade4Split = value.ShadowCascade4Split;
            }
            else
            {
                Debug.LogWarning($"No se ha encontrado definido el preset de shadow para la siguiente configuración {daytime}");
            }
        }

        /// <summary>
        /// Flips the flag and reapplies the last daytime, so the new distance takes effect
        /// immediately.
        /// </summary>
        public void ToggleTunnelDistance()
        {
            usingTunnelDistance = !usingTunnelDistance;
            Apply(lastDaytime);
        }

        /// <summary>
        /// Forces the flag off instead of toggling it, so repeated calls always leave the normal
        /// distance.
        /// </summary>
        public void OutOfTunnel()
        {
            usingTunnelDistance = false;
            Apply(lastDaytime);
        }
    }
}
