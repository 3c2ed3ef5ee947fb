/*
 * Turns a set of lights and volumetric light beams on or off from two inputs: the distance level,
 * checked against maxVisibleDistance, and the time of day from the injected environment service.
 * Every distance method and every environment update pass through ShouldBeOn. ShouldBeOn also
 * records the level, so a later daytime change can be reapplied without a new culling event.
 * SetEnabled then toggles lights and beams together.
 */
using Core.CullingSystem.Behaviours;
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Core.CullingSystem.Behaviours
{
    [System.Serializable]
    public class LightCullingBehaviour : BaseCullingBehaviour
    {
        /// <summary>
        /// Filled by Zenject injection, which has to happen before Initialize runs, because
        /// Initialize subscribes to this service.
        /// </summary>
        [Inject]
        private IEnvironmentService _environmentService;
        [Inject]
        private IConfiguration _configuration;

        public bool keepActiveOnDay;
        /// <summary>
        /// Holds the enum default until the first environment configuration event arrives.
        /// </summary>
        private EnvironmentParams.TDaytime _currentDaytime;
        private LodLevel _prevLodLevel;
        private EnvironmentSetting _envSetting;
        private DaytimeModifier _daytimeModifier;

        public List<GameObject> lightBeams;
        public List<Light> lights;

        protected override void Initialize()
        {
            // When IsSetted is true, the lights list assigned in the inspector is kept. Beams are
            // always re-gathered from VolumetricLightBeam children.
            if (!IsSetted)
            {
                lights = GetComponentsInChildren<Light>().ToList();
            }
            lightBeams = GetComponentsInChildren<VLB.VolumetricLightBeam>().Select(vl => vl.gameObject).ToList();
            _environmentService.OnEnvConfiguration += OnEnvConfiguration;
            _envSetting = _configuration.GetSetting<EnvironmentSetting>();
            IModifierEnvironment modifierEnvironment;
            // ShouldBeOn reads this modifier, so the environment setting must provide a DAYTIME
            // modifier of type DaytimeModifier.
            if (_envSetting.GetModifier(EnvironmentParams.TModifiers.DAYTIME, out modifierEnvironment))
            {
                _daytimeModifier = modifierEnvironment as DaytimeModifier;
            }
        }

        void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            _currentDaytime = environmentConfiguration.CurrentDaytime;
            SetEnabled(ShouldBeOn(_prevLodLevel));
        }

        public override void SetInvisibleBehaviour()
        {
            base.SetInvisibleBehaviour();
            SetEnabled(ShouldBeOn(LodLevel.Invalid));
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.VeryNear));
        }

        public override void SetNearDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.Near));
        }

        public override void SetMidNearDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.MidNear));
        }

        public override void SetMidDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.Mid));
        }

        public override void SetMidFarDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.MidFar));
        }

        public override void SetFarDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.Far));
        }

        public override void SetVeryFarDistanceBehaviour()
        {
            SetEnabled(ShouldBeOn(LodLevel.VeryFar));
        }

        bool ShouldBeOn(LodLevel currentLodLevel)
        {
            _prevLodLevel = currentLodLevel;
            // The light is on only when the daytime entry reports ArtificialLight equal to 1 or
            // keepActiveOnDay is set, and the level is the same as or closer than
            // maxVisibleDistance. The daytime dictionary must contain _currentDaytime.
            return (_daytimeModifier.Dictionary[_currentDaytime].ArtificialLight == 1 || keepActiveOnDay) && CullingUtils.IsCloserOrEqual(currentLodLevel, maxVisibleDistance);
        }


        private void SetEnabled(bool enabled)
        {
            if (!HasToUpdate(enabled))
                return;

            foreach (var light in lights)
                light.enabled = enabled;

            foreach (var lb in lightBeams)
                lb.SetActive(enabled);
        }

        private bool HasToUpdate(bool newState)
        {
            // The first light's state represents all lights and beams, so with no lights the beams
            // are never toggled either.
            return lights.Count > 0 && lights[0].enabled != newState;
        }

        public override void Destroy()
        {
            if (_environmentService != null)
                _environmentService.OnEnvConfiguration -= OnEnvConfiguration;

            if (lightBeams != null)
            {
                lightBeams.Clear();
                lightBeams = null;
            }

            if (lights != null)
            {
                lights.Clear();
                lights = null;
            }
        }
    }
}
