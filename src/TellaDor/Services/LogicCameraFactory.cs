using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Makes the logic cameras: a clone of the logic camera template, injected, whose LogicCamera is set up with the
    /// setting and the camera parameters.
    /// </summary>
    public class LogicCameraFactory : IFactory<LogicCameraSetting, CamParams, ILogicCamera>
    {
        [Inject] private DiContainer container;
        [Inject] private GameObject logicCameraTemplate;

        public ILogicCamera Create(LogicCameraSetting setting, CamParams camParams)
        {
            GameObject cameraObject = container.InstantiatePrefab(logicCameraTemplate);
            LogicCamera logicCamera = cameraObject.GetComponent<LogicCamera>();
            logicCamera.Initialize(setting, camParams);
            return logicCamera;
        }
    }
}
