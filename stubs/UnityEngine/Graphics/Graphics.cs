// Stand-in for UnityEngine.Graphics (Unity engine): the drawing calls that src/ makes; with no GPU here
// they draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>
        /// Copies nothing here, unlike Unity's Blit.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
        {
        }

        public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, List<Matrix4x4> matrices)
        {
        }
    }
}
