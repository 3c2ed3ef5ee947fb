namespace TellaDor.Services.VR
{
    /// <summary>
    /// VR in the scene: ready once the scene's services before it are, which is when the calibrable objects of the
    /// scene (CalibrableObject) take their calibrated pose.
    /// </summary>
    public class SceneVRService : ISceneVRService
    {
        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }
    }
}
