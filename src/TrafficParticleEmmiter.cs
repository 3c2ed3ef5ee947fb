using UnityEngine;

/// <summary>
/// The particles of a traffic vehicle (its exhaust): started when the traffic service creates the vehicle.
/// </summary>
public class TrafficParticleEmmiter : MonoBehaviour
{
    private ParticleSystem[] particleSystems;

    public void Initialize()
    {
        particleSystems = GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem particles in particleSystems)
        {
            particles.Play();
        }
    }
}
