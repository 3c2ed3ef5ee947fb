/*
 * Delegate type for a double tap, receiving the input device and a Vector2 position.
 */
using UnityEngine;

namespace RTG
{
    public delegate void InputDeviceDoubleTapHandler(IInputDevice inputDevice, Vector2 position);
}
