// Stand-in for UnityEngine.Material and MaterialPropertyBlock (Unity engine): holders of shader property
// values by name, keywords and tags; nothing is drawn with them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Part of the stand-in, not a Unity API: named values kept in lists, so that Object.Instantiate (which
    // copies lists and [Serializable] classes deep) gives a clone its own values.
    [Serializable]
    internal sealed class PropertyValues
    {
        private List<string> names = new List<string>();
        private List<object> values = new List<object>();

        public PropertyValues()
        {
        }

        internal PropertyValues(PropertyValues source)
        {
            CopyFrom(source);
        }

        internal void CopyFrom(PropertyValues source)
        {
            names = new List<string>(source.names);
            values = new List<object>(source.values);
        }

        internal void Clear()
        {
            names.Clear();
            values.Clear();
        }

        internal void Set(string name, object value)
        {
            var index = names.IndexOf(name);
            if (index < 0)
            {
                names.Add(name);
                values.Add(value);
            }
            else
            {
                values[index] = value;
            }
        }

        internal object Get(string name)
        {
            var index = names.IndexOf(name);
            return index < 0 ? null : values[index];
        }

        // Floats and ints share a value, as colors and vectors do (one float4 in the shader).
        internal float GetFloat(string name)
        {
            var value = Get(name);
            return value is float ? (float)value : 0f;
        }

        internal Vector4 GetVector(string name)
        {
            var value = Get(name);
            return value is Vector4 ? (Vector4)value : default(Vector4);
        }
    }

    public class Material : Object
    {
        private PropertyValues properties = new PropertyValues();
        private PropertyValues tags = new PropertyValues();
        private List<string> keywords = new List<string>();
        private int renderQueueValue = -1;

        // The renderer whose own copy this is (made when its material was read), if any.
        internal Renderer owner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            properties = new PropertyValues(source.properties);
            tags = new PropertyValues(source.tags);
            keywords = new List<string>(source.keywords);
            renderQueueValue = source.renderQueueValue;
        }

        private Material()
        {
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return properties.GetVector("_Color"); }
            set { properties.Set("_Color", (Vector4)value); }
        }

        // -1 means the shader's queue: Geometry (2000) for a shader that does not say otherwise.
        public int renderQueue
        {
            get { return renderQueueValue < 0 ? 2000 : renderQueueValue; }
            set { renderQueueValue = value; }
        }

        public void SetFloat(string name, float value)
        {
            properties.Set(name, value);
        }

        public float GetFloat(string name)
        {
            return properties.GetFloat(name);
        }

        public void SetInt(string name, int value)
        {
            properties.Set(name, (float)value);
        }

        public void SetVector(string name, Vector4 value)
        {
            properties.Set(name, value);
        }

        public Vector4 GetVector(string name)
        {
            return properties.GetVector(name);
        }

        public void EnableKeyword(string keyword)
        {
            if (!keywords.Contains(keyword))
            {
                keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword)
        {
            keywords.Remove(keyword);
        }

        public void SetOverrideTag(string tag, string val)
        {
            tags.Set(tag, val);
        }

        // Activates a pass for immediate drawing in Unity; here there is nothing to draw with.
        public bool SetPass(int pass)
        {
            // Always true here, where Unity gives false for a pass the shader cannot use.
            return true;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertyValues properties = new PropertyValues();

        public void Clear()
        {
            properties.Clear();
        }

        public void SetFloat(string name, float value)
        {
            properties.Set(name, value);
        }

        public float GetFloat(string name)
        {
            return properties.GetFloat(name);
        }

        public void SetColor(string name, Color value)
        {
            properties.Set(name, (Vector4)value);
        }

        public Color GetColor(string name)
        {
            return properties.GetVector(name);
        }

        public void SetVector(string name, Vector4 value)
        {
            properties.Set(name, value);
        }

        public Vector4 GetVector(string name)
        {
            return properties.GetVector(name);
        }
    }
}
