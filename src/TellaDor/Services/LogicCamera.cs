/*
 * Builds and drives one logic camera object. Initialize names it, initializes the UserBehavior
 * components on the root, and creates one child camera per layer of the setting from a template
 * chosen by layer type. Passenger cameras start disabled and render into a shared render texture.
 * Environment and global cameras get a display and a viewport from the global camera service, and
 * the environment cameras then take the scenery clip and cull settings. Each frame, LateUpdate
 * hands the transform to the current behaviour. ChangeRenderMode rebuilds the cameras from a new
 * setting. The effect setters forward levels to every UserBehavior below the object, inactive ones
 * included.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception;
using TellaDor.Configuration;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.SceneryService;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace TellaDor.Services
{
    /// <summary>
    /// A logic camera: a GameObject that a camera behaviour moves (parented to a pivot, following or orbiting a target,
    /// or free), carrying the cameras of its setting's layers, made from the environment, global and passenger
    /// templates and placed on the screens of their layers. The environment cameras take the scenery's clip planes and
    /// cull distances; the driver's view effects (UserBehavior) of its cameras take the alcohol and tiredness levels.
    /// </summary>
    public class LogicCamera : MonoBehaviour, ILogicCamera
    {
        [InjectOptional(Id = "environmentCameraTemplate")] private GameObject environmentCameraTemplate;
        [InjectOptional(Id = "globalCameraTemplate")] private GameObject globalCameraTemplate;
        [InjectOptional(Id = "passengerCameraTemplate")] private GameObject passengerCameraTemplate;
        [InjectOptional(Id = "passengerCamera")] private RenderTexture passengerCameraTexture;
        [Inject] private IGlobalCameraService globalCameraService;
        [Inject] private IInputService inputService;
        [Inject] private IContextService contextService;

        private readonly string logTag = typeof(LogicCamera).Name;
        private readonly List<Camera> environmentCameras = new List<Camera>();
        private readonly List<Camera> globalCameras = new List<Camera>();
        private readonly List<Camera> passengerCameras = new List<Camera>();

        /// <summary>
        /// Set in Initialize before the first CreateLayerCameras, which reads the scenery setting
        /// from it.
        /// </summary>
        private IConfiguration configuration;
        private GameObject behaviourTarget;
        private Pivot behaviourPivot;

        public GameObject CameraGameObject { get { return gameObject; } }
        public LogicCameraSetting Setting { get; private set; }

        /// <summary>
        /// Each access builds a new array from the list, so callers can't change the internal
        /// lists, and an array they hold does not follow later rebuilds.
        /// </summary>
        public Camera[] EnvironmentCameras { get { return environmentCameras.ToArray(); } }
        public Camera[] GlobalCameras { get { return globalCameras.ToArray(); } }
        public Camera[] PassengerCameras { get { return passengerCameras.ToArray(); } }

        public ICameraBehaviourData CurrentBehaviour { get; private set; }

        public bool EnableFreeCameraInputEvents { get; set; }
        public bool EnableBehaviourUpdates { get; set; } = true;

        /// <summary>
        /// Looked up on each access, so it returns the first active perception controller currently
        /// under the object, which may sit in a rebuilt layer camera, or null.
        /// </summary>
        public ICameraPerceptionController PerceptionController { get { return GetComponentInChildren<ICameraPerceptionController>(); } }

        /// <summary>
        /// Called by the factory on the new logic camera.
        /// </summary>
        public void Initialize(LogicCameraSetting setting, CamParams camParams)
        {
            configuration = camParams.Configuration;
            name = "LogicCamera_" + setting.CameraType;
            InitUserBehaviors(gameObject);
            CreateLayerCameras(setting);
            Debug.Log(logTag + " Created " + name + " with " + setting.Layers.Length + " cameras");
        }

        public void ChangeBehaviour(ICameraBehaviourData behaviour)
        {
            CurrentBehaviour = behaviour;
            behaviourTarget = behaviour.Target;
            behaviourPivot = behaviour.Pivot;
            BeginBehaviour();
        }

        /// <summary>
        /// Keeps the current behaviour and target, and restarts the behaviour on the new pivot
        /// through Begin.
        /// </summary>
        public void ChangePivot(Pivot pivot, PIVOT_TYPE type)
        {
            behaviourPivot = pivot;
            BeginBehaviour();
        }

        public void ChangeRenderMode(LogicCameraSetting setting, Action<ILogicCamera> changeRenderModeCompleteAction)
        {
            // The old cameras are destroyed and the lists cleared before new ones are made, so the
            // lists never mix cameras from two settings; Object.Destroy is deferred to the end of
            // the frame, so both sets of objects exist briefly.
            DestroyLayerCameras();
            CreateLayerCameras(setting);
            if (ObjectUtil.IsNotNull(changeRenderModeCompleteAction))
            {
                changeRenderModeCompleteAction(this);
            }
        }

        public void EnableInstancedCameras(bool enable)
        {
            // Instanced here means the environment and global cameras; passenger cameras are
            // switched separately because they start disabled and render to a texture.
            foreach (Camera camera in environmentCameras.Concat(globalCameras))
            {
                camera.enabled = enable;
            }
        }

        public void EnablePassengerCameras(bool enable)
        {
            foreach (Camera camera in passengerCameras)
            {
                camera.enabled = enable;
            }
        }

        public void ApplyBreathalyerLevel(BreathalyzerLevel level)
        {
            foreach (UserBehavior userBehavior in GetComponentsInChildren<UserBehavior>(true))
            {
                userBehavior.ApplyBreathalyerLevel(level);
            }
        }

        public void ApplyTirednessLevel(TirednessLevel level)
        {
            foreach (UserBehavior userBehavior in GetComponentsInChildren<UserBehavior>(true))
            {
                userBehavior.ApplyTirednessLevel(level);
            }
        }

        public void ApplyNextBreathalyerLevel(bool nextLevel)
        {
            foreach (UserBehavior userBehavior in GetComponentsInChildren<UserBehavior>(true))
            {
                userBehavior.ApplyNextBreathalyerLevel(nextLevel);
            }
        }

        public void ApplyNextTirednessLevel(bool nextLevel)
        {
            foreach (UserBehavior userBehavior in GetComponentsInChildren<UserBehavior>(true))
            {
                userBehavior.ApplyNextTirednessLevel(nextLevel);
            }
        }

        private void LateUpdate()
        {
            // Only behaviours deriving from AbstractCameraBehaviourData move the camera; other
            // ICameraBehaviourData values are stored but have no effect here. Running in
            // LateUpdate lets the target finish its movement for the frame first.
            AbstractCameraBehaviourData behaviour = CurrentBehaviour as AbstractCameraBehaviourData;
            if (!EnableBehaviourUpdates || ObjectUtil.IsNull(behaviour))
            {
                return;
            }
            // Passing null instead of the input service is what keeps free camera input away from
            // the behaviour.
            behaviour.UpdateCamera(transform, behaviourTarget, behaviourPivot, Time.deltaTime, EnableFreeCameraInputEvents ? inputService : null);
        }

        private void BeginBehaviour()
        {
            AbstractCameraBehaviourData behaviour = CurrentBehaviour as AbstractCameraBehaviourData;
            if (ObjectUtil.IsNotNull(behaviour))
            {
                behaviour.Begin(transform, behaviourTarget, behaviourPivot);
            }
        }

        private void CreateLayerCameras(LogicCameraSetting setting)
        {
            Setting = setting;
            foreach (LogicCameraLayer layer in setting.Layers)
            {
                // The clone is parented to this object so it moves with the behaviour; the chosen
                // template must carry a Camera component.
                Camera camera = Instantiate(Template(layer.LayerType), transform).GetComponent<Camera>();
                // Effect components inside each cloned camera get the context service, just like
                // those on the root.
                InitUserBehaviors(camera.gameObject);
                camera.cullingMask = layer.CullingMask;
                camera.fieldOfView = layer.FieldOfView;
                if (layer.LayerType == LOGIC_CAMERA_LAYER_TYPE.LAYER_PASSENGER)
                {
                    // All passenger layers share the one injected render texture, skip display and
                    // viewport assignment, and stay off until EnablePassengerCameras turns them
                    // on.
                    camera.targetTexture = passengerCameraTexture;
                    camera.enabled = false;
                    passengerCameras.Add(camera);
                    continue;
                }

                // The layer's screen position picks the display, and IsGlobalViewport picks
                // between the whole display and its share. Any type other than LAYER_ENVIRONMENT
                // goes to the global list.
                globalCameraService.SetDisplay(camera, layer.ScreenPosition);
                globalCameraService.SetViewportRect(camera, layer.ScreenPosition, layer.IsGlobalViewport);
                (layer.LayerType == LOGIC_CAMERA_LAYER_TYPE.LAYER_ENVIRONMENT ? environmentCameras : globalCameras).Add(camera);
            }

            ApplySceneryCameraSetting();
        }

        private void InitUserBehaviors(GameObject cameraObject)
        {
            foreach (UserBehavior userBehavior in cameraObject.GetComponentsInChildren<UserBehavior>(true))
            {
                userBehavior.Init(contextService);
            }
        }

        private GameObject Template(LOGIC_CAMERA_LAYER_TYPE type)
        {
            switch (type)
            {
                case LOGIC_CAMERA_LAYER_TYPE.LAYER_GLOBAL:
                    return globalCameraTemplate;
                case LOGIC_CAMERA_LAYER_TYPE.LAYER_PASSENGER:
                    return passengerCameraTemplate;
                default:
                    return environmentCameraTemplate;
            }
        }

        private void ApplySceneryCameraSetting()
        {
            // Without a scenery setting in the configuration, the environment cameras keep the
            // clip planes of their template.
            CameraScenerySetting scenerySetting = configuration.GetSetting<CameraScenerySetting>();
            if (ObjectUtil.IsNull(scenerySetting))
            {
                return;
            }

            foreach (Camera camera in environmentCameras)
            {
                camera.nearClipPlane = scenerySetting.Near;
                camera.farClipPlane = scenerySetting.Far;
                if (ObjectUtil.IsNotNull(scenerySetting.CullDistances))
                {
                    // Cull distances are optional within the scenery setting; when they are
                    // absent, the template's per-layer distances remain.
                    camera.layerCullDistances = scenerySetting.CullDistances.cullDistances;
                }
            }
        }

        private void DestroyLayerCameras()
        {
            foreach (Camera camera in environmentCameras.Concat(globalCameras).Concat(passengerCameras))
            {
                Object.Destroy(camera.gameObject);
            }
            environmentCameras.Clear();
            globalCameras.Clear();
            passengerCameras.Clear();
        }
    }
}
