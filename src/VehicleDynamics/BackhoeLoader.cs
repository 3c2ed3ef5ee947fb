/*
 * Gives a two-arm vehicle one active arm at a time, chosen by seat position. The arm at the front
 * (an IWheelLoader) and the arm at the back (an IExcavator) are taken from the vehicle's interior
 * components. Two CargoAnchorSwitcher children are ordered by how far forward they sit. Switching
 * seats enables the matching arm, disables the other, and hands the cargo to the anchor on that
 * side.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class BackhoeLoader : IBackhoeLoader
	{
		public enum SeatPositionType
		{
			front,
			back
		}

		private BackhoeLoader.SeatPositionType seatPosition;

		private IWheelLoader frontArm;

		private IExcavator backArm;

		private CargoAnchorSwitcher frontCargoAnchor;

		private CargoAnchorSwitcher backCargoAnchor;

		private CargoManager cargoManager;

		private Vehicle vehicle;

		public BackhoeLoader.SeatPositionType SeatPosition
		{
			get
			{
				return seatPosition;
			}
		}

		/// <summary>
		/// Returns null unless the vehicle has both an IWheelLoader and an IExcavator.
		/// </summary>
		public static BackhoeLoader CreateIfBackhoeLoader(Vehicle v)
		{
			IWheelLoader frontArm = v.GetInteriorComponent<IWheelLoader>();
			IExcavator backArm = v.GetInteriorComponent<IExcavator>();
			if (frontArm != null && backArm != null)
			{
				return new BackhoeLoader(v, frontArm, backArm);
			}
			return null;
		}

		/// <summary>
		/// The back arm starts disabled. seatPosition starts at its default value, front, so
		/// setting front first is a no-op and does not touch the cargo anchors.
		/// </summary>
		private BackhoeLoader(Vehicle v, IWheelLoader frontArm, IExcavator backArm)
		{
			vehicle = v;
			this.frontArm = frontArm;
			this.backArm = backArm;
			cargoManager = v.GetComponentInChildren<CargoManager>();
			FindCargoAndAnchors(v);
			backArm.Enabled = false;
		}

		/// <summary>
		/// Needs at least two CargoAnchorSwitcher children, or indexing [1] throws; any anchors
		/// beyond the first two are ignored.
		/// </summary>
		private void FindCargoAndAnchors(Vehicle v)
		{
			cargoManager = v.GetComponentInChildren<CargoManager>();
			CargoAnchorSwitcher[] cargoAnchors = v.GetComponentsInChildren<CargoAnchorSwitcher>();
			Array.Sort(cargoAnchors, SortCargoAnchorSwitcher);
			frontCargoAnchor = cargoAnchors[0];
			backCargoAnchor = cargoAnchors[1];
		}

		/// <summary>
		/// Sorts by local z in descending order, measured in the vehicle's space. For example,
		/// anchors at z = 2 and z = -3 give front = 2 and back = -3.
		/// </summary>
		private int SortCargoAnchorSwitcher(CargoAnchorSwitcher a, CargoAnchorSwitcher b)
		{
			float z = vehicle.transform.InverseTransformPoint(a.transform.position).z;
			float z2 = vehicle.transform.InverseTransformPoint(b.transform.position).z;
			if (z > z2)
			{
				return -1;
			}
			return 1;
		}

		/// <summary>
		/// Does nothing when the requested seat is already set. Otherwise it swaps which arm is
		/// enabled and moves the cargo anchoring to that side.
		/// </summary>
		public void SetSeatPosition(BackhoeLoader.SeatPositionType position)
		{
			if (seatPosition != position)
			{
				switch (position)
				{
				case BackhoeLoader.SeatPositionType.front:
					frontArm.ArmEnabled = true;
					backArm.Enabled = false;
					SetFrontCargoAnchor();
					break;
				case BackhoeLoader.SeatPositionType.back:
					frontArm.ArmEnabled = false;
					backArm.Enabled = true;
					SetBackCargoAnchor();
					break;
				}
				seatPosition = position;
			}
		}

		private void SetFrontCargoAnchor()
		{
			SwitchCargoAnchor(frontCargoAnchor, backCargoAnchor);
		}

		private void SetBackCargoAnchor()
		{
			SwitchCargoAnchor(backCargoAnchor, frontCargoAnchor);
		}

		/// <summary>
		/// Releases the old anchor before anchoring the new one, so the cargo is never anchored to
		/// both at once.
		/// </summary>
		private void SwitchCargoAnchor(CargoAnchorSwitcher newAnchor, CargoAnchorSwitcher anchorToBeReleased)
		{
			anchorToBeReleased.Release(cargoManager);
			newAnchor.Anchor(cargoManager);
		}
	}
}
