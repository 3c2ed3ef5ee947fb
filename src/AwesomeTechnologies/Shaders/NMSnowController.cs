/*
 * Drives the snow amount of a fixed set of snow shaders. MatchShader recognizes those shaders,
 * CreateDefaultSettings builds editable settings seeded from the materials, and UpdateMaterial
 * writes either the global or the local snow value into each material. Settings must be created
 * before UpdateMaterial has any effect.
 */
using System;
using UnityEngine;

namespace AwesomeTechnologies.Shaders
{
    public class NMSnowController : IShaderController
    {
        public bool MatchShader(string shaderName)
        {
            // The comparison is exact and case-sensitive against the list below.
            if (string.IsNullOrEmpty(shaderName)) return false;
            for (var i = 0; i <= ShaderNames.Length - 1; i++)
            {
                if (ShaderNames[i] == shaderName) return true;
            }
            return false;
        }

        private static readonly string[] ShaderNames =
        {
            "NatureManufacture Shaders/Trees/Tree Bark Metalic Snow",
            "NatureManufacture Shaders/Trees/Tree Bark Specular Snow",    
            "NatureManufacture Shaders/Trees/Tree Leaves Metalic Snow",
            "NatureManufacture Shaders/Trees/Tree Leaves Specular Snow",
            "NatureManufacture Shaders/Trees/Tree Leaves Specular Snow Season"           
        };

        public ShaderControllerSettings Settings { get; set; }
        public void CreateDefaultSettings(Material[] materials)
        {            
            Settings = new ShaderControllerSettings
            {
                Heading = "Nature Manufacture Snow",
                Description = "",
                LODFadePercentage = false,
                LODFadeCrossfade = false,
                SampleWind = false,
                SupportsInstantIndirect = true,
                BillboardHDWind = false
            };

            Settings.AddLabelProperty("Snow settings");
            Settings.AddBooleanProperty("GlobalSnow","Use Global Snow Value","",true);            
            Settings.AddFloatProperty("SnowAmount", "Snow Amount", "",ShaderControllerSettings.GetFloatFromMaterials(materials,"_Snow_Amount"),0,1);
        }

        public void UpdateMaterial(Material material, VegetationSystem.EnvironmentSettings environmentSettings)
        {
            // Returns without doing anything until CreateDefaultSettings has run, and also for a
            // null material.
            if (Settings == null) return;
            if (material == null) return;

            try
            {
                if (Settings.GetBooleanPropertyValue("GlobalSnow"))
                {
                    // Both branches double the value before writing it, so a snow amount of 0.4
                    // becomes 0.8 in the shader.
                    material.SetFloat("_Snow_Amount", environmentSettings.SnowAmount*2);
                }
                else
                {
                    var snowValue = Settings.GetFloatPropertyValue("SnowAmount");
                    material.SetFloat("_Snow_Amount", snowValue * 2);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // A bare throw rethrows with the original stack trace after the exception is
                // written to the console.
                throw;
            }
        }

        /// <summary>
        /// Wind settings are not applied to these materials.
        /// </summary>
        public void UpdateWind(Material material, WindSettings windSettings)
        {
            
        }

        /// <summary>
        /// Returns true for any materials, including null or empty arrays.
        /// </summary>
        public bool MatchBillboardShader(Material[] materials)
        {
            return true;
        }

    }
}
