// Stand-in for Vegetation Studio Pro's shader controllers (AwesomeTechnologies.Shaders): the interface
// that src/AwesomeTechnologies/Shaders/NMSnowController.cs implements, and the settings it creates and
// reads back (labels, bool and float properties with their values).
using System.Collections.Generic;
using UnityEngine;

namespace AwesomeTechnologies.Shaders
{
    public interface IShaderController
    {
        ShaderControllerSettings Settings { get; set; }

        bool MatchShader(string shaderName);

        bool MatchBillboardShader(Material[] materials);

        void CreateDefaultSettings(Material[] materials);

        void UpdateMaterial(Material material, VegetationSystem.EnvironmentSettings environmentSettings);

        void UpdateWind(Material material, WindSettings windSettings);
    }

    [System.Serializable]
    public class WindSettings
    {
    }

    public class ShaderControllerSettings
    {
        private readonly List<string> labels = new List<string>();
        private readonly Dictionary<string, bool> booleanProperties = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> floatProperties = new Dictionary<string, float>();

        public string Heading;
        public string Description;
        public bool LODFadePercentage;
        public bool LODFadeCrossfade;
        public bool SampleWind;
        public bool SupportsInstantIndirect;
        public bool BillboardHDWind;

        public void AddLabelProperty(string text)
        {
            labels.Add(text);
        }

        public void AddBooleanProperty(string propertyName, string propertyDescription, string tooltip, bool value)
        {
            booleanProperties[propertyName] = value;
        }

        public void AddFloatProperty(string propertyName, string propertyDescription, string tooltip, float value, float minValue, float maxValue)
        {
            floatProperties[propertyName] = Mathf.Clamp(value, minValue, maxValue);
        }

        public bool GetBooleanPropertyValue(string propertyName)
        {
            bool value;
            return booleanProperties.TryGetValue(propertyName, out value) && value;
        }

        public float GetFloatPropertyValue(string propertyName)
        {
            float value;
            return floatProperties.TryGetValue(propertyName, out value) ? value : 0f;
        }

        // The property's value in the first of the materials.
        public static float GetFloatFromMaterials(Material[] materials, string propertyName)
        {
            foreach (var material in materials)
            {
                if (material != null)
                {
                    return material.GetFloat(propertyName);
                }
            }
            return 0f;
        }
    }
}
