/*
 * Base for machinery descriptors. Validation null-checks each object that GetObjectsToCheck
 * returns and stops at the first failure with a titled message. Only then does it run the
 * component-wide check. Nested serializable classes hold cylinder, bellcrank, piston and
 * telescopic cylinder data.
 */
using UnityEngine;

public abstract class MachineryDescriptor : BaseVehicleDescriptor
{
    public override bool ValidateDescriptor()
	{
		object[] dataToCheck = GetObjectsToCheck();
		ValidateMsg = string.Empty;
		string ValidateTxt = string.Empty;

		foreach (var o in dataToCheck)
		{
			if (ValidationUtils.AreThereNullFields(o, out ValidateTxt))
			{
				ValidateMsg += Title();
				ValidateMsg += ValidateTxt;

				return false;
			}
		}

		return base.ValidateDescriptor();
	}

	/// <summary>
	/// Subclasses return the nested objects whose fields need checking, such as the lift and tilt
	/// cylinders; the default is an empty array, so only the component check runs.
	/// </summary>
	protected virtual object[] GetObjectsToCheck()
    {
		return new object[0];
    }

	[System.Serializable]
	public class Cylinder
	{
		[NotNull]
		public Transform axis;
		[NotNull]
		public Transform piston;
		[NotNull]
		public Transform link;
	}

	[System.Serializable]
	public class Bellcrank
    {
		[NotNull]
		public Transform axis;
		[NotNull]
		public Transform front;
		[NotNull]
		public Transform bucketAxis;
		[NotNull]
		public Transform bucketLink;
		[NotNull]
		public float bellcrankLength;//Distance to start piston attachment
		[NotNull]
		public float bellcrankBucketLength;//Distance to end bucket link attachment
	}

	[System.Serializable]
	public class Piston
	{
		public Transform t;
		public float length;
		public bool canShift = true;
	}

	[System.Serializable]
	public class TelescopicCylinder
    {
		public Transform axis;
		public Piston[] pistons;
		public Transform link;
    }
}
