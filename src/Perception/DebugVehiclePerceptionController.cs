/*
 * Draws an on-screen readout of a vehicle's perception with Unity's immediate-mode GUILayout. It
 * reads the ConsciousnessController and IVehiclePerceptionController on the same game object, both
 * fetched once in Start, and turns their stimuli and sensor flags into rows of labels.
 * PrintConsciousness lists detected stimuli by type in one panel. PrintController shows each
 * sensor's state in a second panel, where each section stops early once a flag reports the sensor
 * off or inactive. The debug perception input action flips the show flag; it is subscribed in
 * Start and unsubscribed in OnDestroy with the same handler and action. Like all GUILayout calls,
 * both panels must run during an OnGUI pass.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace Perception
{
    public class DebugVehiclePerceptionController : MonoBehaviour
    {
        /// <summary>
        /// Filled by Zenject injection before Start uses it.
        /// </summary>
        [Inject] private IInputService inputService;

        private ConsciousnessController consciousnessController;
        private IVehiclePerceptionController perceptionController;

        /// <summary>
        /// Scroll offsets live in fields because BeginScrollView returns the updated position and
        /// each GUI pass must feed it back in. Otherwise the panel would snap back to the top every
        /// frame.
        /// </summary>
        private Vector2 positionCons = Vector2.zero;
        private Vector2 positionController = Vector2.zero;
        /// <summary>
        /// Flipped on each press of the debug action and starts false.
        /// </summary>
        private bool show;

        private void Start()
        {
            consciousnessController = GetComponent<ConsciousnessController>();
            // Looked up by interface, so any component on this object that implements
            // IVehiclePerceptionController is used.
            perceptionController = GetComponent<IVehiclePerceptionController>();
            
            inputService.SubscribeButtonPressed(OnButtonPressed, RewiredActions.Debug_PerceptionDebug);
        }
        
        private void OnDestroy()
        {
            inputService.UnsubscribeButtonPressed(OnButtonPressed, RewiredActions.Debug_PerceptionDebug);
        }
        
        private void OnButtonPressed(InputEventData inputEventData)
        {
            show = !show;
        }

        private void PrintConsciousness()
        {
            Rect labelRect = RuntimeOnGUIUtils.GenerateAreaRectByScreenPercentages(0.05f, 0.05f, 0.25f, 0.6f);
            GUILayout.BeginArea(labelRect);
            // With no consciousness component, a placeholder label is shown and the area is closed
            // before returning, which keeps BeginArea and EndArea paired as GUILayout requires.
            if (ObjectUtil.IsNull(consciousnessController))
            {
                PrintLabel("Consciousness Dummy", "");
                GUILayout.EndArea();
                return;
            }
            
            positionCons = GUILayout.BeginScrollView(positionCons, GUI.skin.box);

            RuntimeOnGUIUtils.PrintTitle("Entities Detected");
            // Each Get call relies on the consciousness Init having created that type's list. A
            // row reads, for example, a name followed by " : Visible: True".
            foreach (var srt in consciousnessController.GetSightStimuli())
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                GUILayout.Label(srt.Name + " : Visible: " + srt.isVisible);
                GUILayout.EndHorizontal();
            }

            RuntimeOnGUIUtils.PrintTitle("Priority Signals Detected");
            foreach (var srt in consciousnessController.GetTrafficSignalStimuli())
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                GUILayout.Label(srt.signalType + " : " + srt.Status);
                GUILayout.EndHorizontal();
            }
            
            RuntimeOnGUIUtils.PrintTitle("Reserved Nodes Detected");
            foreach (var srt in consciousnessController.GetTrafficNodeStimuli())
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                GUILayout.Label(srt.Node + " : Pedestrian: " + srt.PedestrianNode);
                GUILayout.EndHorizontal();
            }

            RuntimeOnGUIUtils.PrintTitle("Vehicles Detected");
            foreach (var srt in consciousnessController.GetTrafficVehicleStimuli())
            {
                GUILayout.BeginHorizontal(GUI.skin.box);
                GUILayout.Label(srt.VehicleType + " : Distance: " + srt.Distance);
                GUILayout.EndHorizontal();
            }

            // Closed in the reverse order of opening: scroll view first, then area.
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }

        private void PrintController()
        {
            Rect labelRect = RuntimeOnGUIUtils.GenerateAreaRectByScreenPercentages(0.3f, 0.05f, 0.25f, 0.6f);
            GUILayout.BeginArea(labelRect);
            
            positionController = GUILayout.BeginScrollView(positionController, GUI.skin.box);

            // Sections are drawn top to bottom in this call order.
            PrintBlindSpotSensor();
            PrintPriority();
            PrintRoad();
            PrintParkingSensor();
            
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }

        private void PrintRoad()
        {
            // Each section prints its enabled flag first and returns right after when the sensor
            // is off, so a disabled sensor takes a single red row.
            PrintLabel("Road Enabled: ", perceptionController.IsRoadSensorEnabled);
            if (!perceptionController.IsRoadSensorEnabled) return;
            PrintLabel("Is In Correct Lane: ", perceptionController.IsInCorrectLane);
        }

        private void PrintPriority()
        {
            PrintLabel("Priority Enabled: ", perceptionController.IsPrioritySensorEnabled);
            if (!perceptionController.IsPrioritySensorEnabled) return;
            
            PrintLabel("Stop: ", perceptionController.HasStop);
            // A status row appears only when the matching feature is present, so its value is
            // never read otherwise.
            if (perceptionController.HasStop)
                PrintLabel("Stop Status: ", perceptionController.CurrentStopStatus.ToString());
            PrintLabel("Traffic Light: ", perceptionController.HasTrafficLight);
            if (perceptionController.HasTrafficLight)
            {
                PrintLabel("Traffic Light Status: ", perceptionController.CurrentTrafficLightStatus.ToString());
                PrintLabel("Traffic Light Color: ", perceptionController.TrafficLightColor.ToString());
            }

            PrintLabel("Reserved Node: ", perceptionController.HasSteppedOnReservedNode);
            PrintLabel("Pedestrian Node: ", perceptionController.HasSteppedOnPedestrianCrossing);

            PrintLabel("Emergency Vehicle: ", perceptionController.HasEmergencyVehicleBehind);
            if(perceptionController.HasEmergencyVehicleBehind)
                PrintLabel("Emergency Vehicle Distance: ", perceptionController.EmergencyVehicleDistance.ToString());
        }

        private void PrintBlindSpotSensor()
        {
            PrintLabel("Blind Spot Enabled: ", perceptionController.IsBlindSpotSensorEnabled);
            if (!perceptionController.IsBlindSpotSensorEnabled) return;
            PrintLabel("Blind spot: ", perceptionController.IsEntityInBlindSpot);
            PrintLabel("Blind spot on the left: ",perceptionController.IsEntityInBlindSpotOnTheLeft);
            PrintLabel("Blind spot on the right: ",perceptionController.IsEntityInBlindSpotOnTheRight);
        }
        
        private void PrintParkingSensor()
        {
            PrintLabel("Parking Enabled: ", perceptionController.IsParkingSensorEnabled);
            if (!perceptionController.IsParkingSensorEnabled) return;
            PrintLabel("Is Parking Sensor Activated: ", perceptionController.IsParkingSensorActivated);

            // Each later row needs the previous flag to be true (enabled, then activated, then an
            // entity detected) before the distances are shown.
            if (!perceptionController.IsParkingSensorActivated) return;

            PrintLabel("Is Entity in Parking Sensor: ", perceptionController.IsEntityInParkingSensor);

            if (!perceptionController.IsEntityInParkingSensor) return;

            var leftDistance = perceptionController.LeftDistanceDetectedInParkingSensor;
            var rightDistance = perceptionController.RightDistanceDetectedInParkingSensor;
            var comparer = perceptionController.ParkingSensorDistanceComparer;
            // For numeric distances the f2 format gives two decimals, e.g. left 1.5 and right
            // 0.237 print as "Left 1.50 | Right 0.24 | Comparer " followed by the comparer's text.
            var distance = $"Left {leftDistance:f2} | Right {rightDistance:f2} | Comparer {comparer}";
            PrintLabel("Distance: ", distance);
        }
        
        private void PrintLabel(string name, bool value)
        {
            // True rows are tinted green and false rows red. A bool concatenates as "True" or
            // "False", e.g. "Stop: True".
            GUI.contentColor = value ? Color.green : Color.red;
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label(name + value);
            GUILayout.EndHorizontal();
            // Resetting to white keeps the tint from leaking into rows drawn after this one.
            GUI.contentColor = Color.white;
        }

        private void PrintLabel(string name, string value)
        {
            // Untinted: it uses whatever content color is current, which the bool overload leaves
            // white.
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label(name + value);
            GUILayout.EndHorizontal();
        }
    }
}
