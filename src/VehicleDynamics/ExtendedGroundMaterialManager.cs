/*
 * Keeps a list of extended ground materials linked to the VPGroundMaterialManager entries that
 * share their physic material, and pushes one weather and intensity to all of them. On enable,
 * each extended entry is set up from its matching ground material and stored as that material's
 * customData. Snow level takes priority: UpdateSnowLevel applies a snow weather, or Dry for Snow0
 * followed by the last received weather, while UpdateWeather only applies its weather when the
 * snow level is Snow0. Icy weather becomes Chains while chains are on, and turning chains off
 * restores the weather saved before them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;
using TellaDor.Services;
using ThicknessSnowMode = TellaDor.Services.EnvironmentService.ThicknessSnowMode;

namespace VehicleDynamics{
    [RequireComponent(typeof(VPGroundMaterialManager))]
	public class ExtendedGroundMaterialManager : MonoBehaviour {
        /// <summary>
        /// Filled from the same GameObject in OnEnable when left unassigned; RequireComponent
        /// ensures one exists there.
        /// </summary>
        [SerializeField] VPGroundMaterialManager groundManager;
        /// <summary>
        /// Weather to restore when chains are turned off; holds whatever was current the last time
        /// UpdateWeatherWithChains ran while Chains was not active. Starts as the enum's first
        /// member, Dry.
        /// </summary>
        WeatherGroundMaterialData.Weather lastWeather;
        bool chains = false;
        /// <summary>
        /// Becomes true once Icy weather has been received; after that, any non-Icy weather clears
        /// the chains flag.
        /// </summary>
        bool chainsSetted = false;

        public GroundMaterial[] GroundMaterials {
            get {
                return groundManager.groundMaterials;
            }
        }

        public List<ExtendedGroundMaterial> extendedGroundMaterials;
        WeatherGroundMaterialData.Weather currentWeather;
        ThicknessSnowMode currentSnowLevel;
        /// <summary>
        /// -1 marks that UpdateWeather has not run yet, so UpdateSnowLevel does not reapply a
        /// weather that was never set.
        /// </summary>
        float currentWeatherIntensity = -1f;

        public void OnEnable() {
            if (groundManager == null) {
                groundManager = GetComponent<VPGroundMaterialManager>();
            }
            InitExtendedList();
        }

        /// <summary>
        /// Each entry's physicMaterial is expected to match a ground material; the list must not be
        /// null when the component is enabled, or the loop throws.
        /// </summary>
        void InitExtendedList() {
            foreach (var extendedGroundMaterial in extendedGroundMaterials) {
                var groundMaterial = GetGroundMaterial(extendedGroundMaterial.physicMaterial);
                extendedGroundMaterial.Setup(groundMaterial);
                groundMaterial.customData = extendedGroundMaterial;
            }
        }

        /// <summary>
        /// Example: with snow at Snow30, UpdateWeather(Wet, 0.8) changes no surface but stores Wet
        /// and 0.8, which a later UpdateSnowLevel(Snow0) reapplies.
        /// </summary>
        public void UpdateWeather(WeatherGroundMaterialData.Weather weather, float intesity) {
            if (currentSnowLevel == ThicknessSnowMode.Snow0)
                UpdateGoundMaterial(weather, intesity);

            currentWeather = weather;
            currentWeatherIntensity = intesity;
            
            // Icy with chains already on is replaced by Chains at 0.5; chains turned on later,
            // while Icy, take the same path through UpdateWeatherWithChains.
            if (currentWeather == WeatherGroundMaterialData.Weather.Icy) {
                if (chains) {
                    UpdateWeatherWithChains(chains);
                }
                chainsSetted = true;
            } else {
                if (chainsSetted) {
                    chains = false;
                }
            }
        }

        /// <summary>
        /// Turning chains on only changes the surfaces when the current weather is Icy; otherwise
        /// it just records the flag for the next Icy UpdateWeather. Turning them off always applies
        /// lastWeather at intensity 0.5, whatever the current weather is.
        /// </summary>
        public void UpdateWeatherWithChains(bool state) {

            chains = state;

            // Skipping Chains keeps lastWeather on the weather that chains replaced, so repeated
            // calls never save Chains as the restore target.
            if (currentWeather != WeatherGroundMaterialData.Weather.Chains) {
                lastWeather = currentWeather;
            }        
                

            if (chains) {
                
                if (currentWeather == WeatherGroundMaterialData.Weather.Icy) {
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Chains, 0.5f);
                    currentWeather = WeatherGroundMaterialData.Weather.Chains;
                    currentWeatherIntensity = 0.5f;
                }                
            } else {
                UpdateGoundMaterial(lastWeather, 0.5f);
                currentWeather = lastWeather;
                currentWeatherIntensity = 0.5f;
            }
        }

        public void UpdateSnowLevel(ThicknessSnowMode snowLevel) {

            switch (snowLevel) {

                case ThicknessSnowMode.Snow0:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Dry, 0.5f);
                    break;
                case ThicknessSnowMode.Snow15:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Snow15, 0.5f);
                    break;
                case ThicknessSnowMode.Snow30:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Snow30, 0.5f);
                    break;
                case ThicknessSnowMode.Snow40:
                    UpdateGoundMaterial(WeatherGroundMaterialData.Weather.Snow40, 0.5f);
                    break;
                default:
                    break;
            }

            currentSnowLevel = snowLevel;

            // After Dry has been applied for Snow0, the stored weather overrides it; before any
            // UpdateWeather the intensity is still -1 and Dry stays.
            if ((currentSnowLevel == ThicknessSnowMode.Snow0) && (currentWeatherIntensity >= 0f))
                UpdateGoundMaterial(currentWeather, currentWeatherIntensity);
        }

        public void UpdateGoundMaterial(WeatherGroundMaterialData.Weather weather, float intesity) {
            foreach (var extendedGroundMaterial in extendedGroundMaterials) {
                extendedGroundMaterial.SetWeather(weather, intesity);
            }
        }

        /// <summary>
        /// Looks up by physic material alone: the hit carries only that material and no collider is
        /// passed.
        /// </summary>
        public GroundMaterial GetGroundMaterial(PhysicMaterial physicMaterial) {
            var groundMaterialHit = new GroundMaterialHit();
            groundMaterialHit.physicMaterial = physicMaterial;
            return groundManager.GetGroundMaterial(null, groundMaterialHit);
        }

        public ExtendedGroundMaterial GetExtendedGroundMaterial(PhysicMaterial physicMaterial) {
            // Returns null when no entry matches; with duplicates the first in the list wins.
            return extendedGroundMaterials.FirstOrDefault(w => w.physicMaterial == physicMaterial);
        }

        public ExtendedGroundMaterial GetExtendedGroundMaterial(string name) {
            return extendedGroundMaterials.FirstOrDefault(w => w.name == name);
        }

        public bool IsValid() {
            if (extendedGroundMaterials != null) {
                return extendedGroundMaterials.TrueForAll(w => w.IsValid());
            }

            return true; //Esto es porque en algunos escenarios no se usa y no queremos que afecte
        }

        public PhysicMaterial[] GetExistentPhysicMaterials() {
            // Distinct leaves each physic material in the result once, even when several ground
            // materials share it.
            return GroundMaterials.Select(t => t.physicMaterial).Distinct().ToArray();
        }
    }
}
