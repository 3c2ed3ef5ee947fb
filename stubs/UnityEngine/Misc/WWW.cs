// Stand-in for UnityEngine.WWW (Unity engine): reads a local file (a file:// URL or an absolute path) when
// made, so it is done at once, and gives its bytes, its image or an audio clip of it; any other scheme is an error, as there is
// no network here.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            string path = null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = new Uri(url).LocalPath;
            }
            else if (Path.IsPathRooted(url))
            {
                path = url;
            }
            if (path == null)
            {
                error = "WWW: only file:// is supported by this stand-in";
                return;
            }
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                error = e.Message;
            }
        }

        public byte[] bytes { get; } = new byte[0];

        public string error { get; }

        // A new texture of the image read (PNG as Texture2D.LoadImage decodes it); a file that is no such
        // image leaves it the blank 2x2 texture, where Unity gives a question-mark image.
        public Texture2D texture
        {
            get
            {
                var result = new Texture2D(2, 2);
                result.LoadImage(bytes);
                return result;
            }
        }

        // A new audio clip of the file read (the stand-in decodes no sound).
        public AudioClip GetAudioClip(bool threeD)
        {
            return new AudioClip();
        }

        public bool isDone
        {
            get { return true; }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }
    }
}
