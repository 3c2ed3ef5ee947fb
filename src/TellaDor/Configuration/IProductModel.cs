/*
 * Describes one product as read-only data. It covers identity, file and prefab names, feature
 * switches, timing values, audio volumes and screen layouts. It also holds type lists that set the
 * initialization order for each scene kind. Almost every member is a getter; AvailableExercises
 * and CompatibleBundles are the only ones with setters.
 */
using System;
using System.Collections.Generic;

using TellaDor.Configuration;
using TellaDor.Tools;
using TrainingManager;

namespace TellaDor.Configuration
{
    public interface IProductModel
    {
        int ProductId { get; }
        string ProductKey { get; }
        string ProductRoot { get; }
        Dictionary<string, Param> ProductParameters { get; }
        string ProductSimulatorFsmPrefabName { get; }
        string ProductLoginFsmPrefabName { get; }
        string ProductLogoFileName { get; }
        string ProductSpriteFileName { get; }
        string ProductIconFileName { get; }
        string ProductMenuFilePath { get; }
        string InfractionsFileName { get; }
        string UpdaterPath { get; }
        string ConnectionManagerPath { get; }
        string ConnectionManagerName { get; }
        string LocutionPrefix { get; }
        float LocutionRate { get; }
        string AtlasPrefix { get; }
        string AtlasAulaPrefix { get; }
        bool TakeStudentPicture { get; }
        bool ExitIfNoSessionScheduled { get; }
        bool ReturnToMainMenuWhenEnd { get; }
        bool NotifyNoMoreDemosAllowed { get; }
        bool ShowInfractionDescriptions { get; }
        bool RejectUnsubscribedStudents { get; }
        bool EnableWebcam { get; }
        /// <summary>
        /// Returns an IStudent object rather than a System.Type; InstructorProfileType does the
        /// same with IInstructor.
        /// </summary>
        IStudent StudentProfileType { get; }
        IInstructor InstructorProfileType { get; }
        bool ShowTransmissionType { get; }

        bool ShowLoad { get; }

        bool ShowLoadType { get; }

        string[] WelcomeMessages { get; }
        string[] GoodbyeMessages { get; }
        string[] ConfigurationParams { get; }
        /// <summary>
        /// One of only two settable members, so the exercise list can be replaced after the model
        /// is built.
        /// </summary>
        string[] AvailableExercises { get; set; }
        string[] AvailableCountries { get; }
        string[] AvailableLanguages { get; }
        /// <summary>
        /// Also settable, so the compatible bundle names can be changed at run time.
        /// </summary>
        string[] CompatibleBundles { get; set; }
        /// <summary>
        /// An int count of digits for CPF values.
        /// </summary>
        int CPFDigits { get; }
        string FreeExercisePrefabName { get; }
        bool RunExerciseForDemo { get; }
        string DemoExercisePrefabName { get; }
        int DemoBlockID { get; }
        int DemoExerciseID { get; }
        int CalibrationBlock { get; }
        int ShortCalibrationBlock { get; }
        bool IsPI { get; }
        
        /// <summary>
        /// These three are strings here, while IConfigInstructor gives billboard and transmission
        /// as enums, so values must be converted between the two.
        /// </summary>
        string ProductInstructorVehicle { get; }
        string ProductInstVehicleTransmission { get; }
        string ProductInstVehicleBillboard { get; }
        

        bool ProductEnableEntitiesCrossing { get; }
        bool ProductEnvironmentModifiers { get; }
        bool ProductHasLateralAdherence { get; }
        bool ProductInfractionsNotification { get; }
        bool ProductHasBreathalyzerLevel { get; }
        bool ProductHasTirednessLevel { get; }
        bool ProductHasObserverPanel { get; }
        bool ProductHasWindPanel { get; }

        bool ProductHasPhotoCapture { get; }

        /// <summary>
        /// Disconnection by time and disconnection by cancel are switched on or off separately.
        /// </summary>
        bool ProductDisconnectionByTime { get; }
       
        bool ProductDisconnectionByCancel { get; }
        
        bool ProductRestartAfterSession { get; }
        
        float ProductTimeout { get;  }
        float ProductLogoutTime { get; }
        float ProductResultsTime { get; }
        string ProductSocratesURL { get; }

        /// <summary>
        /// Each list keeps its types in order, and the property name ties that order to
        /// initializing one scene kind.
        /// </summary>
        List<Type> TrainingManagerInitializationOrder { get; }
        List<Type> ReplaySceneInitializationOrder { get; }
        List<Type> NetworkSceneInitializationOrder { get; }
        List<Type> SceneInitializationOrder { get; }

        /// <summary>
        /// Supplied as a Type rather than an instance, so the consumer must create or resolve the
        /// object itself; PlatformController works the same way.
        /// </summary>
        Type BabelController { get; }

        string InputPlayerName { get; }

        Type PlatformController { get; }

        bool HasDeformableSurface { get; }
        
        int ProductHudMonitorIndexScreen { get;}
        string ProductStatisticsFilter { get; }
        int ProductScreenNumber { get; }

        /// <summary>
        /// Layout settings come in pairs: one string for the normal display and one with a VR
        /// suffix.
        /// </summary>
        string ScreenConfigurations { get; }

        string ScreenConfigurationsVR { get; }

        string HudPositionConfiguration { get; }

        string HudPositionConfigurationVR { get; }

        string ProductDashboardScreen { get; }

        string Audiobank { get; }
        string CommonAudiobank { get; }

        string ProductGUIManagerConfig { get; }
        string InfractionFilter { get; }

        bool EnableAlgoryx { get; }

        bool OYDEnabled { get; }

        string CameraSettings { get; }

        int ForkliftWheelMode { get; }

        /// <summary>
        /// Plugin order lists, matching the scene order lists above, for replay scenes and ordinary
        /// scenes.
        /// </summary>
        List<Type> ReplayPluginsInitializationOrder { get; }
        List<Type> ScenePluginInitializationOrder { get; }

        bool InstructorCollisionAvailable { get; }
        bool InstructorPositioningAvailable { get; }

        float LocutionVolume { get; }

        float VolumeMaster { get; }

        float WeatherVolume { get; }



        string ProductConfigurationLogonFileName { get; }

        string ProductConfigurationLogonFilePassword { get; }
    }
}
