/*
 * Weather-dependent grip and drag for one ground surface, written into a live GroundMaterial.
 * Setup must run before SetWeather: it keeps the material to modify and the value GroundUtils.Copy
 * returns for it, whose grip and drag are restored when the list has no entry for the requested
 * weather. IsValid reports whether any weather appears more than once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{    
    [Serializable]
    public class ExtendedGroundMaterial {
        public string name;
        public PhysicMaterial physicMaterial;
        [Range(0f, 1f)]
        public float rough;        
        public List<WeatherGroundMaterialData> weathers;

        VehiclePhysics.GroundMaterial groundMaterial;
        GroundMaterial groundMaterialWithoutModifying;

        public void Setup(GroundMaterial groundMaterial)
        {
            this.groundMaterial = groundMaterial;            
            this.groundMaterialWithoutModifying = GroundUtils.Copy(groundMaterial, null);
        }

        public void SetWeather(WeatherGroundMaterialData.Weather weather, float intensity)
        {
            // With both entries present, the result blends them linearly by intensity: at
            // intensity 0.3, grip = 0.3 × weather grip + 0.7 × dry grip. Requesting Dry itself
            // yields the dry values.
            var weatherData = weathers.FirstOrDefault(w => w.weather == weather);
            var dryWeatherData = weathers.FirstOrDefault(w => w.weather == WeatherGroundMaterialData.Weather.Dry);
            if (weatherData != null)
            {
                if (dryWeatherData != null)
                {
                    groundMaterial.grip = intensity * weatherData.GetGrip(intensity) + (1f - intensity) * dryWeatherData.GetGrip(intensity);
                    groundMaterial.drag = intensity * weatherData.GetDrag() + (1f - intensity) * dryWeatherData.GetDrag();
                }
                else
                {
                    groundMaterial.grip = weatherData.GetGrip(intensity);
                    groundMaterial.drag = weatherData.GetDrag();
                }
            }
            else
            {
                groundMaterial.grip = groundMaterialWithoutModifying.grip;
                groundMaterial.drag = groundMaterialWithoutModifying.drag;
            }            
        }

        public bool IsValid()
        {
            if (weathers == null) {
                return true;                
            }
            var set = new HashSet<WeatherGroundMaterialData.Weather>();
            // HashSet.Add returns false for a repeat, so any repeated weather makes this false; an
            // empty list is valid.
            return !weathers.Where(w => !set.Add(w.weather)).Any();
        }
    }
}
