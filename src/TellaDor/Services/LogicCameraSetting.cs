using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Setting of a logic camera: which logic camera it configures.
    /// </summary>
    [CreateAssetMenu(fileName = "LogicCameraSetting.asset", menuName = "Camera/Logic Camera Setting", order = 2000)]
    public class LogicCameraSetting : ScriptableObject
    {
        public LOGIC_CAMERAS CameraType;
    }
}
