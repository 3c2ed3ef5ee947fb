/*
 * Lets keypad keys move the VPSolidCargo on the same object each frame. Each held key changes
 * localPosition along one local axis at moveSpeed per second, scaled by deltaTime, and opposite
 * keys cancel. OnEnableVehicle caches the cargo, and it must run before UpdateVehicle uses it.
 */
using UnityEngine;
using Input = UnityEngine.Input;
using VehiclePhysics;

[RequireComponent(typeof(VPSolidCargo))]
public class MoveSolidCargo : VehicleBehaviour
{
	public KeyCode moveUpKey    = KeyCode.KeypadPlus;
	public KeyCode moveDownKey  = KeyCode.KeypadMinus;
	public KeyCode moveLeftKey  = KeyCode.Keypad4;
	public KeyCode moveRightKey = KeyCode.Keypad6;
    public KeyCode moveForwardKey = KeyCode.Keypad8;
	public KeyCode moveBackKey  = KeyCode.Keypad2;
	/// <summary>
	/// Units per second. For example, 0.01 held for two seconds moves the cargo 0.02.
	/// </summary>
	public float moveSpeed = 0.01f;

	VPSolidCargo m_cargo;

	public override void OnEnableVehicle ()
	{
		m_cargo = GetComponent<VPSolidCargo>();
	}

	public override void UpdateVehicle ()
	{
		if (Input.GetKey(moveUpKey)) m_cargo.localPosition += Vector3.up * moveSpeed * Time.deltaTime;
		if (Input.GetKey(moveDownKey)) m_cargo.localPosition -= Vector3.up * moveSpeed *Time.deltaTime;
		if (Input.GetKey(moveLeftKey)) m_cargo.localPosition -= Vector3.right * moveSpeed *Time.deltaTime;
		if (Input.GetKey(moveRightKey)) m_cargo.localPosition += Vector3.right * moveSpeed *Time.deltaTime;
		if (Input.GetKey(moveForwardKey)) m_cargo.localPosition += Vector3.forward * moveSpeed *Time.deltaTime;
		if (Input.GetKey(moveBackKey)) m_cargo.localPosition -= Vector3.forward * moveSpeed * Time.deltaTime;
	}
}
