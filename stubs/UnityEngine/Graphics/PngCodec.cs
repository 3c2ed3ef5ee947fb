// Part of the Unity engine stand-in, not a Unity API: the PNG writer and reader behind Texture2D's
// EncodeToPNG and LoadImage (zlib by System.IO.Compression, CRC-32 per chunk, rows top to bottom).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class PngCodec
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        private static readonly uint[] CrcTable = BuildCrcTable();

        private static uint[] BuildCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                var c = n;
                for (var k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        private static uint Crc(byte[] data, int offset, int count)
        {
            var c = 0xFFFFFFFFu;
            for (var i = offset; i < offset + count; i++)
            {
                c = CrcTable[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            }
            return c ^ 0xFFFFFFFFu;
        }

        // rows: top row first, each width * (3 or 4) bytes.
        internal static byte[] Encode(int width, int height, bool hasAlpha, byte[][] rows)
        {
            var header = new byte[13];
            WriteUInt(header, 0, (uint)width);
            WriteUInt(header, 4, (uint)height);
            header[8] = 8;
            header[9] = (byte)(hasAlpha ? 6 : 2);
            var raw = new MemoryStream();
            using (var zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                foreach (var row in rows)
                {
                    zlib.WriteByte(0);
                    zlib.Write(row, 0, row.Length);
                }
            }
            var output = new MemoryStream();
            output.Write(Signature, 0, Signature.Length);
            WriteChunk(output, "IHDR", header);
            WriteChunk(output, "IDAT", raw.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            WriteUInt(chunk, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            Buffer.BlockCopy(data, 0, chunk, 8, data.Length);
            WriteUInt(chunk, data.Length + 8, Crc(chunk, 4, data.Length + 4));
            output.Write(chunk, 0, chunk.Length);
        }

        private static void WriteUInt(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static int ReadInt(byte[] buffer, int offset)
        {
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }

        // The pixels, top row first; null if data is not a PNG of 8-bit gray, gray+alpha, RGB or RGBA,
        // non-interlaced, or is damaged (a bad CRC or truncated data).
        internal static Color32[] Decode(byte[] data, out int width, out int height, out bool hasAlpha)
        {
            width = 0;
            height = 0;
            hasAlpha = false;
            if (data == null || data.Length < Signature.Length)
            {
                return null;
            }
            for (var i = 0; i < Signature.Length; i++)
            {
                if (data[i] != Signature[i])
                {
                    return null;
                }
            }
            var channels = 0;
            var compressed = new MemoryStream();
            var position = Signature.Length;
            while (position + 12 <= data.Length)
            {
                var length = ReadInt(data, position);
                if (length < 0 || position + 12 + length > data.Length)
                {
                    return null;
                }
                if (Crc(data, position + 4, length + 4) != (uint)ReadInt(data, position + 8 + length))
                {
                    return null;
                }
                var type = Encoding.ASCII.GetString(data, position + 4, 4);
                var start = position + 8;
                if (type == "IHDR")
                {
                    width = ReadInt(data, start);
                    height = ReadInt(data, start + 4);
                    var colorType = data[start + 9];
                    channels = colorType == 0 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
                    if (data[start + 8] != 8 || data[start + 12] != 0 || channels == 0 || width <= 0 || height <= 0)
                    {
                        return null;
                    }
                    hasAlpha = colorType == 4 || colorType == 6;
                }
                else if (type == "IDAT")
                {
                    compressed.Write(data, start, length);
                }
                else if (type == "IEND")
                {
                    break;
                }
                position += length + 12;
            }
            if (channels == 0)
            {
                return null;
            }
            var stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            try
            {
                compressed.Position = 0;
                using (var zlib = new ZLibStream(compressed, CompressionMode.Decompress))
                {
                    var read = 0;
                    while (read < raw.Length)
                    {
                        var n = zlib.Read(raw, read, raw.Length - read);
                        if (n == 0)
                        {
                            return null;
                        }
                        read += n;
                    }
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
            var previous = new byte[stride];
            var current = new byte[stride];
            var pixels = new Color32[width * height];
            for (var y = 0; y < height; y++)
            {
                var filter = raw[y * (stride + 1)];
                Buffer.BlockCopy(raw, y * (stride + 1) + 1, current, 0, stride);
                if (!Unfilter(filter, current, previous, channels))
                {
                    return null;
                }
                for (var x = 0; x < width; x++)
                {
                    var p = x * channels;
                    pixels[y * width + x] = channels < 3
                        ? new Color32(current[p], current[p], current[p], channels == 2 ? current[p + 1] : (byte)255)
                        : new Color32(current[p], current[p + 1], current[p + 2], channels == 4 ? current[p + 3] : (byte)255);
                }
                var swap = previous;
                previous = current;
                current = swap;
            }
            return pixels;
        }

        private static bool Unfilter(byte filter, byte[] row, byte[] previous, int bytesPerPixel)
        {
            for (var i = 0; i < row.Length; i++)
            {
                int left = i >= bytesPerPixel ? row[i - bytesPerPixel] : 0;
                int up = previous[i];
                int upLeft = i >= bytesPerPixel ? previous[i - bytesPerPixel] : 0;
                int predictor;
                switch (filter)
                {
                    case 0:
                        predictor = 0;
                        break;
                    case 1:
                        predictor = left;
                        break;
                    case 2:
                        predictor = up;
                        break;
                    case 3:
                        predictor = (left + up) / 2;
                        break;
                    case 4:
                        var estimate = left + up - upLeft;
                        var toLeft = Math.Abs(estimate - left);
                        var toUp = Math.Abs(estimate - up);
                        var toUpLeft = Math.Abs(estimate - upLeft);
                        predictor = toLeft <= toUp && toLeft <= toUpLeft ? left : toUp <= toUpLeft ? up : upLeft;
                        break;
                    default:
                        return false;
                }
                row[i] = (byte)(row[i] + predictor);
            }
            return true;
        }
    }
}
