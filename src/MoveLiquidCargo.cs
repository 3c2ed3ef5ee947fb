/*
 * Lets keypad keys move the VPLiquidCargo on the same object each frame. Each held key shifts the
 * cargo's localPosition along one local axis by moveSpeed per second, scaled by deltaTime, so
 * opposite keys held together cancel out. The cargo reference is fetched in OnEnableVehicle, which
 * must run before UpdateVehicle.
 */
using UnityEngine;
using Input = UnityEngine.Input;
using VehiclePhysics;

[RequireComponent(typeof(VPLiquidCargo))]
public class MoveLiquidCargo : VehicleBehaviour
{
	public KeyCode moveUpKey    = KeyCode.KeypadPlus;
	public KeyCode moveDownKey  = KeyCode.KeypadMinus;
	public KeyCode moveLeftKey  = KeyCode.Keypad4;
	public KeyCode moveRightKey = KeyCode.Keypad6;
	public KeyCode moveForwardKey = KeyCode.Keypad8;
	public KeyCode moveBackKey  = KeyCode.Keypad2;
	/// <summary>
	/// Units per second. At 0.01 and 60 frames per second, one frame moves about 0.00017.
	/// </summary>
	public float moveSpeed = 0.01f;

	VPLiquidCargo m_cargo;

	public override void OnEnableVehicle ()
	{
		m_cargo = GetComponent<VPLiquidCargo>();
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
