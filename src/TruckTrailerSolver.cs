using VehicleDynamics;
using UnityEngine;

/// <summary>
/// Multivehicle en prototipo -> tractoras con remolques. No esta siendo utilizada, pero la idea es la siguiente <para/>
/// necesitaremos un "visual holder (pax)" para cada uno de los assets
/// </summary>
public class TruckTrailerSolver : MonoBehaviour
{
    public MotorVehicle truck;
    public Trailer trailer;

    /// <summary>
    /// Unassigned references fall back to the first object of that type in the scene. Start throws
    /// if none exists.
    /// </summary>
    void Awake()
    {
        if (truck == null)
            truck = FindObjectOfType<MotorVehicle>();

        if (trailer == null)
            trailer = FindObjectOfType<Trailer>();
    }

    void Start()
    {
        truck.SetVehicleBehind(trailer);
    }
}
