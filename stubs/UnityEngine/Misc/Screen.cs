// Stand-in for UnityEngine.Screen, Resolution, Display and Cursor (Unity engine): the window's size
// (1920x1080 until SetResolution changes it), the displays the host plugged in (InputDevice), and the
// cursor image, which nothing draws here.
using System;

namespace UnityEngine
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum CursorMode
    {
        Auto = 0
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class Display
    {
        private static Display[] all = { new Display { active = true } };

        public static Display[] displays
        {
            get { return all; }
        }

        // The main display is always active; the others once activated.
        public bool active { get; private set; }

        public void Activate()
        {
            active = true;
        }

        internal static void Refresh()
        {
            var count = InputDevice.DisplayCount;
            var previous = all;
            Array.Resize(ref all, count);
            for (var i = previous.Length; i < count; i++)
            {
                all[i] = new Display();
            }
        }
    }

    public static class Cursor
    {
        // The hardware cursor's image: there is no pointer drawn here.
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }
}
