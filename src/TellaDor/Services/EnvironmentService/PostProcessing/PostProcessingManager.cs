/*
 * Creates post-processing profile objects from the PostProcessingSetting held by the
 * configuration. Initialize, and later the scenery-service-ready callback, load the setting and
 * report the bridge ready. Apply then uses either the single common profile or the profiles for
 * the given daytime, depending on PostProcessingBy. SetActive toggles whatever instances Apply has
 * created. The instance list is the state these methods share.
 */
using System.Collections.Generic;
using TellaDor.Services.SceneryService;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Zenject;
using IConfiguration = TellaDor.Configuration.IConfiguration;

namespace TellaDor.Services.EnvironmentService.PostProcessing
{
    public class PostProcessingManager : EnvironmentBridgeManager
    {
        private PostProcessingSetting _postProcessingSetting;
        /// <summary>
        /// Holds the instances created by Apply. ByDaytime destroys and replaces them on each call,
        /// while ByCommon fills the list only once.
        /// </summary>
        private List<GameObject> _currentPostProcessProfiles = new List<GameObject>();

        public PostProcessingManager(IConfiguration configuration) : base(configuration)
        {
            _configuration = configuration;
        }

        public override void Initialize(Transform transform)
        {
            base.Initialize(transform);

            _postProcessingSetting = _configuration.GetSetting<PostProcessingSetting>();
            SendBridgeReady();
        }

        /// <summary>
        /// Reloads the setting at this point and signals readiness again, so Apply uses the setting
        /// the configuration returns now.
        /// </summary>
        protected override void OnSceneryServiceReady(IService service)
        {
            _postProcessingSetting = _configuration.GetSetting<PostProcessingSetting>();
            SendBridgeReady();
        }

        public override void Apply(EnvironmentParams.TDaytime daytime)
        {
            // Unity's bool conversion is false for a null or destroyed asset; in that case Apply
            // only logs and changes nothing.
            if (!_postProcessingSetting)
            {
                Debug.LogWarning("No se ha definido PostProcessingSetting");
                return;
            }

            switch (_postProcessingSetting.PostProcessingBy)
            {
                case PostProcessingSetting.PostProcessingType.COMMON:
                {
                    ByCommon();
                    break;
                }
                case PostProcessingSetting.PostProcessingType.DAYTIME:
                {
                    ByDaytime(daytime);
                    break;
                }
            }
        }
        
        private void ByCommon()
        {
            // Common mode ignores the daytime: once an instance exists, later calls return without
            // changes, so the common profile is created only once per manager.
            if (_currentPostProcessProfiles.Count > 0) return;
            _currentPostProcessProfiles.Add(GameObject.Instantiate(_postProcessingSetting.CommonPostProcessingProfile));
        }

        private void ByDaytime(EnvironmentParams.TDaytime daytime)
        {
            // Earlier instances are destroyed first, so after a daytime change only the new
            // daytime's profiles remain in the scene.
            foreach (GameObject postProcessingProfile in _currentPostProcessProfiles)
            {
                GameObject.Destroy(postProcessingProfile);
            }

            _currentPostProcessProfiles.Clear();
            
            // A new key finds the stored entry because the dictionary's comparer matches keys by
            // daytime alone, not by reference.
            PostProcessingKey key = new PostProcessingKey(daytime);
            
            PostProcessingModifier modifier;
            if (_postProcessingSetting.Setting.TryGetValue(key, out modifier))
            {
                // Each of the three profiles is optional. A daytime entry with none set leaves the
                // list empty, and SetActive then has nothing to toggle.
                if (modifier.MainPostProcessingProfile != null)
                    _currentPostProcessProfiles.Add(
                        GameObject.Instantiate(modifier.MainPostProcessingProfile));

                if (modifier.RearviewPostProcessingProfile != null)
                    _currentPostProcessProfiles.Add(
                        GameObject.Instantiate(modifier.RearviewPostProcessingProfile));

                if (modifier.PassengerPostProcessingProfile != null)
                    _currentPostProcessProfiles.Add(
                        GameObject.Instantiate(modifier.PassengerPostProcessingProfile));
            }
            else
            {
                Debug.LogWarning(
                    $"No se ha encontrado definido el preset de postProcessing para la siguiente configuración {daytime}");
            }
        }

        /// <summary>
        /// Affects only the instances currently in the list, so it does nothing before the first
        /// successful Apply.
        /// </summary>
        public override void SetActive(bool isOn)
        {
            foreach (GameObject postProcessingProfile in _currentPostProcessProfiles)
            {
                postProcessingProfile.SetActive(isOn);
            }
        }
    }
}
