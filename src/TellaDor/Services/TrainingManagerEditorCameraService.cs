/*
 * Gives the Training Manager editor a single free-moving main camera. InitializeInScene builds a
 * main LogicCameraSetting at runtime and creates the logic camera through the factory. It then
 * switches the camera to a free behaviour and subscribes to the CameraEnableMovement signal, so
 * the editor can stop and restart the camera's input. FinalizeInScene drops the subscription
 * through Dispose and destroys the camera. The interface members for driving, passengers and
 * driver's state are left empty.
 */
using System;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.AWSCamera;
using TrainingManager.Signals;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Camera service of the Training Manager editor: one free logic camera (moved by the camera input) made from the
    /// editor's logic camera template, which stops moving while the editor's panels ask so (CameraEnableMovement). The
    /// editor has no vehicle, pivots, passengers or driver's view effects.
    /// </summary>
    public class TrainingManagerEditorCameraService : IAWSCameraService, IDisposable
    {
        [Inject] private IFactory<LogicCameraSetting, CamParams, ILogicCamera> cameraFactory;
        [Inject] private IConfiguration configuration;
        [Inject] private CameraEnableMovement cameraEnableMovement;

        private readonly string logTag = typeof(TrainingManagerEditorCameraService).Name;
        private FreeBehaviourData freeBehaviour;
        /// <summary>
        /// Lets Dispose unsubscribe only once, even when it is called again after FinalizeInScene.
        /// </summary>
        private bool listening;

        /// <summary>
        /// Null before InitializeInScene and after FinalizeInScene.
        /// </summary>
        public Transform MainCamera { get { return ObjectUtil.IsNotNull(MainLogicCamera) ? MainLogicCamera.CameraGameObject.transform : null; } }
        public ILogicCamera MainLogicCamera { get; private set; }
        public GameObject CurrentPivot { get; private set; }

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event CameraPivotChanged OnCameraPivotChanged;
        public event LogicCameraCreated OnCameraCreated;
        public event CeilingChanged OnCeilingChanged;
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            LogicCameraSetting setting = ScriptableObject.CreateInstance<LogicCameraSetting>();
            setting.CameraType = LOGIC_CAMERAS.MAIN;
            MainLogicCamera = cameraFactory.Create(setting, new CamParams(configuration, exerciseConfiguration));

            freeBehaviour = ScriptableObject.CreateInstance<FreeBehaviourData>();
            // Target and pivot are null, so the camera starts free with no pivot and CurrentPivot
            // is null.
            ChangeBehaviour(freeBehaviour, null, null);

            cameraEnableMovement.Listen(HandleOnCameraEnableMovement);
            // Set right after subscribing, so that Dispose knows to unsubscribe.
            listening = true;

            if (ObjectUtil.IsNotNull(OnCameraCreated))
            {
                OnCameraCreated();
            }

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        /// <summary>
        /// Only toggles input; a later ChangeBehaviour to the free behaviour turns input back on.
        /// </summary>
        private void HandleOnCameraEnableMovement(bool enable)
        {
            MainLogicCamera.EnableFreeCameraInputEvents = enable;
        }

        public Pivot NextPivot(PIVOT_TYPE pType)
        {
            // Always null.
            return null;
        }

        public void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot)
        {
            // Only the free behaviour exists here; any other request logs a warning and leaves the
            // camera as it is.
            if (behaviour != CAMERA_BEHAVIOUR.FREE)
            {
                Debug.LogWarning(logTag + " The editor camera has no behaviour " + behaviour);
                return;
            }
            ChangeBehaviour(freeBehaviour, target, pivot);
        }

        public void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, Pivot pivot)
        {
            behaviourData.Target = target;
            behaviourData.Pivot = pivot;
            MainLogicCamera.ChangeBehaviour(behaviourData);
            // Input follows the behaviour, on for free and off for any other, and this overrides a
            // pause set through CameraEnableMovement.
            MainLogicCamera.EnableFreeCameraInputEvents = behaviourData.Behaviour == CAMERA_BEHAVIOUR.FREE;

            // CurrentPivot holds the pivot's GameObject, or null when there is no pivot.
            CurrentPivot = ObjectUtil.IsNotNull(pivot) ? pivot.gameObject : null;
            if (ObjectUtil.IsNotNull(OnCameraPivotChanged))
            {
                OnCameraPivotChanged(MainLogicCamera, pivot, behaviourData.PivotType);
            }
        }

        public void SetDrivingBehaviour()
        {
        }

        public void ChangeExternalCamera(int posCamera)
        {
        }

        public void EnableCameras(bool enable)
        {
            MainLogicCamera.EnableInstancedCameras(enable);
        }

        public void EnablePassengerCamera(bool enable)
        {
        }

        public void EnableCamerasWithLayer(bool enable, string layer)
        {
            // NameToLayer gives -1 for an unknown layer name, and no GameObject has that layer, so
            // in that case no camera changes.
            int layerIndex = LayerMask.NameToLayer(layer);
            foreach (Camera camera in MainLogicCamera.EnvironmentCameras.Concat(MainLogicCamera.GlobalCameras).Where(item => item.gameObject.layer == layerIndex))
            {
                camera.enabled = enable;
            }
        }

        public void OnBreathalyerLevel(BreathalyzerLevel level)
        {
        }

        public void OnTirednessLevel(TirednessLevel level)
        {
        }

        public void OnNextBreathalyerLevel(bool nextLevel)
        {
        }

        public void OnNextTirednessLevel(bool nextLevel)
        {
        }

        public void FinalizeInScene()
        {
            // Unsubscribes first so the signal cannot reach a camera that is about to be
            // destroyed.
            Dispose();
            if (ObjectUtil.IsNotNull(MainLogicCamera))
            {
                UnityEngine.Object.Destroy(MainLogicCamera.CameraGameObject);
                MainLogicCamera = null;
            }
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void Dispose()
        {
            if (listening)
            {
                cameraEnableMovement.Unlisten(HandleOnCameraEnableMovement);
                listening = false;
            }
        }
    }
}
