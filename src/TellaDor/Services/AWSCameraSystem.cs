/*
 * Creates logic cameras through the injected factory and puts settings, behaviours and pivots on
 * them. A behaviour named by enum is looked up among the injected behaviour assets, given its
 * target, and then goes through the same path as a behaviour passed directly: optional render-mode
 * change, pivot assignment, then behaviour change.
 */
using System.Linq;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// What the camera services do to the logic cameras: create them (through the logic camera factory), give them a
    /// setting (their render mode), a behaviour (an asset, or the behaviour asset of a CAMERA_BEHAVIOUR) and a pivot.
    /// </summary>
    public class AWSCameraSystem : IAWSCameraSystem
    {
        [Inject] private IFactory<LogicCameraSetting, CamParams, ILogicCamera> cameraFactory;
        /// <summary>
        /// Defaults to an empty array when nothing is bound, so the lookup below just finds nothing
        /// instead of failing on a null array.
        /// </summary>
        [InjectOptional] private AbstractCameraBehaviourData[] behaviourData = new AbstractCameraBehaviourData[0];

        private readonly string logTag = typeof(AWSCameraSystem).Name;

        public ILogicCamera CreateCamera(LogicCameraSetting setting, CamParams camParams)
        {
            return cameraFactory.Create(setting, camParams);
        }

        public void ApplyUsing(ILogicCamera camera, Pivot pivot, CAMERA_BEHAVIOUR cameraBehaviour, GameObject cameraBehaviourTarget, LogicCameraSetting setting)
        {
            // The first asset whose Behaviour matches wins; a missing one is logged and the camera
            // is left unchanged.
            AbstractCameraBehaviourData behaviour = behaviourData.FirstOrDefault(data => data.Behaviour == cameraBehaviour);
            if (ObjectUtil.IsNull(behaviour))
            {
                Debug.LogError(string.Format("{0} [{1}-{2}] Behaviour {3} not found", logTag, ErrorCodes.GROUP_CAMERA, ErrorCodes.CODE_CAMERA_BEHAVIOUR_NOT_FOUND, cameraBehaviour));
                return;
            }
            // The target is written onto the shared asset itself, so it stays set for any later
            // use of the same asset.
            behaviour.Target = cameraBehaviourTarget;
            ApplyUsing(camera, pivot, behaviour, setting);
        }

        public void ApplyUsing(ILogicCamera camera, Pivot pivot, ICameraBehaviourData behaviour, LogicCameraSetting setting)
        {
            // A null setting, or the one the camera already has, keeps the current render mode;
            // only a different setting triggers ChangeRenderMode.
            if (ObjectUtil.IsNotNull(setting) && setting != camera.Setting)
            {
                ChangeRenderMode(camera, setting);
            }
            behaviour.Pivot = pivot;
            camera.ChangeBehaviour(behaviour);
        }

        public void ApplyUsing(GameObject camera, Pivot pivot, ICameraBehaviourData behaviour, LogicCameraSetting setting)
        {
            // The GameObject must carry a component implementing ILogicCamera.
            ApplyUsing(camera.GetComponent<ILogicCamera>(), pivot, behaviour, setting);
        }

        public void ChangeBehaviour(ILogicCamera camera, ICameraBehaviourData behaviour)
        {
            camera.ChangeBehaviour(behaviour);
        }

        public void ChangePivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            camera.ChangePivot(pivot, type);
        }

        public void ChangeRenderMode(ILogicCamera camera, LogicCameraSetting setting)
        {
            camera.ChangeRenderMode(setting, null);
        }
    }
}
