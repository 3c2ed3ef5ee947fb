/*
 * Holds pickup drivetrain selections (transfer position, differential lock and the 2H, 4H and 4L
 * flags) and notifies listeners through events. Only transfer and differential changes raise
 * events, while the 2H, 4H and 4L setters store silently. SetChains raises OnChains without
 * storing anything.
 */
using System;
using TellaDor.Vehicles;

namespace VehicleDynamics
{
	public class TransferController : ITransfer, IComponent
	{
		public TransferState TransferPosition { get; private set; }

		public bool DifferentialBlock { get; private set; }

		public bool TwoH { get; private set; }

		public bool FourH { get; private set; }

		public bool FourL { get; private set; }

		public event Action OnChains;

		public event Action OnTransfer;

		public event Action OnDifferential;

		public TransferController(Vehicle vehicle)
		{
			v = vehicle.VehicleBase;
		}

		/// <summary>
		/// Builds a controller only when the vehicle has a UserVehiclePickup component; otherwise
		/// returns null.
		/// </summary>
		public static TransferController CreateIfPickup(Vehicle vehicle)
		{
			if (ObjectUtil.IsNotNull(vehicle.GetComponent<UserVehiclePickup>()))
			{
				return new TransferController(vehicle);
			}
			return null;
		}

		public void SetTransferInput(TransferState transferInput)
		{
			// The event fires on every call, even when the position is unchanged.
			TransferPosition = transferInput;
			if (this.OnTransfer != null)
			{
				this.OnTransfer();
			}
		}

		public void SetDifferentialBlock(bool blockInput)
		{
			DifferentialBlock = blockInput;
			if (this.OnDifferential != null)
			{
				this.OnDifferential();
			}
		}

		public void SetTwoH(bool twoH)
		{
			TwoH = twoH;
		}

		public void SetFourH(bool fourH)
		{
			FourH = fourH;
		}

		public void SetFourL(bool fourL)
		{
			FourL = fourL;
		}

		public void SetChains()
		{
			if (this.OnChains != null)
			{
				this.OnChains();
			}
		}

		private VehiclePhysics.VehicleBase v;
	}
}
