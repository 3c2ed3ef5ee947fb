/*
 * Creates the main logic camera, VR or not, from the injected settings, then waits for the user
 * vehicle to place it on the first driving pivot and report itself ready. Camera buttons go
 * through PivotHandler to pick the next pivot of a type, and ChangeToPivot pairs each pivot with
 * the first behaviour asset of its type before handing both to the camera system. PivotChanged
 * keeps CurrentPivot and raises the pivot event. A roof raycast coroutine started at vehicle-ready
 * forwards under-roof changes. FinalizeInScene undoes input, raycast and cameras, after which a
 * new InitializeInScene is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.VR;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Scene service of the simulator's camera: creates the main logic camera (the VR one with a VR device) and, once
    /// the user vehicle is ready, sets it on the vehicle's driving pivot. The camera buttons move it to the driving
    /// pivot or to the next external (vehicle), traffic, scene or cinematic pivot, with the behaviour asset of that
    /// pivot type, aimed at the vehicle or at the pivot. Tells when the camera changes pivot and when it goes under a
    /// roof, and passes the alcohol and tiredness levels to the camera.
    /// </summary>
    public class AWSCameraService : MonoBehaviour, IAWSCameraService, IDisposable
    {
        /// <summary>
        /// The same array drives subscribing and unsubscribing, so each subscribed action is
        /// removed again. An action added here also needs a case in OnCameraButton.
        /// </summary>
        private static readonly int[] CameraButtons =
        {
            RewiredActions.Camera_Driving, RewiredActions.Camera_External, RewiredActions.Camera_Traffic,
            RewiredActions.Camera_Scene, RewiredActions.Camera_Cinematic
        };

        /// <summary>
        /// Read only when the roof raycast is created at vehicle-ready; changing it later does not
        /// affect a running raycast.
        /// </summary>
        public float ceilingRaycastIntervalInSeconds = 0.5f;

        [Inject] protected IAWSCameraSystem cameraSystem;
        [Inject] protected PivotHandler pivotHandler;
        [Inject] protected LogicCameraSetting[] cameraSettings;
        /// <summary>
        /// Lookups take the first asset matching a behaviour or pivot type, so with duplicates the
        /// earlier entry wins.
        /// </summary>
        [Inject] protected AbstractCameraBehaviourData[] behaviourData;
        [Inject] protected IConfiguration configuration;
        [Inject] protected IVehicleService vehicleService;
        [Inject] private IInputService inputService;
        [Inject] private IGlobalVRService globalVRService;

        private RaycastUnderRoof ceilingRaycast;
        /// <summary>
        /// Guards UnsubscribeInput, so FinalizeInScene and Dispose can both run without removing
        /// handlers twice.
        /// </summary>
        private bool inputSubscribed;

        protected string LogTag { get { return GetType().Name; } }

        /// <summary>
        /// Null before CreateDrivingCamera and after FinalizeInScene.
        /// </summary>
        public Transform MainCamera { get { return ObjectUtil.IsNotNull(MainLogicCamera) ? MainLogicCamera.CameraGameObject.transform : null; } }
        public ILogicCamera MainLogicCamera { get; private set; }
        /// <summary>
        /// Tracks only the main camera's pivot, even when other cameras raise the pivot event.
        /// </summary>
        public GameObject CurrentPivot { get; private set; }

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }

        public event CameraPivotChanged OnCameraPivotChanged;
        public event LogicCameraCreated OnCameraCreated;
        public event CeilingChanged OnCeilingChanged;
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// The logic cameras of the service.
        /// </summary>
        protected virtual IEnumerable<ILogicCamera> LogicCameras { get { return new[] { MainLogicCamera }; } }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // When no setting is found, FindSetting has already raised the failure, and no input
            // or vehicle-ready handler is registered.
            if (!CreateCameras(new CamParams(configuration, exerciseConfiguration)))
            {
                return;
            }
            SubscribeInput();
            vehicleService.SubscribeVehicleReady(OnVehicleReady);
        }

        /// <summary>
        /// Creates the logic cameras; false (and the service failed) when a setting is missing.
        /// </summary>
        protected virtual bool CreateCameras(CamParams camParams)
        {
            // A VR device selects the VR setting; otherwise the main one is used.
            LogicCameraSetting setting = FindSetting(globalVRService.IsVR() ? LOGIC_CAMERAS.VR : LOGIC_CAMERAS.MAIN);
            if (ObjectUtil.IsNull(setting))
            {
                return false;
            }
            CreateDrivingCamera(setting, camParams);
            return true;
        }

        /// <summary>
        /// Creates the main logic camera.
        /// </summary>
        public void CreateDrivingCamera(LogicCameraSetting setting, CamParams camParams)
        {
            // Set before OnCameraCreated is raised, so handlers can read MainLogicCamera and
            // MainCamera.
            MainLogicCamera = cameraSystem.CreateCamera(setting, camParams);
            if (ObjectUtil.IsNotNull(OnCameraCreated))
            {
                OnCameraCreated();
            }
        }

        protected LogicCameraSetting FindSetting(LOGIC_CAMERAS cameraType)
        {
            // A missing setting marks the service not ready, raises OnServiceFailed with the
            // camera group and code, and returns null to the caller.
            LogicCameraSetting setting = cameraSettings.FirstOrDefault(item => item.CameraType == cameraType);
            if (ObjectUtil.IsNull(setting))
            {
                IsServiceReady = false;
                if (ObjectUtil.IsNotNull(OnServiceFailed))
                {
                    OnServiceFailed(this, ErrorCodes.GROUP_CAMERA, ErrorCodes.CODE_CAMERA_LC_NOT_FOUND, string.Format("Logic camera setting {0} not found", cameraType));
                }
            }
            return setting;
        }

        private void OnVehicleReady()
        {
            // The raycast casts from MainCamera, which exists here because camera creation
            // succeeded before this handler was registered.
            StartCeilingRaycast();
            SetDrivingBehaviour();

            // Ready is set only after the camera stands on the driving pivot, so OnServiceReady
            // listeners see it placed.
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        public virtual void SetDrivingBehaviour()
        {
            GameObject vehicle = VehicleRoot(PIVOT_SOURCE.LOCAL);
            // Index 0 always picks the first driving pivot under the vehicle and resets the
            // driving index, so the next driving cycle starts from it.
            ChangeToPivot(MainLogicCamera, PIVOT_TYPE.DRIVING, pivotHandler.Select(MainLogicCamera, PIVOT_TYPE.DRIVING, vehicle, 0), vehicle);
        }

        public Pivot NextPivot(PIVOT_TYPE pType)
        {
            GameObject vehicle = VehicleRoot(PIVOT_SOURCE.LOCAL);
            // Only driving and external pivots are searched under the user vehicle; the others are
            // searched across the whole scene. The vehicle is still passed on as the target for
            // assets aimed at the vehicle.
            Pivot pivot = pivotHandler.Next(MainLogicCamera, pType, IsVehiclePivot(pType) ? vehicle : null);
            ChangeToPivot(MainLogicCamera, pType, pivot, vehicle);
            return pivot;
        }

        public void ChangeExternalCamera(int posCamera)
        {
            GameObject vehicle = VehicleRoot(PIVOT_SOURCE.LOCAL);
            // Indexes follow the order of the vehicle's Pivot children of that type. An index out
            // of range gives null, which is logged, and the camera stays where it is.
            Pivot pivot = pivotHandler.Select(MainLogicCamera, PIVOT_TYPE.EXTERNAL, vehicle, posCamera);
            if (ObjectUtil.IsNull(pivot))
            {
                Debug.LogError(string.Format("{0} [{1}-{2}] External camera {3} not found", LogTag, ErrorCodes.GROUP_CAMERA, ErrorCodes.CODE_CAMERA_EXTERNAL, posCamera));
                return;
            }
            ChangeToPivot(MainLogicCamera, PIVOT_TYPE.EXTERNAL, pivot, vehicle);
        }

        public void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, Pivot pivot)
        {
            // Picks the first asset by behaviour kind, whatever its pivot type.
            AbstractCameraBehaviourData behaviourAsset = behaviourData.FirstOrDefault(data => data.Behaviour == behaviour);
            if (ObjectUtil.IsNull(behaviourAsset))
            {
                BehaviourNotFound(behaviour.ToString());
                return;
            }
            ChangeBehaviour(behaviourAsset, target, pivot);
        }

        public void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, Pivot pivot)
        {
            ApplyBehaviour(MainLogicCamera, behaviourData, target, pivot);
        }

        /// <summary>
        /// Gives the behaviour, aimed at the target and on the pivot, to the camera; the free and orbit cameras take the
        /// camera input.
        /// </summary>
        protected void ApplyBehaviour(ILogicCamera camera, ICameraBehaviourData behaviour, GameObject target, Pivot pivot)
        {
            // Target is written on the shared asset, so it holds the last target given to it.
            behaviour.Target = target;
            cameraSystem.ApplyUsing(camera, pivot, behaviour, SettingFor(camera, behaviour.PivotType));
            // Unlike ChangeToPivot, this turns camera input on for free and orbit behaviours and
            // off for the rest.
            camera.EnableFreeCameraInputEvents = behaviour.Behaviour == CAMERA_BEHAVIOUR.FREE || behaviour.Behaviour == CAMERA_BEHAVIOUR.ORBITAL;
            // Raised even for a null pivot, which clears CurrentPivot for the main camera.
            PivotChanged(camera, pivot, behaviour.PivotType);
        }

        /// <summary>
        /// Puts the camera on the pivot with the behaviour asset of the pivot type, aimed at the vehicle or at the pivot.
        /// </summary>
        protected void ChangeToPivot(ILogicCamera camera, PIVOT_TYPE type, Pivot pivot, GameObject vehicle)
        {
            // A missing pivot only logs a warning: the behaviour, CurrentPivot and the event are
            // left untouched.
            if (ObjectUtil.IsNull(pivot))
            {
                Debug.LogWarning(LogTag + " No " + type + " pivot for " + camera.Setting.CameraType);
                return;
            }

            // The behaviour comes from the pivot type, not from the pivot, so every pivot of a
            // type moves the camera the same way.
            AbstractCameraBehaviourData behaviour = behaviourData.FirstOrDefault(data => data.PivotType == type);
            if (ObjectUtil.IsNull(behaviour))
            {
                BehaviourNotFound(type + " pivot");
                return;
            }

            behaviour.Target = behaviour.TargetType == BEHAVIOUR_TARGET.VEHICLE ? vehicle : pivot.gameObject;
            cameraSystem.ApplyUsing(camera, pivot, behaviour, SettingFor(camera, type));
            // Always off here, so a free or orbit asset reached through a pivot type gets null
            // input in UpdateCamera.
            camera.EnableFreeCameraInputEvents = false;
            PivotChanged(camera, pivot, type);
        }

        /// <summary>
        /// The setting the camera renders with on a pivot of the type.
        /// </summary>
        protected virtual LogicCameraSetting SettingFor(ILogicCamera camera, PIVOT_TYPE type)
        {
            // By default the camera's own setting serves every pivot type; overrides can vary it
            // per type.
            return camera.Setting;
        }

        /// <summary>
        /// The vehicle whose pivots the camera uses: this simulator's user vehicle, or the remote peer's one.
        /// </summary>
        protected virtual GameObject VehicleRoot(PIVOT_SOURCE source)
        {
            if (source == PIVOT_SOURCE.LOCAL)
            {
                return vehicleService.MainVehicle.Model3D;
            }
            // Null when there is no remote vehicle.
            return ObjectUtil.IsNotNull(vehicleService.RemoteMotorVehicle) ? vehicleService.RemoteMotorVehicle.GraphicVehicle : null;
        }

        protected static bool IsVehiclePivot(PIVOT_TYPE type)
        {
            // Decides which pivot types NextPivot searches under the user vehicle.
            return type == PIVOT_TYPE.DRIVING || type == PIVOT_TYPE.EXTERNAL;
        }

        private void PivotChanged(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            // The event is raised for any camera, but only the main one updates CurrentPivot.
            if (camera == MainLogicCamera)
            {
                CurrentPivot = ObjectUtil.IsNotNull(pivot) ? pivot.gameObject : null;
            }
            if (ObjectUtil.IsNotNull(OnCameraPivotChanged))
            {
                OnCameraPivotChanged(camera, pivot, type);
            }
        }

        protected void BehaviourNotFound(string behaviour)
        {
            Debug.LogError(string.Format("{0} [{1}-{2}] Behaviour for {3} not found", LogTag, ErrorCodes.GROUP_CAMERA, ErrorCodes.CODE_CAMERA_BEHAVIOUR_NOT_FOUND, behaviour));
        }

        public void EnableCameras(bool enable)
        {
            foreach (ILogicCamera camera in LogicCameras)
            {
                camera.EnableInstancedCameras(enable);
            }
        }

        public void EnablePassengerCamera(bool enable)
        {
            // Needs a LogicCamera component on the main camera's GameObject and a created camera.
            MainLogicCamera.CameraGameObject.GetComponent<LogicCamera>().EnablePassengerCameras(enable);
        }

        public void EnableCamerasWithLayer(bool enable, string layer)
        {
            // Unity returns -1 for an unknown layer name, so no camera matches and nothing
            // changes.
            int layerIndex = LayerMask.NameToLayer(layer);
            foreach (ILogicCamera logicCamera in LogicCameras)
            {
                // Environment and global cameras are filtered together by the layer.
                foreach (Camera camera in logicCamera.EnvironmentCameras.Concat(logicCamera.GlobalCameras).Where(item => item.gameObject.layer == layerIndex))
                {
                    camera.enabled = enable;
                }
            }
        }

        public void OnBreathalyerLevel(BreathalyzerLevel level)
        {
            // This and the other level handlers forward to the main camera and need it created.
            MainLogicCamera.ApplyBreathalyerLevel(level);
        }

        public void OnTirednessLevel(TirednessLevel level)
        {
            MainLogicCamera.ApplyTirednessLevel(level);
        }

        public void OnNextBreathalyerLevel(bool nextLevel)
        {
            MainLogicCamera.ApplyNextBreathalyerLevel(nextLevel);
        }

        public void OnNextTirednessLevel(bool nextLevel)
        {
            MainLogicCamera.ApplyNextTirednessLevel(nextLevel);
        }

        private void OnCameraButton(InputEventData data)
        {
            // Action ids outside CameraButtons fall through and are ignored.
            switch (data.GetActionId())
            {
                case RewiredActions.Camera_Driving:
                    SetDrivingBehaviour();
                    break;
                case RewiredActions.Camera_External:
                    NextPivot(PIVOT_TYPE.EXTERNAL);
                    break;
                case RewiredActions.Camera_Traffic:
                    NextPivot(PIVOT_TYPE.TRAFFIC);
                    break;
                case RewiredActions.Camera_Scene:
                    NextPivot(PIVOT_TYPE.SCENE);
                    break;
                case RewiredActions.Camera_Cinematic:
                    NextPivot(PIVOT_TYPE.CINEMATIC);
                    break;
            }
        }

        private void SubscribeInput()
        {
            foreach (int action in CameraButtons)
            {
                inputService.SubscribeButtonPressed(OnCameraButton, action);
            }
            inputSubscribed = true;
        }

        private void UnsubscribeInput()
        {
            if (!inputSubscribed)
            {
                return;
            }
            foreach (int action in CameraButtons)
            {
                inputService.UnsubscribeButtonPressed(OnCameraButton, action);
            }
            inputSubscribed = false;
        }

        private void StartCeilingRaycast()
        {
            // The raycast casts from the main camera's transform, and the coroutine runs on this
            // component, so it stops if this GameObject is deactivated or destroyed.
            ceilingRaycast = new RaycastUnderRoof { CasterTransform = MainCamera, RaycastIntervalInSeconds = ceilingRaycastIntervalInSeconds };
            // The handler is attached before the coroutine starts, so the first result is not
            // missed.
            ceilingRaycast.OnUnderRoof += HandleOnUnderRoof;
            StartCoroutine(ceilingRaycast.RayCastForCeiling());
        }

        private void HandleOnUnderRoof(bool underRoof)
        {
            if (ObjectUtil.IsNotNull(OnCeilingChanged))
            {
                OnCeilingChanged(underRoof);
            }
        }

        public void FinalizeInScene()
        {
            // Input is removed first, so a button pressed during teardown cannot move cameras
            // about to be destroyed; the raycast is stopped before its caster's camera goes.
            UnsubscribeInput();
            if (ObjectUtil.IsNotNull(ceilingRaycast))
            {
                ceilingRaycast.Stop();
                ceilingRaycast.OnUnderRoof -= HandleOnUnderRoof;
                ceilingRaycast = null;
            }
            // Nulls are skipped because MainLogicCamera stays null when creation failed; ToList
            // takes a snapshot before destroying.
            foreach (ILogicCamera camera in LogicCameras.Where(item => ObjectUtil.IsNotNull(item)).ToList())
            {
                // Unity destroys at the end of the frame, so the object is still present until
                // then.
                Destroy(camera.CameraGameObject);
            }
            // References are dropped only after their GameObjects are queued for destruction.
            ClearCameras();
            CurrentPivot = null;
            // The service stays not ready until a new InitializeInScene and vehicle-ready.
            IsServiceReady = false;
        }

        /// <summary>
        /// Forgets the logic cameras, destroyed.
        /// </summary>
        protected virtual void ClearCameras()
        {
            MainLogicCamera = null;
        }

        public void OnExerciseEndInScene()
        {
        }

        public void Dispose()
        {
            // Only input is released here; the flag makes this a no-op after FinalizeInScene.
            UnsubscribeInput();
        }
    }
}
