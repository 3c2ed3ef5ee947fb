/*
 * Moves a forklift's physical fork each physics step once a spawn has positioned it. Input scaled
 * per step is clipped against the limits, added to an accumulated offset, and applied through the
 * Rigidbody relative to the vehicle model. The public Lift, SideShift, ForwardShift and Tilt
 * values are then eased toward the accumulated state for display.
 */
using UnityEngine;
using Zenject;

namespace VehicleDynamics{
	public class Fork : ForkBase{

		[Inject]
		private void ResolveInject(IVehicleService vehicleService){
			_vehicleService = vehicleService;
			_vehicleService.OnCompletedSpawn += HandleOnCompletedSpawn;
			// Tines lights start on; ForkBase applies this value to the lights when the spawn
			// completes.
			TinesLights = true;
		}

		private void FixedUpdate(){
			// Stays idle until SetModelTransform has run after a spawn and supplied the model
			// transform and offset.
			if(!_readyToUpdate){
				return;
			}
			float factorY, factorX, factorZ, factorTilt;
			GatherInput(out factorY, out factorX, out factorZ, out factorTilt);
			CheckLimits(ref factorY, ref factorX, ref factorZ, ref factorTilt);
			
			Vector3 translation = new Vector3(factorX, factorY, factorZ);
			IsLifting = factorY != 0f;
			IsTitling = factorTilt != 0f;
			IsSideShifting = factorX != 0f;
			IsForwardShifting = factorZ != 0f;
			_acumTranslation += translation;
			
			MovePhysicFork();
			
			// Lift is eased toward the offset as a fraction of maxLiftLimit, e.g. 0.5 of a 1.0
			// limit gives a target of 0.5.
			Lift = Mathf.Lerp(Lift, _acumTranslation.y / maxLiftLimit, lerpFactor * Time.deltaTime);
			SideShift = Mathf.Lerp(SideShift, _acumTranslation.x / maxSlideShiftLimit, lerpFactor * Time.deltaTime);
			ForwardShift = Mathf.Lerp(ForwardShift, _acumTranslation.z / maxForwardShiftLimit, lerpFactor * Time.deltaTime);
			Tilt = Mathf.Lerp(Tilt, _acumTilt, lerpFactor * Time.deltaTime);
		}

		protected virtual void MovePhysicFork(){
			// Dividing by the tilt cosine lengthens the travel along the tilted mast, e.g. height
			// 0.5 at 60° gives yDelta 1.0, and the sine term moves the fork forward
			// correspondingly.
			float yDelta = _acumTranslation.y / Mathf.Cos(_acumTilt * Mathf.Deg2Rad);
			deltaYZ = new Vector3(_acumTranslation.x, yDelta,
				Mathf.Sin(_acumTilt * Mathf.Deg2Rad) * yDelta + _acumTranslation.z);

			_forkRigidbody.MovePosition(_forkLiftModelTransform.TransformPoint(deltaYZ + _forkOffset));
			var r = _forkRigidbody.rotation;
			// A Slerp factor of 1000 × deltaTime is normally at least 1, so the rotation reaches
			// the target in one step.
			_forkRigidbody.MoveRotation(
				Quaternion.Slerp(r, _forkLiftModelTransform.rotation * Quaternion.Euler(_acumTilt, 0, 0),
					1000 * Time.deltaTime));
		}

		protected override void CheckLimits(ref float factorY, ref float factorX, ref float factorZ,
			ref float factorTilt){
			// A step that would leave the range is dropped whole rather than trimmed; reaching
			// minLiftLimit exactly also counts as out of range.
			if (_acumTranslation.y + factorY > maxLiftLimit || _acumTranslation.y + factorY <= minLiftLimit){
				factorY = 0f;
			}

			if (_acumTranslation.x + factorX > maxSlideShiftLimit || _acumTranslation.x + factorX <= minSlideShiftLimit){
				factorX = 0f;
			}

			// Forward shift is always disabled on this fork type.
			factorZ = 0f;

			// Tilt is accumulated and applied to this transform here, not in FixedUpdate, and a
			// step is only taken when its result stays inside the limits.
			if (_acumTilt + factorTilt < maxTiltLimit && _acumTilt + factorTilt >= minTiltLimit && factorTilt != 0f){
				_acumTilt += factorTilt;
				transform.localRotation = Quaternion.Euler(_acumTilt, 0f, 0f);
			}
		}
	}
}
