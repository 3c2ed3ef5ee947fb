/*
 * Per-scene settings set on a component in the Inspector: allowed ground materials, the traffic
 * spawner, scene radius, infraction filter, camera settings, height range and a forest flag.
 */
using UnityEngine;
using TellaDor.Services.Infraction;

namespace TellaDor
{
    [System.Obsolete]
    public partial class SceneryData : MonoBehaviour
    {
        public PhysicMaterial[] allowedGrounds;
        public SMKTrafficSpawner trafficSpawner;
        /// <summary>
        /// Half of the upper side of the scene.
        /// </summary>
        [Tooltip("Half of the upper side of the scene.")]
        public float SceneryRadius = 200;

        public InfractionFilter InfractionFilter;

        public CameraSceneryData cameraSceneryData;

        public SceneryHeight Height;

        public bool IsForestScene;

        /// <summary>
        /// This is a serialized field, so a value saved on the component replaces the value the
        /// constructor assigns.
        /// </summary>
        public Vector3 unusedAssetsPosition;

        /// <summary>
        /// Unity creates the component itself; this sets the value new components start with.
        /// </summary>
        public SceneryData()
        {
            unusedAssetsPosition = new Vector3(5000, 5000, 5000);
        }
    }

    [System.Serializable]
    public class CameraSceneryData
    {
        /// <summary>
        /// These are plain serializable classes, so the camera settings and the height range are
        /// edited inline on the component.
        /// </summary>
        public TellaDor.Services.LogicCameraSetting SimulationCameraSetting, SimulationExternalCameraSetting;

        public TellaDor.Services.LogicCameraSetting PICameraSetting, POCameraSetting, PIReplayDrivingCameraSetting, POReplayDrivingCameraSetting;
        public TellaDor.Services.LogicCameraSetting VRCameraSetting;
        public TellaDor.Services.LogicCameraSetting PassengerCameraSetting;
    }

    [System.Serializable]
    public class SceneryHeight
    {
        /// <summary>
        /// By default the height range runs from -55 to 55.
        /// </summary>
        public float min = -55;
        public float max = 55;
    }
}
