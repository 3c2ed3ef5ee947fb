using TellaDor.Services.AWSCamera;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Camera service of the replay: the PI and PO cameras of the instructor post over the replayed user vehicle (the
    /// replay's graphic vehicle, the student's one, so local and remote pivots are both its own). On the driving pivot
    /// each camera renders with its driving replay setting, elsewhere with its own one.
    /// </summary>
    public class AWSReplayCameraService : AWSPIPOCameraService
    {
        [Inject] private ISceneReplayService replayService;

        private LogicCameraSetting piSetting;
        private LogicCameraSetting poSetting;
        private LogicCameraSetting piDrivingSetting;
        private LogicCameraSetting poDrivingSetting;

        protected override bool CreateCameras(CamParams camParams)
        {
            piDrivingSetting = FindSetting(LOGIC_CAMERAS.PI_DRIVING_REPLAY);
            poDrivingSetting = FindSetting(LOGIC_CAMERAS.PO_DRIVING_REPLAY);
            if (ObjectUtil.IsNull(piDrivingSetting) || ObjectUtil.IsNull(poDrivingSetting) || !base.CreateCameras(camParams))
            {
                return false;
            }
            piSetting = PILogicCamera.Setting;
            poSetting = POLogicCamera.Setting;
            return true;
        }

        protected override LogicCameraSetting SettingFor(ILogicCamera camera, PIVOT_TYPE type)
        {
            if (camera == PILogicCamera)
            {
                return type == PIVOT_TYPE.DRIVING ? piDrivingSetting : piSetting;
            }
            return type == PIVOT_TYPE.DRIVING ? poDrivingSetting : poSetting;
        }

        protected override GameObject VehicleRoot(PIVOT_SOURCE source)
        {
            return replayService.GraphicVehicles[0];
        }
    }
}
