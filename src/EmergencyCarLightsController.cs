using System.Collections;
using UnityEngine;

/// <summary>
/// Class used to blink the car lights in emergency cars
/// </summary>
public class EmergencyCarLightsController : MonoBehaviour
{
    Renderer _carRenderer;
    [SerializeField] float _blinkingTime = 0.4f;
    bool _enabled;
    JALTALORTrafficVehicleGraphicsDescriptor _simpleCar;
    MaterialPropertyBlock _block;


    public void OnEnable()
    {
        // Only objects with a vehicle graphics descriptor blink. Without one no coroutine starts.
        _simpleCar = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();

        if (_simpleCar != null)
        {
            _carRenderer = _simpleCar.ChasisRenderer;
            _block = new MaterialPropertyBlock();
            StartCoroutine(EmergencyLights());
        }
    }

    /// <summary>
    /// Clear the aux variables and stops the effect
    /// </summary>
    public void OnDestroy()
    {
        if (_block != null)
        {
            _block.Clear();
        }
        _block = null;
        StopAllCoroutines();
    }

    /// <summary>
    /// Blink the emergency lights with a fix time. The time can be changed.
    /// </summary>
    /// <returns></returns>
    IEnumerator EmergencyLights()
    {

        while (true)
        {
            _enabled = !_enabled;
            if (_carRenderer != null)
            {
                // Reading the block first keeps other per-renderer properties. Only _Emergency
                // changes, between 8 and 0 every _blinkingTime, 0.4 s by default.
                _carRenderer.GetPropertyBlock(_block);
                _block.SetFloat("_Emergency", _enabled ? 8f : 0);
                _carRenderer.SetPropertyBlock(_block);
            }
            yield return new WaitForSeconds(_blinkingTime);
        }

    }
}
