/*
 * Slows the excavator's boom, bucket and stick while digging into sand. Injection keeps the
 * component disabled until the vehicle is ready, so Update never runs before the control and its
 * original rates are cached. Each frame restores those rates, then applies the slower ones where
 * needed.
 */
using VehiclePhysics;
using VehiclePhysics.Specialized;
using UnityEngine;
using Zenject;
using VehicleDynamics;

public class ExcavatorSandInteractor : MonoBehaviour
{
	#region  INITIALIZATION
	IVehicleService _vehicleService;
	public SandManipulator _sandManipulator;

	[Inject]
	private void Init(IVehicleService vehicleService)
	{
		this.enabled = false;
		_vehicleService = vehicleService;
		_vehicleService.SubscribeVehicleReady(OnVehicleReady);
	}

	void OnVehicleReady()
	{
		_control = _vehicleService.MainVehicle.GetComponentInVehicle<ExcavatorControl>();
		_oldBoomRate = _control.boomRate;
		_oldBucketRate = _control.bucketRate;
		_oldStickRate = _control.stickRate;
		_oldSwingRate = _control.swingRate;

		this.enabled = true;

	}

	void Update()
	{
		_control.boomRate = _oldBoomRate;
		_control.bucketRate = _oldBucketRate;
		_control.stickRate = _oldStickRate;

		// A joint gets its slow rate only in frames where its input is negative and the
		// manipulator is in sand with pushed meshes.
		if (_sandManipulator.IsInSand && _sandManipulator.hasPushedMeshes)
		{
			if (_control.boomInput < 0)
			{
				_control.boomRate = boomRate;
			}
			if (_control.bucketInput < 0)
			{
				_control.bucketRate = bucketRate;
			}
			if (_control.stickInput < 0)
			{
				_control.stickRate = stickRate;
			}

		}

	}

	#endregion

	public float swingRate = 0.01f;
	public float boomRate = 0.01f;
	public float stickRate = 0.01f;
	public float bucketRate = 0.01f;

	float _oldSwingRate;
	float _oldBoomRate;
	float _oldStickRate;
	float _oldBucketRate;

	ExcavatorControl _control;

}
