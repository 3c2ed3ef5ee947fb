/*
 * Plays a wind loop on an emitter attached to the main vehicle, its level driven by the drag force
 * and its switch by the wind intensity. The intensity comes first from the WIND_INTENSITY exercise
 * parameter and later from OnWindConfiguration, both as strings handled by UpdateConfig.
 * UpdateConfig stops any running wind event, chooses the switch and the force range for the
 * current intensity, and starts a new event unless the intensity is NONE.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services.EnvironmentService;

namespace TellaDor.Services.Audio.Managers
{
    public class WindAudioManager : BaseAudioManager
    {
        [Inject] private VehicleDynamics.IVehicleService vehicleService;
        [Inject] private IContextService contextService;
        [Inject] private TellaDor.Services.EnvironmentService.IEnvironmentService enviromentService;

        private IDragForce dragForce;
        private PlayingAudioId WindAudio;
        /// <summary>
        /// Upper end of the drag-force range given to MathUtils.Scale; set by the intensity.
        /// </summary>
        private float maxWind;

        protected override void InitManager()
        {
            dragForce = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IDragForce>();
            // Makes this object a child of the vehicle model and then puts it 3 units along the
            // local z axis.
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vehicleService.MainVehicle.Model3D.transform, transform);
            transform.localPosition = new Vector3(0f, 0f, 3f);
            string intensity = contextService.OriginalExerciseParameteres["WIND_INTENSITY"];
            UpdateConfig(intensity);
            enviromentService.OnWindConfiguration += OnWindConfiguration;
        }

        protected override void UpdateManager()
        {
            if (!dragForce.HasOcclusion && dragForce.LocalVelocity != Vector3.zero)
            {
                // Puts the emitter opposite the local velocity.
                transform.localPosition = -dragForce.LocalVelocity;
            }
            // Passes the drag force with the source range 0 to maxWind and the target range 0.5 to
            // 1.
            globalAudioService.SetValue(AudioConstants.Parameters.Wind, MathUtils.Scale(dragForce.ForceMagnitude, 0, maxWind, 0.5f, 1), gameObject);
            
            base.UpdateManager();
        }

        private void OnWindConfiguration(EnvironmentParams.TIntensity intensity, EnvironmentParams.TDirection direction)
        {
            // Converts the enum to its name so the same string comparisons as for the exercise
            // parameter apply.
            UpdateConfig(intensity.ToString());
        }

        private void UpdateConfig(string intensityValue)
        {
            // The previous event is stopped before a new one, so a change of intensity restarts
            // the loop with the new switch.
            if(ObjectUtil.IsNotNull(WindAudio))
            {
                StopEvent(WindAudio, true);
            }
            WindAudio = null;

            if (intensityValue.Equals(EnvironmentParams.TIntensity.LOW.ToString()))
            {
                SetSwitch(AudioConstants.Switch.Wind_Low_Wind, gameObject);
                // Each intensity pairs a switch with a force range: 1500 for LOW, 15000 for
                // MODERATE, 20000 for HIGH.
                maxWind = 1500f;
            }
            else if (intensityValue.Equals(EnvironmentParams.TIntensity.MODERATE.ToString()))
            {
                SetSwitch(AudioConstants.Switch.Wind_Mid_Wind, gameObject);
                maxWind = 15000f;
            }
            else if (intensityValue.Equals(EnvironmentParams.TIntensity.HIGH.ToString()))
            {
                SetSwitch(AudioConstants.Switch.Wind_High_Wind, gameObject);
                maxWind = 20000f;
            }

            // NONE only stops the sound; any other value plays the event, and a value matching no
            // case keeps the previous switch and maxWind.
            if (!intensityValue.Equals(EnvironmentParams.TIntensity.NONE.ToString()))
            {
                WindAudio = PlayEvent(AudioConstants.Event.Wind_On, gameObject);
                // Starts the new event with the wind parameter at zero.
                globalAudioService.SetValue(AudioConstants.Parameters.Wind, 0f, gameObject);
            }
        }

        protected override void FinalizeManager()
        {
            enviromentService.OnWindConfiguration -= OnWindConfiguration;
            if (ObjectUtil.IsNotNull(WindAudio))
            {
                StopEvent(WindAudio, true);
                WindAudio = null;
            }
            base.FinalizeManager();
        }
    }
}
