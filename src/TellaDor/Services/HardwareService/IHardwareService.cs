/*
 * Declares queries for the VR device, its connection state, the monitor angle and the screen
 * distance.
 */
namespace TellaDor.Services.HardwareService
{
    public interface IHardwareService : IGlobalService
    {
        string GetVRDevice();
        bool IsVRActiveAndConnected();
        float GetMonitorsAngle();

        // Return distance In mm
        float GetScreenDistanceFromDriver();
    }
}
