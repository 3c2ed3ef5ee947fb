/*
 * Shows the vehicle's dashboard prefab as the content of a HUD screen, in a flat or a VR variant
 * chosen by a serialized flag. ShowScreen picks the matching prefab from the vehicle service's HUD
 * data, spawns it under this screen and passes it to the base class. The VR variant sits under a
 * pivot spawned on the vehicle model. The flat variant takes its scale and position from
 * configuration.
 */
using System;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HSCR_VehicleDashboard : AbstractHScreen
    {
        [Inject]
        private IVehicleService _vehicleService;

        [SerializeField]
        private bool _isVrScreen;

        public override bool IsVRScreen => _isVrScreen;

        public override int GetMonitorIndexForThisScreen()
        {
            // The configuration value must be an integer string; int.Parse throws otherwise.
            return int.Parse(_configuration.GetStrValue($"Product_Dashboard_screen"));
        }


        public override bool MustShowMonitorBackground()
        {
            return false;
        }

        public override Transform GetRootPivot()
        {
			var root = transform;
			// In VR, every call spawns a new pivot on the vehicle.
			if(IsVRScreen)
			{ root = SpawnPivot().transform; }
			
			return root;
        }

        public override String GetMaterialBackgroundName()
        {
            return "mat_background";
        }

        public override void ShowScreen(object screenData)
        {
	        // Without a dashboard prefab for the current mode, nothing is shown.
	        if((IsVRScreen ? _vehicleService.StaticInfo.HudData.vehicleDashboardVR : _vehicleService.StaticInfo.HudData.vehicleDashboard) == null)
		        return;
	        
	        var instance = SpawnDashboard();
	        if(instance != null)
				ShowScreenChildInstance(instance);
        }

        private GameObject SpawnDashboard()
        {
	        var prefab = IsVRScreen ? _vehicleService.StaticInfo.HudData.vehicleDashboardVR : _vehicleService.StaticInfo.HudData.vehicleDashboard;
        
	        GameObject instance = null;
	        // Spawns only when the GUI's VR state matches this screen's kind, so a flat screen
	        // stays empty in VR and the reverse. Otherwise null is returned and ShowScreen skips
	        // the child.
	        if(!_GUIService.IsVRActive && !IsVRScreen || _GUIService.IsVRActive && IsVRScreen)
	        {
		        instance = container.InstantiatePrefab(prefab);
				instance.transform.parent = transform;
				if(IsVRScreen)
				{
					instance.transform.localScale = Vector3.one;
					instance.transform.localPosition = Vector3.zero;
				}
				else
                {
                    var dashboardScaleX = _configuration.GetFloatValue("Configuration_DashboardScaleX");
                    var dashboardScaleY = _configuration.GetFloatValue("Configuration_DashboardScaleY");

                    // Position is overwritten only when either scale differs from 1. For example,
                    // scale X 0.8 with configured X 10 and vehicle offset 2 puts the dashboard at
                    // local X 12. At scale 1 the position is left as it was after parenting.
                    if (dashboardScaleX != 1f || dashboardScaleY != 1f)
                    {
                        var dashboardSettings = _vehicleService.StaticInfo.MotorVehicle.SerializedSettings.DashboardSettings;
                        var dashboardPosX = _configuration.GetFloatValue("Configuration_DashboardPosX") + dashboardSettings.OffsetPosX;
                        var dashboardPosY = _configuration.GetFloatValue("Configuration_DashboardPosY") + dashboardSettings.OffsetPosY;
                        
                        instance.transform.localPosition = new Vector3(dashboardPosX, dashboardPosY, 0);
                    }
                    instance.transform.localScale = new Vector3(dashboardScaleX, dashboardScaleY, 1f);
                }
				
				// Both variants end with no rotation relative to their parent.
				instance.transform.localRotation = Quaternion.identity;
	        }
	        return instance;
        }
        
        private GameObject SpawnPivot()
        {
	        var prefab = _vehicleService.StaticInfo.HudData.pivotDashboardVR;
	        // These are the prefab root's stored position and rotation; they become the local pose
	        // when the vehicle has no handlebar.
	        var posPrefab = prefab.transform.position;
	        var rotPrefab = prefab.transform.rotation;
	        
	        var instance = container.InstantiatePrefab(prefab);
			
			// The pose is captured before parenting and reapplied afterwards. Assigning a parent
			// keeps the world pose, which would change these local values.
			var posInstance = instance.transform.localPosition;
			var rotInstance = instance.transform.localRotation;
			
			var handlebarDescriptor = _vehicleService.MainVehicle.Model3D.GetComponent<HandlebarDescriptor>();
			// Unity's bool conversion treats a missing component as false, so the vehicle model
			// itself becomes the parent.
			if(handlebarDescriptor)
			{
				instance.transform.parent = handlebarDescriptor.handlebar;
				instance.transform.localPosition = posInstance;
				instance.transform.localRotation = rotInstance;
			}
			else
			{
				instance.transform.SetParent(_vehicleService.MainVehicle.Model3D.transform);
				instance.transform.localPosition = posPrefab;
				instance.transform.localRotation = rotPrefab;
			}
	        return instance;
        }

        /// <summary>
        /// Navigation requests leave this screen unchanged.
        /// </summary>
        public override void GoBack()
        {
			
        }

        public override void GoFront()
        {
			
        }
    }
}
