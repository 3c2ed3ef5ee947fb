/*
 * Drives the instructor post's two logic cameras, PI and PO, by turning each order into a list of
 * target cameras and applying a pivot or behaviour to each one. The PO camera is created first,
 * and then the PI camera as the base's driving camera. CamerasOf reads CloneView when the call is
 * made, so changing CloneView affects only later orders. Driving and external orders resolve the
 * vehicle through VehicleRoot and give up with a warning when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.AWSCamera;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Camera service of the instructor post: two logic cameras, the instructor's (PI, the main one) and the
    /// observation one (PO). Each can go to the driving pivot or the next external pivot of the local user vehicle or of
    /// the remote one (the student's), or become a free camera around a target. An order for the PI camera also goes to
    /// the PO camera while the view is cloned.
    /// </summary>
    public class AWSPIPOCameraService : AWSCameraService, IAWSPIPOCameraService
    {
        private bool cloneView;

        public Transform PICamera { get { return MainCamera; } }
        public ILogicCamera PILogicCamera { get { return MainLogicCamera; } }
        /// <summary>
        /// Null until CreateCameras has assigned the PO camera, and again after ClearCameras.
        /// </summary>
        public Transform POCamera { get { return ObjectUtil.IsNotNull(POLogicCamera) ? POLogicCamera.CameraGameObject.transform : null; } }
        public ILogicCamera POLogicCamera { get; private set; }

        public event CloneViewChanged OnCloneViewChanged;

        public bool CloneView
        {
            get { return cloneView; }
            set
            {
                // The event fires on every assignment, even when the value does not change.
                cloneView = value;
                if (ObjectUtil.IsNotNull(OnCloneViewChanged))
                {
                    OnCloneViewChanged(cloneView);
                }
            }
        }

        /// <summary>
        /// PI first, then PO; either entry may be null while the cameras are not created.
        /// </summary>
        protected override IEnumerable<ILogicCamera> LogicCameras { get { return new[] { PILogicCamera, POLogicCamera }; } }

        protected override bool CreateCameras(CamParams camParams)
        {
            LogicCameraSetting piSetting = FindSetting(LOGIC_CAMERAS.PI);
            LogicCameraSetting poSetting = FindSetting(LOGIC_CAMERAS.PO);
            if (ObjectUtil.IsNull(piSetting) || ObjectUtil.IsNull(poSetting))
            {
                // If either setting is missing, no camera is created and false is returned.
                return false;
            }
            POLogicCamera = cameraSystem.CreateCamera(poSetting, camParams);
            CreateDrivingCamera(piSetting, camParams);
            return true;
        }

        public override void SetDrivingBehaviour()
        {
            // Sends both cameras to the local driving pivot, whatever CloneView is.
            ChangeToLocalDrivingCamera(APPLY_ON_CAMERA.BOTH);
        }

        public void NextRemoteExternalCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            NextExternalCamera(applyOnCamera, PIVOT_SOURCE.REMOTE);
        }

        public void NextLocalExternalCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            NextExternalCamera(applyOnCamera, PIVOT_SOURCE.LOCAL);
        }

        public void ChangeToRemoteDrivingCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            DrivingCamera(applyOnCamera, PIVOT_SOURCE.REMOTE);
        }

        public void ChangeToLocalDrivingCamera(APPLY_ON_CAMERA applyOnCamera)
        {
            DrivingCamera(applyOnCamera, PIVOT_SOURCE.LOCAL);
        }

        public void ActivateFreeCamera(APPLY_ON_CAMERA applyOnCamera, GameObject target)
        {
            // Looked up in the inherited behaviour list; the FREE asset is shared by every camera
            // it is applied to, and a null pivot is passed.
            AbstractCameraBehaviourData freeBehaviour = behaviourData.FirstOrDefault(data => data.Behaviour == CAMERA_BEHAVIOUR.FREE);
            if (ObjectUtil.IsNull(freeBehaviour))
            {
                BehaviourNotFound(CAMERA_BEHAVIOUR.FREE.ToString());
                return;
            }
            foreach (ILogicCamera camera in CamerasOf(applyOnCamera))
            {
                ApplyBehaviour(camera, freeBehaviour, target, null);
            }
        }

        private void NextExternalCamera(APPLY_ON_CAMERA applyOnCamera, PIVOT_SOURCE source)
        {
            GameObject vehicle = VehicleRoot(source);
            if (ObjectUtil.IsNull(vehicle))
            {
                Debug.LogWarning(LogTag + " No " + source + " vehicle");
                return;
            }
            List<ILogicCamera> cameras = CamerasOf(applyOnCamera);
            // The pivot is chosen once, from the first listed camera's state, and then the same
            // pivot goes to every listed camera, so cloned cameras show the same external view.
            // For example, with PI_CAMERA and CloneView on, PI decides the pivot and PO follows
            // it.
            Pivot pivot = pivotHandler.Next(cameras[0], PIVOT_TYPE.EXTERNAL, vehicle);
            foreach (ILogicCamera camera in cameras)
            {
                ChangeToPivot(camera, PIVOT_TYPE.EXTERNAL, pivot, vehicle);
            }
        }

        private void DrivingCamera(APPLY_ON_CAMERA applyOnCamera, PIVOT_SOURCE source)
        {
            GameObject vehicle = VehicleRoot(source);
            if (ObjectUtil.IsNull(vehicle))
            {
                Debug.LogWarning(LogTag + " No " + source + " vehicle");
                return;
            }
            foreach (ILogicCamera camera in CamerasOf(applyOnCamera))
            {
                // Unlike the external case, each camera gets its own driving pivot from Select
                // with index 0.
                ChangeToPivot(camera, PIVOT_TYPE.DRIVING, pivotHandler.Select(camera, PIVOT_TYPE.DRIVING, vehicle, 0), vehicle);
            }
        }

        /// <summary>
        /// The cameras an order goes to: the PI one also takes the PO one along while the view is cloned.
        /// </summary>
        private List<ILogicCamera> CamerasOf(APPLY_ON_CAMERA applyOnCamera)
        {
            switch (applyOnCamera)
            {
                case APPLY_ON_CAMERA.PI_CAMERA:
                    // With CloneView on, an order for PI returns [PI, PO]; with it off, only [PI].
                    return CloneView ? new List<ILogicCamera> { PILogicCamera, POLogicCamera } : new List<ILogicCamera> { PILogicCamera };
                case APPLY_ON_CAMERA.PO_CAMERA:
                    return new List<ILogicCamera> { POLogicCamera };
                // BOTH, and any other value, reaches both cameras.
                default:
                    return new List<ILogicCamera> { PILogicCamera, POLogicCamera };
            }
        }

        protected override void ClearCameras()
        {
            base.ClearCameras();
            // The base clears its cameras first, then the PO reference is dropped, so POCamera
            // returns null afterwards.
            POLogicCamera = null;
        }
    }
}
