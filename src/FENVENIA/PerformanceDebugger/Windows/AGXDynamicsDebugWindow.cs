/*
 * Shows an IMGUI window for tuning a running vehicle's dynamics and force-feedback values live,
 * toggled by a debug input action. Zenject injects the input service, and once that service is
 * ready the toggle action is subscribed. Each time the window opens, DoStart finds the power
 * train, brake system and force-feedback objects in the scene and copies their current values into
 * the slider fields. While the window is shown, PrintWindow writes the slider values straight back
 * to those objects on every GUI pass. Brake torque is the exception: it is applied only when its
 * button is pressed.
 */
using System;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.AGX;
using VehicleDynamics.Input;
using Zenject;
using TellaDor.Services;
using TellaDor.Feedback;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class AGXDynamicsDebugWindow : MonoBehaviour
    {
        Vector2 size = new Vector2(250, 400);

        public Rect windowPosition;

        PowerTrainAGX _powerTrainAGX;
        float _selfAlignmentFactor;
        IStaticInfo _staticInfo;
        float _accelMSFactor;
        float _maxSpeed;

        BrakeSystemAGX _brakeSystemAGX;
        int _brakeAxisIndex;
        float _maxBrakeTorque = 15000;

        ElectricForkliftFFBHardwareConnection _electricForkliftFFB;
        float _speedPercent = 0;

        void PrintWindow(int windowID)
        {
            GUILayout.BeginVertical();
            //Self Alignmment
            GUILayout.Label($"Self Alignment Factor {_selfAlignmentFactor:0.00}");
            // The slider result is pushed to the power train on every GUI pass, so the object
            // holds the slider's value the whole time the window is open.
            _selfAlignmentFactor = GUILayout.HorizontalSlider(_selfAlignmentFactor, 0, 1);
            _staticInfo.SelfAlignmentTorqueFactor = _selfAlignmentFactor;

            //Motion Factor
            GUILayout.Label($"Motion System Accel Factor {_accelMSFactor:0.00}");
            _accelMSFactor = GUILayout.HorizontalSlider(_accelMSFactor, 0, 1);
            _staticInfo.AccelerationMSFactor = _accelMSFactor;

            //Vehicle Max Speed
            GUILayout.Label($"Max Vehicle Speed {_maxSpeed:0}");
            _maxSpeed = GUILayout.HorizontalSlider(_maxSpeed, 0, 100);
            _powerTrainAGX.MaxSpeed = _maxSpeed;

            //Vehicle Max Brake
            GUILayout.Label($"Max Brake Torque {_maxBrakeTorque:0}");
            // Starts at 15000, the slider's top value, and is not loaded from the brake system in
            // DoStart.
            _maxBrakeTorque = GUILayout.HorizontalSlider(_maxBrakeTorque, 0, 15000);


            GUILayout.Label("Brake Axis Index");
            int parsedIndex;
            // Text that does not parse as an int leaves the previous index in place; for example,
            // typing a letter keeps index 2 at 2.
            if (int.TryParse(GUILayout.TextField(_brakeAxisIndex.ToString()), out parsedIndex))
                _brakeAxisIndex = parsedIndex;

            if (GUILayout.Button("Set Max Brake Torque"))
            {
                // Only indices 0 to Count - 1 are accepted. The torque is truncated to int, so
                // 1234.7 becomes 1234.
                if (_brakeAxisIndex >= 0 && _brakeAxisIndex <= _brakeSystemAGX.brakesList.Count - 1)
                    _brakeSystemAGX.brakesList[_brakeAxisIndex].MaxBrakeTorqueConfig = (int)_maxBrakeTorque;
            }

            // The force-feedback slider appears only if DoStart found that component in the scene.
            if(_electricForkliftFFB != null)
            {
                GUILayout.Label($"FFB Rolling Speed Percent {_speedPercent:0.00}");
                _speedPercent = GUILayout.HorizontalSlider(_speedPercent, 0, 1);

                _electricForkliftFFB.RollingSpeedPercent = _speedPercent;
            }

            GUILayout.EndVertical();
            GUI.DragWindow();
        }

        /// <summary>
        /// Runs on every opening, not once, so reopening the window refreshes the sliders from the
        /// objects' current values.
        /// </summary>
        private void DoStart()
        {
            //Fill Values

            _powerTrainAGX = FindObjectOfType<PowerTrainAGX>();
            _brakeSystemAGX = FindObjectOfType<BrakeSystemAGX>();
            _electricForkliftFFB = FindObjectOfType<ElectricForkliftFFBHardwareConnection>();

            // _staticInfo refers to the same power train object, viewed through IStaticInfo.
            _staticInfo = _powerTrainAGX;

            _selfAlignmentFactor = _staticInfo.SelfAlignmentTorqueFactor;
            _accelMSFactor = _staticInfo.AccelerationMSFactor;
            _maxSpeed = _powerTrainAGX.MaxSpeed;

            _speedPercent = _electricForkliftFFB != null ? _electricForkliftFFB.RollingSpeedPercent : 0;
        }

        void OnDestroy()
        {
            _staticInfo = null;
            _powerTrainAGX = null;
            _electricForkliftFFB = null;
        }

        private IInputService inputService;
        private DiContainer container;

        [Inject]
        private void OnInject(IInputService inputService, DiContainer container)
        {
            this.inputService = inputService;
            this.container = container;

            // If the service is already ready, the button is subscribed at once. Otherwise
            // InitSystem waits for OnServiceReady.
            if (inputService.IsServiceReady)
                InitSystem(null);
            else
                inputService.OnServiceReady += InitSystem;
        }

        private void InitSystem(IService service)
        {
            // A null argument marks the direct call from OnInject. Any other argument came from
            // the event, so the handler removes itself and the button is subscribed only once.
            if (service != null)
                inputService.OnServiceReady -= InitSystem;

            inputService.SubscribeButtonPressed(ShowWindow, RewiredActions.Debug_ShowDynamicsInfo);
        }

        bool show = false;
        private void ShowWindow(InputEventData data)
        {
            // Each press flips visibility, and DoStart runs only on the press that opens the
            // window.
            show = !show;
            if (show)
                DoStart();
        }

        private int windowIndex;
        private void OnGUI()
        {
            if (show)
                windowPosition = GUI.Window(windowIndex, windowPosition, PrintWindow, "AGX Debug Window");
        }
    }
}
