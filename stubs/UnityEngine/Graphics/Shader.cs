// Stand-in for UnityEngine.Shader (Unity engine): shaders by name (no code to run) and the global shader
// properties as held values.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> ByName = new Dictionary<string, Shader>();
        private static readonly PropertyValues Globals = new PropertyValues();

        private Shader()
        {
        }

        // Unity finds the shader among those built into the player; here every name is a shader.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!ByName.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader { name = name };
                ByName[name] = shader;
            }
            return shader;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            Globals.Set(name, value);
        }

        public static float GetGlobalFloat(string name)
        {
            return Globals.GetFloat(name);
        }

        public static void SetGlobalColor(string name, Color value)
        {
            Globals.Set(name, (Vector4)value);
        }

        public static void SetGlobalVector(string name, Vector4 value)
        {
            Globals.Set(name, value);
        }

        public static Vector4 GetGlobalVector(string name)
        {
            return Globals.GetVector(name);
        }

        // Compiles every shader variant ahead of use in Unity; nothing to compile here.
        public static void WarmupAllShaders()
        {
        }
    }
}
