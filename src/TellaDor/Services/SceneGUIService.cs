using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Gives the GUI service the scene's container while the scene lives, so that the HUD elements it creates are
    /// injected with the scene's services.
    /// </summary>
    public class SceneGUIService : ISceneGUIService
    {
        [Inject] private IGUIService guiService;
        [Inject] private DiContainer container;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public DiContainer Container { get { return container; } }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            guiService.SubscribeSceneGUI(this);

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public void FinalizeInScene()
        {
            guiService.SubscribeSceneGUI(null);
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }
    }
}
