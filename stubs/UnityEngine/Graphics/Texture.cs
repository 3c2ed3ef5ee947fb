// Stand-in for UnityEngine.Texture, Texture2D, Cubemap and their enums (Unity engine): textures as
// holders of their size and settings; Texture2D keeps real pixels and encodes/decodes PNG (handed on to the
// BigGustave package).
using System;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        internal int widthValue;
        internal int heightValue;

        public int width
        {
            get { return widthValue; }
        }

        public int height
        {
            get { return heightValue; }
        }

        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Reinitialize(width, height);
        }

        private Texture2D() : this(2, 2)
        {
        }

        public TextureFormat format { get; private set; }

        private void Reinitialize(int width, int height)
        {
            widthValue = width;
            heightValue = height;
            pixels = new Color[width * height];
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[Wrap(y, heightValue) * widthValue + Wrap(x, widthValue)];
        }

        private int Wrap(int coordinate, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                return Mathf.Clamp(coordinate, 0, size - 1);
            }
            return ((coordinate % size) + size) % size;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (var i = 0; i < pixels.Length; i++)
            {
                pixels[i] = Stored(colors[i]);
            }
        }

        // What the texture's format keeps of a color: 8 bits a channel, alpha 1 without an alpha channel.
        private Color Stored(Color color)
        {
            Color32 quantized = color;
            if (format == TextureFormat.RGB24)
            {
                quantized.a = 255;
            }
            return quantized;
        }

        // Pixels are kept as they are set: Apply (the upload to the GPU) has nothing to do.
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var hasAlpha = format != TextureFormat.RGB24;
            var builder = PngBuilder.Create(widthValue, heightValue, hasAlpha);
            for (var y = 0; y < heightValue; y++)
            {
                for (var x = 0; x < widthValue; x++)
                {
                    Color32 c = pixels[y * widthValue + x];
                    builder.SetPixel(new Pixel(c.r, c.g, c.b, hasAlpha ? c.a : (byte)255, false), x, heightValue - 1 - y);
                }
            }
            return builder.Save();
        }

        // Replaces size, format and pixels with the image's; false (texture unchanged) if the data is not a PNG.
        // JPG is not supported.
        public bool LoadImage(byte[] data)
        {
            Png png;
            try
            {
                png = Png.Open(data);
            }
            catch (Exception)
            {
                return false;
            }
            format = png.HasAlphaChannel ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            Reinitialize(png.Width, png.Height);
            for (var y = 0; y < png.Height; y++)
            {
                for (var x = 0; x < png.Width; x++)
                {
                    var p = png.GetPixel(x, png.Height - 1 - y);
                    pixels[y * png.Width + x] = new Color32(p.R, p.G, p.B, png.HasAlphaChannel ? p.A : (byte)255);
                }
            }
            return true;
        }
    }

    public sealed class Cubemap : Texture
    {
    }
}
