/*
 * Lists rearview transforms for an interior. Validation rejects a null or empty list before the
 * base null-field check runs.
 */
using System.Collections.Generic;

using UnityEngine;

[DisallowMultipleComponent]
public class InteriorDescriptor : BaseVehicleDescriptor
{
	public List<Transform> rearviews = new List<Transform>();

	public override bool ValidateDescriptor()
	{
		if (ObjectUtil.IsNull(rearviews) || rearviews.Count == 0)
        {
			ValidateMsg = "Rearviews list in Interior descriptor is empty. Please fill";
			return false;
        }

		return base.ValidateDescriptor();
	}
}
