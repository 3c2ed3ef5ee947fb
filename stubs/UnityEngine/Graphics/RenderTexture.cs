// Stand-in for UnityEngine.RenderTexture (Unity engine): a texture that cameras would render into; here a
// holder of its size and depth (no pixels are rendered). GetTemporary hands out pooled textures.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private static readonly List<RenderTexture> TemporaryPool = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth)
        {
            widthValue = width;
            heightValue = height;
            this.depth = depth;
        }

        private RenderTexture() : this(256, 256, 24)
        {
        }

        public int depth { get; set; }

        // Frees the GPU memory in Unity; here there is none.
        public void Release()
        {
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            var pooled = TemporaryPool.Find(t => t.width == width && t.height == height && t.depth == depthBuffer);
            if (pooled != null)
            {
                TemporaryPool.Remove(pooled);
                return pooled;
            }
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp != null && !TemporaryPool.Contains(temp))
            {
                TemporaryPool.Add(temp);
            }
        }
    }
}
