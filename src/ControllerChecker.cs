/*
 * Polls the leftmost and rightmost SteamVR controllers every frame and reports whether the
 * trigger, touchpad or application menu button is held on either one. Each public flag is the OR
 * of its left and right per-hand flags, refreshed in Update.
 */
using UnityEngine;
using Valve.VR;

public class ControllerChecker : MonoBehaviour
{
	bool triggerLeftPressed = false;
	bool triggerRightPressed = false;
	public bool triggerPressed = false;

	bool touchpadLeftPressed = false;
	bool touchpadRightPressed = false;
	public bool touchpadPressed = false;

	bool appmenuLeftPressed = false;
	bool appmenuRightPressed = false;
	public bool appmenuPressed = false;

	private void Update()
	{
		CheckButton(SteamVR_Controller.DeviceRelation.Leftmost, out triggerLeftPressed, EVRButtonId.k_EButton_Axis1);
		CheckButton(SteamVR_Controller.DeviceRelation.Rightmost, out triggerRightPressed, EVRButtonId.k_EButton_Axis1);

		CheckButton(SteamVR_Controller.DeviceRelation.Leftmost, out touchpadLeftPressed, EVRButtonId.k_EButton_Axis0);
		CheckButton(SteamVR_Controller.DeviceRelation.Rightmost, out touchpadRightPressed, EVRButtonId.k_EButton_Axis0);

		CheckButton(SteamVR_Controller.DeviceRelation.Leftmost, out appmenuLeftPressed, EVRButtonId.k_EButton_ApplicationMenu);
		CheckButton(SteamVR_Controller.DeviceRelation.Rightmost, out appmenuRightPressed, EVRButtonId.k_EButton_ApplicationMenu);

		triggerPressed = triggerLeftPressed || triggerRightPressed;
		touchpadPressed = touchpadLeftPressed || touchpadRightPressed;
		appmenuPressed = appmenuLeftPressed || appmenuRightPressed;
	}

	private void CheckButton(SteamVR_Controller.DeviceRelation deviceRelation, out bool buttonToSet, EVRButtonId evrButtonId)
	{
		// Looks up the first controller-class device in the given relation (index 0) and gets its
		// input wrapper.
		var device = SteamVR_Controller.Input(SteamVR_Controller.GetDeviceIndex(deviceRelation, ETrackedDeviceClass.Controller, 0));
		// A null device counts as not pressed, so a missing controller clears the flag.
		buttonToSet = device != null && device.GetPress(evrButtonId);
	}
}
