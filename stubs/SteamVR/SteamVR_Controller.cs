// Stand-in for SteamVR_Controller (SteamVR plugin 1.x): the tracked devices by index. There is no
// headset here: the host or a test connects the devices (Connect, with their position in the room) and
// presses their buttons (Device.SetPress); Leftmost and Rightmost compare positions along x.
using System.Collections.Generic;
using UnityEngine;
using Valve.VR;

public static class SteamVR_Controller
{
    private static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();

    public enum DeviceRelation
    {
        Leftmost,
        Rightmost
    }

    public sealed class Device
    {
        private readonly HashSet<EVRButtonId> pressed = new HashSet<EVRButtonId>();

        internal Device(int index, ETrackedDeviceClass deviceClass, Vector3 position)
        {
            this.index = (uint)index;
            DeviceClass = deviceClass;
            Position = position;
        }

        internal readonly ETrackedDeviceClass DeviceClass;
        internal Vector3 Position;

        public uint index { get; }
        public bool connected { get; internal set; } = true;

        public bool GetPress(EVRButtonId buttonId)
        {
            return connected && pressed.Contains(buttonId);
        }

        // Host side, not a SteamVR API: the user presses or releases a button of the device.
        public void SetPress(EVRButtonId buttonId, bool isPressed)
        {
            if (isPressed)
            {
                pressed.Add(buttonId);
            }
            else
            {
                pressed.Remove(buttonId);
            }
        }
    }

    // The device at that index, null if none was ever connected there (-1 is no device).
    public static Device Input(int deviceIndex)
    {
        Device device;
        return devices.TryGetValue(deviceIndex, out device) ? device : null;
    }

    // The index of the connected device of that class that stands in that relation to the device at
    // relativeTo (the headset is index 0), or -1 if there is none.
    public static int GetDeviceIndex(DeviceRelation relation, ETrackedDeviceClass deviceClass, int relativeTo)
    {
        var origin = Input(relativeTo);
        var originX = origin != null && origin.connected ? origin.Position.x : 0f;
        var found = -1;
        var best = 0f;
        foreach (var pair in devices)
        {
            var device = pair.Value;
            if (!device.connected || device.DeviceClass != deviceClass || pair.Key == relativeTo)
            {
                continue;
            }
            var x = device.Position.x - originX;
            if (found < 0 || (relation == DeviceRelation.Leftmost ? x < best : x > best))
            {
                found = pair.Key;
                best = x;
            }
        }
        return found;
    }

    // Host side, not a SteamVR API: a device is plugged in at that index (a new one, or again).
    public static Device Connect(int index, ETrackedDeviceClass deviceClass, Vector3 position)
    {
        var device = new Device(index, deviceClass, position);
        devices[index] = device;
        return device;
    }

    // Host side, not a SteamVR API: the device is unplugged (Input still gives it, not connected).
    public static void Disconnect(int index)
    {
        Device device;
        if (devices.TryGetValue(index, out device))
        {
            device.connected = false;
        }
    }
}
