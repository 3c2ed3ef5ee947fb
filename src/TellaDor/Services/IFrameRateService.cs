using Zenject;


namespace TellaDor.Services {
    /// <summary>
    /// Scene-scoped control of the render rate. Cameras are registered together with a
    /// FrameRateService.Priority and their rearview renderer. According to its summary, CurrentFps
    /// is the target rate, not a measured one.
    /// </summary>
    public interface IFrameRateService: ISceneService {

        /// <summary>
        /// Gets the current target frame rate
        /// </summary>
        /// <value>The current fps.</value>
        int CurrentFps { get; }
        /// <summary>
        /// Gets the rate setting.
        /// </summary>
        /// <value>The rate setting.</value>
        FrameRateService.FrameRateSetting RateSetting { get;}

        /// <summary>
        /// Enables the cameras.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        void EnableCameras(bool enable);

        /// <summary>
        /// Subscribes the camera.
        /// </summary>
        /// <param name="camera">Camera.</param>
        /// <param name="renderPriority">Render priority.</param>
        /// <param name="rearviewRenderer">Rearview renderer.</param>
        void SubscribeCamera(UnityEngine.Camera camera, FrameRateService.Priority renderPriority, UnityEngine.Renderer rearviewRenderer);

        /// <summary>
        /// Gets or sets the waiting time to refresh.
        /// </summary>
        /// <value>The waiting time to refresh.</value>
        float WaitingTimeToRefresh { get; set; }
        
    }
}
