using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Service prefabs that a vehicle brings in place of the scene's own (its vehicle database entry
    /// names it); a prefab left empty keeps the scene's.
    /// </summary>
    [CreateAssetMenu(fileName = "CustomServicesDefinition.asset", menuName = "Services/Custom Services Definition")]
    public class CustomServicesDefinition : ScriptableObject
    {
        public GameObject TrafficServiceImpl;

        public GameObject TrafficVehicleFactoryImpl;
    }
}
