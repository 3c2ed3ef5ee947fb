namespace TellaDor.Services
{
    /// <summary>
    /// Service that controls the movement of the camera in the TrackingEditor tool.
    /// </summary>
    public interface ITmEditorCameraService
    {
        void ChangeCameraMode(TmCameraModes cameraMode);
        /// <summary>
        /// No getter exists here, so callers must track the layer and vegetation state themselves.
        /// </summary>
        void ToggleCameraLayer(string layer);
        void ToggleVegetation();
    }
}
