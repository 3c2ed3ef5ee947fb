/*
 * Wraps the first ParticleSystem found on the object or its children. The system starts stopped
 * and is then played or stopped on request.
 */
using UnityEngine;

public class DustCloud : MonoBehaviour
{
    private ParticleSystem _particleSystem;
    private ParticleSystem.EmissionModule _emitter;

    /// <summary>
    /// Must run before EmitterEnabled, which uses the particle system found here.
    /// </summary>
    public void Init()
    {
        _particleSystem = GetComponentInChildren<ParticleSystem>();
        _particleSystem.Stop();
    }

    public void EmitterEnabled(bool isVisible)
    {
        if (isVisible)
        {
            _particleSystem.Play();
        }
        else
        {
            _particleSystem.Stop();
        }
    }
}
