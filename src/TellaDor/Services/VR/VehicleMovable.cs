using UnityEngine;

namespace TellaDor.Services.VR
{
    /// <summary>
    /// A part of the vehicle's graphic model that the VR user moves with the hands. The vehicle service disables
    /// those of the remote vehicle (the instructor's copy), whose parts follow the simulator instead.
    /// </summary>
    public class VehicleMovable : MonoBehaviour
    {
    }
}
