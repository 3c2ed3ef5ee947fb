/*
 * Scene camera service. It exposes the main camera as both a Transform and a logic camera, cycles
 * pivots and switches behaviours. It raises events when the pivot changes, a camera is created or
 * the ceiling changes. It also toggles cameras and reacts to breathalyzer and tiredness levels.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface IAWSCameraService : ISceneService, IService
    {
        Transform MainCamera { get; }
        ILogicCamera MainLogicCamera { get; }

        GameObject CurrentPivot { get; }

        AWSCamera.Pivot NextPivot(AWSCamera.PIVOT_TYPE pType);

        void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, AWSCamera.Pivot pivot);
        /// <summary>
        /// Same switch as above, but takes prepared behaviour data instead of an enum value.
        /// </summary>
        void ChangeBehaviour(AWSCamera.ICameraBehaviourData behaviourData, GameObject target, AWSCamera.Pivot pivot);

        void SetDrivingBehaviour();
        void ChangeExternalCamera(int posCamera);

        event CameraPivotChanged OnCameraPivotChanged;
        event LogicCameraCreated OnCameraCreated;
        event CeilingChanged OnCeilingChanged;

        void EnableCameras(bool enable);
        void EnablePassengerCamera(bool enable);

        void EnableCamerasWithLayer(bool enable, string layer);

        void OnBreathalyerLevel(BreathalyzerLevel level);

        void OnTirednessLevel(TirednessLevel level);

        void OnNextBreathalyerLevel(bool nextLevel);

        void OnNextTirednessLevel(bool nextLevel);
    }
}
