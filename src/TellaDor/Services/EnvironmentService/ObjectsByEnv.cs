/*
 * Shows or hides its own GameObject when the environment service enables or disables the modifier
 * type chosen in the inspector. Start subscribes to the modifier events at once if the service is
 * ready. Otherwise it defers that until the service raises its ready event. OnDestroy detaches the
 * ready handler and both modifier handlers.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Clase que se encarga de activar/desactivar objetos usando el ambiente
    /// </summary>
    public class ObjectsByEnv : MonoBehaviour
    {
        #region AGX Members
        
        [Inject] private IEnvironmentService _envService;

        [SerializeField]
        private EnvironmentParams.TModifiers _modifier;
        #endregion
        
        #region AGX Methods

        private void Start()
        {
            if (_envService.IsServiceReady) {
                SubscribeToChanges();
            } else {
                _envService.OnServiceReady += OnServiceReady;
            }
        }

        void OnServiceReady(IService service)
        {
            SubscribeToChanges();
        }

        void SubscribeToChanges()
        {
            _envService.OnModifierEnabled += OnModifierEnabled;
            _envService.OnModifierDisabled += OnModifierDisabled;
        }
        
        void OnModifierEnabled(IModifierEnvironment environmentModifier)
        {
            // Events for other modifier types are ignored. A match activates this object even if
            // it was inactive before.
            if(environmentModifier.ModifierType.Equals(_modifier)) 
                gameObject.SetActive(true);
        }
        
        void OnModifierDisabled(IModifierEnvironment environmentModifier)
        {
            if(environmentModifier.ModifierType.Equals(_modifier))
                gameObject.SetActive(false);
        }

        /// <summary>
        /// Removing a handler that was never added has no effect on a C# event, so all three
        /// handlers can be detached whichever path Start took.
        /// </summary>
        private void OnDestroy()
        {
            _envService.OnServiceReady -= OnServiceReady;

            _envService.OnModifierEnabled -= OnModifierEnabled;
            _envService.OnModifierDisabled -= OnModifierDisabled;
        }

        #endregion
    }
}
