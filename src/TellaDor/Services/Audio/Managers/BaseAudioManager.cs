/*
 * Gives scene audio components their lifecycle. Each one registers with the scene audio service in
 * Unity's Start, and the service calls Init at once if it is already ready, or later when the
 * scene's audio is initialized, and then Finish. Init and Finish wrap the InitManager and
 * FinalizeManager hooks and set the initialized flag. That flag gates UpdateManager in Update, so
 * subclasses get per-frame calls only between the two. The protected helpers forward sound calls
 * to the injected global audio service.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    /// <summary>
    /// Base of the scene audio managers. Each one registers itself in the scene audio service, which
    /// calls Init and Finish; between them it updates its sounds every frame through the global
    /// audio service.
    /// </summary>
    public abstract class BaseAudioManager : MonoBehaviour, ISceneAudioManager
    {
        public enum CollisionMaterial
        {
            None,
            Metal,
            Wood,
            Concrete,
            Meat,
            Plastic,
            Box,
            Can
        }

        [Inject]
        protected IGlobalAudioService globalAudioService;

        [Inject]
        private ISceneAudioService sceneAudioService;

        protected bool initialized;

        private void Start()
        {
            sceneAudioService.RegisterManager(this);
        }

        public void Init()
        {
            InitManager();
            // Set after the hook, so an override that does not call the base method still ends
            // initialized.
            initialized = true;
        }

        public void Finish()
        {
            FinalizeManager();
            initialized = false;
        }

        private void Update()
        {
            if (initialized)
            {
                UpdateManager();
            }
        }

        protected virtual void InitManager()
        {
            initialized = true;
        }

        protected virtual void UpdateManager()
        {
        }

        protected virtual void FinalizeManager()
        {
            initialized = false;
        }

        protected PlayingAudioId PlayEvent(AudioID audio, GameObject go)
        {
            return globalAudioService.PlayEvent(audio, go);
        }

        /// <summary>
        /// With checkNull false, a null handle is passed on to the global service as it is.
        /// </summary>
        protected void StopEvent(PlayingAudioId audio, bool checkNull)
        {
            if (checkNull && audio == null)
            {
                return;
            }
            globalAudioService.StopEvent(audio);
        }

        protected void StopEvent(ref PlayingAudioId audio, bool checkNull)
        {
            StopEvent(audio, checkNull);
            // Clears the caller's variable, so a later call with checkNull true skips it instead
            // of stopping it again.
            audio = null;
        }

        protected void SetState(AudioGroupID state)
        {
            globalAudioService.SetState(state);
        }

        protected void SetSwitch(AudioGroupID audioSwitch, GameObject go)
        {
            globalAudioService.SetSwitch(audioSwitch, go);
        }

        protected void SetValue(AudioID variable, float value)
        {
            globalAudioService.SetValue(variable, value);
        }

        protected void SetValue(AudioID variable, float value, GameObject go)
        {
            globalAudioService.SetValue(variable, value, go);
        }
    }
}
