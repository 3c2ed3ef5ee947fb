// Stand-in for the "lzma" class of the LZMA plug-in for Unity (a wrapper of a native LZMA library):
// files in the .lzma (LZMA-alone) format: 5 bytes of properties, the uncompressed size in 8 bytes (little
// endian), then the LZMA stream. The coding itself is handed on to the SharpCompress package.
// The methods return 1 on success, 0 on failure (logged).
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;
using UnityEngine;

public static class lzma
{
    public static int LzmaUtilEncode(string inFile, string outFile)
    {
        try
        {
            var input = File.ReadAllBytes(inFile);
            var body = new MemoryStream();
            byte[] properties;
            using (var encoder = new LzmaStream(new LzmaEncoderProperties(), false, body))
            {
                properties = encoder.Properties;
                encoder.Write(input, 0, input.Length);
            }
            using (var output = File.Create(outFile))
            {
                output.Write(properties, 0, properties.Length);
                output.Write(BitConverter.GetBytes((long)input.Length), 0, 8);
                output.Write(body.ToArray(), 0, (int)body.Length);
            }
            return 1;
        }
        catch (Exception e)
        {
            Debug.LogError("lzma: cannot compress " + inFile + ": " + e.Message);
            return 0;
        }
    }

    public static int LzmaUtilDecode(string inFile, string outFile)
    {
        try
        {
            using (var input = File.OpenRead(inFile))
            using (var output = new MemoryStream())
            {
                var header = new byte[13];
                if (input.Read(header, 0, header.Length) != header.Length)
                {
                    throw new InvalidDataException("no .lzma header");
                }
                var properties = new byte[5];
                Array.Copy(header, properties, 5);
                var size = BitConverter.ToInt64(header, 5);
                using (var decoder = new LzmaStream(properties, input, input.Length - header.Length, size))
                {
                    decoder.CopyTo(output);
                }
                // Written once decoded: a file that fails leaves no part of its copy.
                File.WriteAllBytes(outFile, output.ToArray());
            }
            return 1;
        }
        catch (Exception e)
        {
            Debug.LogError("lzma: cannot decompress " + inFile + ": " + e.Message);
            return 0;
        }
    }
}
