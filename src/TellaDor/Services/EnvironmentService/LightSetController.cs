using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Set of scene lights (street lamps, buildings ...) switched on and off together.
    /// </summary>
    public class LightSetController : MonoBehaviour
    {
        [SerializeField]
        private Light[] lights;

        public void TurnOn()
        {
            SetLights(true);
        }

        public void TurnOff()
        {
            SetLights(false);
        }

        private void SetLights(bool isOn)
        {
            foreach (var item in lights) {
                item.enabled = isOn;
            }
        }

        void Reset()
        {
            lights = GetComponentsInChildren<Light>(true);
        }
    }
}
