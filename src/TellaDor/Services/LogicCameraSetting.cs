using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Setting of a logic camera: which logic camera it configures and the cameras (layers) it is made of.
    /// </summary>
    [CreateAssetMenu(fileName = "LogicCameraSetting.asset", menuName = "Camera/Logic Camera Setting", order = 2000)]
    public class LogicCameraSetting : ScriptableObject
    {
        public LOGIC_CAMERAS CameraType;
        public LogicCameraLayer[] Layers = new LogicCameraLayer[0];
    }
}
