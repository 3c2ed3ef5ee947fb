using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public interface IEnvironmentService: ISceneService
    {
        // Events fired by users.
        event ModifierChange OnModifierEnabled;
        /// <summary>
        /// Both modifier events use the obsolete ModifierChange delegate.
        /// </summary>
        event ModifierChange OnModifierDisabled;
        /// <summary>
        /// ModifierValidate has no parameters, so handlers must read any failure details from the
        /// service state themselves.
        /// </summary>
        event ModifierValidate OnValidateFail;

        // Events fired by system.
        event EnvironmentConfig OnEnvConfiguration;
        event Daytime OnDaytime;
        event Weather OnWeather;
        event EnvModifier OnEnvModifier;
        event Intensity OnIntensity;

        // Properties of scene environment.
        // To be used in system or external access.
        IEnvironmentConfiguration EnvironmentConfig { get; }
        EnvironmentConditions Conditions { get; }

        //Setters
        //Always goes through setting values method to fire events.
        // To be used in user interface access.
        /// <summary>
        /// Next daytime selected from the slot machine.
        /// </summary>
        void NextDaytime();

        /// <summary>
        /// Next weather selected from the slot machine.
        /// </summary>
        void NextWeather();

        //To be used in system or user access for predefined environment.
        /// <summary>
        /// Set daytime and the state of the environment next time the scene is loaded.
        /// </summary>
        /// <param name="daytime"></param>
        void SetModifier(EnvironmentParams.TDaytime daytime);

        /// <summary>
        /// Set weather and the state of the environment next time the scene is loaded.
        /// </summary>
        /// <param name="sunny"></param>
        void SetModifier(EnvironmentParams.TWeather sunny);

        /// <summary>
        /// Set a modifier and the state of the environment next time the scene is loaded.
        /// </summary>
        /// <param name="modifierEnvironment"></param>
        void SetModifier(EnvironmentParams.TModifier modifierEnvironment);


        /// <summary>
        /// Explicit form: toBeEnabled gives the target state directly.
        /// </summary>
        void SetModifier(EnvironmentParams.TModifier modifierEnvironment, bool toBeEnabled);
        /// <summary>
        /// These step the weather intensity and return nothing. SetIntensity jumps straight to a
        /// given level.
        /// </summary>
        void UpIntensity();
        void DownIntensity();
        void SetIntensity(EnvironmentParams.TIntensity intensity);
        bool IsLowVisibility();
        void SetActiveBridgeManager(bool isOn);

        /// <summary>
        /// WindConfig passes intensity and direction together, so a handler always sees both.
        /// </summary>
        event WindConfig OnWindConfiguration;
        void SetWindIntensity(EnvironmentParams.TIntensity intensity);
        void SetWindDirection(EnvironmentParams.TDirection direction);
        /// <summary>
        /// Wind intensity is tracked separately (CurrentIntensityWind) from the weather intensity
        /// changed by UpIntensity and DownIntensity.
        /// </summary>
        void DownWindIntensity();
        void UpWindIntensity();
    }
}
