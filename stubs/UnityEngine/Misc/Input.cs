// Stand-in for UnityEngine.Input and KeyCode (Unity engine): the keyboard and mouse hold only what the
// host or a test sets through InputDevice; GetKeyDown/GetKeyUp hold for the frame that follows the change.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Comma = 44,
        Period = 46,
        Alpha4 = 52,
        N = 110,
        Q = 113,
        W = 119,
        Keypad2 = 258,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad8 = 264,
        KeypadMinus = 269,
        KeypadPlus = 270,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F12 = 293,
        LeftShift = 304,
        LeftControl = 306
    }

    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return InputDevice.MousePosition; }
        }

        public static bool GetKey(KeyCode key)
        {
            return InputDevice.State(key).Pressed;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return InputDevice.State(key).DownFrame == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return InputDevice.State(key).UpFrame == Time.frameCount;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(InputDevice.MouseButtonKey(button));
        }
    }

    // Part of the Unity engine stand-in, not a Unity API: the machine's devices as the host or a test sets
    // them (keys, mouse, the displays plugged in, an XR headset). A change made between two frames, or during
    // one (a key simulated by a program), is seen by the next frame; GetKeyDown/GetKeyUp hold for that frame only.
    public static class InputDevice
    {
        internal sealed class KeyState
        {
            internal bool Pressed;
            internal int DownFrame = -1;
            internal int UpFrame = -1;
        }

        // Unity's KeyCode.Mouse0: the mouse buttons follow it in KeyCode.
        private const int Mouse0 = 323;

        private static readonly Dictionary<KeyCode, KeyState> keys = new Dictionary<KeyCode, KeyState>();

        internal static Vector3 MousePosition;
        internal static int DisplayCount = 1;
        internal static bool XRHeadsetConnected;

        public static void SetKey(KeyCode key, bool pressed)
        {
            var state = State(key);
            if (state.Pressed == pressed)
            {
                return;
            }
            state.Pressed = pressed;
            var frame = UnityHost.InFrame ? Time.frameCount + 1 : Time.frameCount;
            if (pressed)
            {
                state.DownFrame = frame;
            }
            else
            {
                state.UpFrame = frame;
            }
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            SetKey(MouseButtonKey(button), pressed);
        }

        // In pixels, from the bottom left corner of the screen, as Unity's Input.mousePosition.
        public static void SetMousePosition(Vector2 position)
        {
            MousePosition = new Vector3(position.x, position.y, 0f);
        }

        // The number of displays connected (Display.displays), 1 by default.
        public static void SetDisplayCount(int count)
        {
            DisplayCount = Mathf.Max(1, count);
            Display.Refresh();
        }

        // Whether an XR headset is plugged in: XRDevice.isPresent once XRSettings has loaded a device.
        public static void SetXRHeadsetConnected(bool connected)
        {
            XRHeadsetConnected = connected;
        }

        // Releases every key and button and unplugs the extra displays and the headset (between tests).
        public static void Reset()
        {
            keys.Clear();
            MousePosition = Vector3.zero;
            XRHeadsetConnected = false;
            SetDisplayCount(1);
        }

        internal static KeyState State(KeyCode key)
        {
            KeyState state;
            if (!keys.TryGetValue(key, out state))
            {
                state = new KeyState();
                keys[key] = state;
            }
            return state;
        }

        internal static KeyCode MouseButtonKey(int button)
        {
            return (KeyCode)(Mouse0 + button);
        }
    }
}
