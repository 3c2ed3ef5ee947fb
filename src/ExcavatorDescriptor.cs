/*
 * Excavator swing, boom, stick and bucket axes, with three cylinders and a bellcrank. Validation
 * checks each cylinder and the bellcrank for null fields and fails at the first one with a titled
 * message. Only then does it run the inherited checks. Editor edits log an error when validation
 * fails.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class ExcavatorDescriptor : MachineryDescriptor
{
	[NotNull]
	public Transform swingAxis;
	[NotNull]
	public Transform boomAxis;
	[NotNull]
	public Transform stickAxis;
	[NotNull]
	public Transform bucketAxis;
	
	public Cylinder boomCylinder;
	public Cylinder stickCylinder;
	public Cylinder bucketCylinder;
	
	public Bellcrank bellcrank;

	public override bool ValidateDescriptor()
	{
		var dataToCheck = new System.Object[]{ boomCylinder, stickCylinder, bucketCylinder, bellcrank};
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
	
	private void OnValidate()
	{
		if(!ValidateDescriptor())
			Debug.LogError("ExcavatorDescriptor error in: " + gameObject.name + " .Please check.", gameObject);
	}
}
