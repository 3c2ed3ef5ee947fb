using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// A place of the scene or the vehicle where a logic camera can stand, named by its id (a localization key).
    /// </summary>
    public class Pivot : MonoBehaviour
    {
        public string Id;
        public PIVOT_TYPE Type;
    }
}
