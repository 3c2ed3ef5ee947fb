/*
 * Describes the exercise parameter screen: header and row labels, a detail area with title,
 * description and sprites, and one HudExerciseParameter entry per configurable setting, grouped by
 * scene, vehicle and user. Each entry pairs an image with a parameter value. The image is set up
 * in the Inspector, while the value is hidden there and left for code to assign.
 */
namespace TellaDor.HUD
{
    using TellaDor.Configuration;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_ExerciseParameters : AbstractHComponentDescriptor
    {
        public Text DescriptionRowHeaderLabel;
        /// <summary>
        /// DescriptionsRowLabel and DescriptionsRowText are separate arrays with no length link
        /// here, so code pairing them by index must check both bounds.
        /// </summary>
        public Text[] DescriptionsRowLabel;
        public Text[] DescriptionsRowText;

        public Text ParamTitle;
        public Text ParamDescription;
        public Image ParamSprite;                                       
        public Image ParamMiniSprite;
        public Image HeadBackground;
        public Image TitleSeparator;
        public Image FootBackground;
        public Image CategoryImage;
        /// <summary>
        /// Held as a GameObject rather than a button component, so callers must activate it or
        /// fetch components from it themselves.
        /// </summary>
        public GameObject ParamDataButton;

        /// <summary>
        /// Scene group: environment and session settings of the exercise.
        /// </summary>
        public HudExerciseParameter SceneInScene;
        public HudExerciseParameter DayTimeInScene;
        public HudExerciseParameter WeatherInScene;
        public HudExerciseParameter WeatherIntensityInScene;
        public HudExerciseParameter SpawnPointInScene;
        public HudExerciseParameter WindIntensityInScene;
        public HudExerciseParameter WindDirectionInScene;
        public HudExerciseParameter SnowThicknessInScene;
        public HudExerciseParameter TrafficIntensityInScene;
        public HudExerciseParameter TimeInScene;

        /// <summary>
        /// Vehicle group: vehicle choice, charge settings, transmission, driver aids, chains and
        /// inclinometer.
        /// </summary>
        public HudExerciseParameter VehicleInVehicle;
        public HudExerciseParameter ChargeTypeInVehicle;
        public HudExerciseParameter ChargeLevelInVehicle;
        public HudExerciseParameter ChargeViscosityInVehicle;
        public HudExerciseParameter LateralChargePositionInVehicle;
        public HudExerciseParameter VerticalChargePositionInVehicle;
        public HudExerciseParameter LongitudinalChargePositionInVehicle;
        public HudExerciseParameter ChargePositionInVehicle;
        public HudExerciseParameter TransmissionTypeInVehicle;
        public HudExerciseParameter AbsInVehicle;
        public HudExerciseParameter AsrInVehicle;
        public HudExerciseParameter EspInVehicle;
        public HudExerciseParameter SpeedLimiterInAdvVehicle;
        public HudExerciseParameter BrakeAssistantInAdvVehicle;
        public HudExerciseParameter CruiseSpeedInAdvVehicle;
        public HudExerciseParameter BlindSpotInAdvVehicle;
        public HudExerciseParameter ParkingSensorInAdvVehicle;
        public HudExerciseParameter ChainsInVehicle;
        public HudExerciseParameter InclinometerInVehicle;

        /// <summary>
        /// User group: driver condition settings.
        /// </summary>
        public HudExerciseParameter BreathalyzerInUser;
        public HudExerciseParameter TirednessInUser;
    }

    /// <summary>
    /// Marked Serializable so Unity stores these entries as nested fields of the owning descriptor
    /// and lists them in its Inspector.
    /// </summary>
    [Serializable]
    public class HudExerciseParameter
    {
        public Image parameterImage;
        /// <summary>
        /// Hidden from the Inspector display but, being public, still serialized by Unity.
        /// </summary>
        [HideInInspector]
        public ExerciseParamValue parameterValue;
    }
}
