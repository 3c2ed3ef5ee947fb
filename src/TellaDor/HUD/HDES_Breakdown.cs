/*
 * Gathers one image reference per vehicle fault warning under a single descriptor component, one
 * field per fault. A subclass adds more images to this set, so code holding that subclass reaches
 * both the base faults and the extra ones through one reference.
 */
namespace TellaDor.HUD
{
    using TellaDor.Vehicle;
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_Breakdown : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Each field is an independent reference, and any left unassigned is null.
        /// </summary>
        public Image FuelFailure;
        public Image OverHeatedMotor;
        public Image MotorFailure;
        public Image LightsFailure;
        public Image ServiceBrake;
        public Image SteeringSystemFailure;
        public Image WheelMisalingnment;
        public Image Puncture;
        public Image SuspensionFailure;
        public Image ClutchBroken;
        public Image TirePressure;
        public Image OilFailure;
        public Image MotorPreheating;
        public Image MotorOilPressure;
        public Image BatteryFailure;
        public Image BrokenWheel;
        public Image BrokenRearview;
        public Image LowCooling;
    } 
}
