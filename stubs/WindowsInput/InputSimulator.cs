// Stand-in for WindowsInput.InputSimulator and VirtualKeyCode (Windows Input Simulator): a simulated key
// goes to the keyboard of the Unity engine stand-in (UnityEngine.InputDevice), where Input.GetKey* read
// it, as Unity reads a key the operating system was sent.
using System;
using UnityEngine;

namespace WindowsInput
{
    // Windows' virtual-key codes of the keys src/ simulates.
    public enum VirtualKeyCode
    {
        RETURN = 0x0D,
        ESCAPE = 0x1B,
        LEFT = 0x25,
        UP = 0x26,
        RIGHT = 0x27,
        DOWN = 0x28,
        VK_4 = 0x34,
        VK_N = 0x4E,
        VK_Q = 0x51,
        VK_W = 0x57,
        NUMPAD5 = 0x65,
        F12 = 0x7B,
        OEM_COMMA = 0xBC,
        OEM_PERIOD = 0xBE
    }

    public static class InputSimulator
    {
        public static void SimulateKeyDown(VirtualKeyCode keyCode)
        {
            InputDevice.SetKey(ToKeyCode(keyCode), true);
        }

        public static void SimulateKeyUp(VirtualKeyCode keyCode)
        {
            InputDevice.SetKey(ToKeyCode(keyCode), false);
        }

        public static void SimulateKeyPress(VirtualKeyCode keyCode)
        {
            SimulateKeyDown(keyCode);
            SimulateKeyUp(keyCode);
        }

        private static KeyCode ToKeyCode(VirtualKeyCode keyCode)
        {
            switch (keyCode)
            {
                case VirtualKeyCode.RETURN: return KeyCode.Return;
                case VirtualKeyCode.ESCAPE: return KeyCode.Escape;
                case VirtualKeyCode.LEFT: return KeyCode.LeftArrow;
                case VirtualKeyCode.UP: return KeyCode.UpArrow;
                case VirtualKeyCode.RIGHT: return KeyCode.RightArrow;
                case VirtualKeyCode.DOWN: return KeyCode.DownArrow;
                case VirtualKeyCode.VK_4: return KeyCode.Alpha4;
                case VirtualKeyCode.VK_N: return KeyCode.N;
                case VirtualKeyCode.VK_Q: return KeyCode.Q;
                case VirtualKeyCode.VK_W: return KeyCode.W;
                case VirtualKeyCode.NUMPAD5: return KeyCode.Keypad5;
                case VirtualKeyCode.F12: return KeyCode.F12;
                case VirtualKeyCode.OEM_COMMA: return KeyCode.Comma;
                case VirtualKeyCode.OEM_PERIOD: return KeyCode.Period;
                // Any code outside this table throws an ArgumentOutOfRangeException here, whereas
                // the library sends any virtual-key code on to the operating system.
                default: throw new ArgumentOutOfRangeException("keyCode", keyCode, null);
            }
        }
    }
}
