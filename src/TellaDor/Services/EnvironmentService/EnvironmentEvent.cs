using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Scene component of an environment event (dust cloud, deformable surface ...) that fires OnEnvEvent when it is switched on or off.
    /// </summary>
    public abstract class EnvironmentEvent : MonoBehaviour, IEnvironmentEvent
    {
        public abstract event EnvironmentEventDelegate OnEnvEvent;
    }
}
