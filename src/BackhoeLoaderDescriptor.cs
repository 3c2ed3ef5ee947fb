/*
 * Describes a backhoe loader's excavator and loader axes, cylinders and bellcranks. Validation
 * checks each listed cylinder and bellcrank for null fields and stops at the first failure with a
 * titled message. Only then does it run the inherited checks on the component itself. Editor edits
 * log an error when validation fails.
 */
using UnityEngine;

public class BackhoeLoaderDescriptor : MachineryDescriptor
{
	[NotNull]
	public Transform ExcavatorSideshiftAxis;
	[NotNull]
	public Transform ExcavatorSwingAxis;
	[NotNull]
	public Transform ExcavatorBoomAxis;
	[NotNull]
	public Transform ExcavatorStickAxis;
	[NotNull]
	public Transform ExcavatorBucketAxis;
	[NotNull]
	public Transform LoaderBoomAxis;
	[NotNull]
	public Transform LoaderBucketAxis;
	[NotNull]
	public Transform LeftStabilizerAxis;
	[NotNull]
	public Transform RightStabilizerAxis;
	
	public Cylinder ExcavatorSwingCylinder;
	public Cylinder ExcavatorBucketCylinder;
	public Cylinder ExcavatorStickCylinder;
	
	public Bellcrank ExcavatorBellcrank;
	
	public Cylinder LoaderBoomCylinder;
	public Cylinder LoaderBucketCylinder;
	
	public Bellcrank LoaderBoomBellcrank;
	public Bellcrank LoaderShovelBellcrank;

	public Transform RotatingSeat;

    public override bool ValidateDescriptor()
    {
	    var dataToCheck = new System.Object[]
	    {
		    ExcavatorSwingCylinder, ExcavatorBucketCylinder, ExcavatorBellcrank, LoaderBoomCylinder, LoaderBucketCylinder,
		    LoaderBoomBellcrank, LoaderShovelBellcrank
	    };
	    ValidateMsg = string.Empty;
	    string ValidateTxt = string.Empty;

	    foreach (var o in dataToCheck)
	    {
		    // ValidateTxt is overwritten by each call and only copied into the message when a null
		    // field is found.
		    if (ValidationUtils.AreThereNullFields(o, out ValidateTxt))
		    {
			    ValidateMsg += Title();
			    ValidateMsg += ValidateTxt;

			    return false;
		    }
	    }

	    // base is MachineryDescriptor, whose default GetObjectsToCheck is empty, so this ends in
	    // the component-wide null-field check.
	    return base.ValidateDescriptor();
    }
    
    /// <summary>
    /// Unity calls this in the editor on inspector changes and script reloads, so setup errors show
    /// while editing.
    /// </summary>
    private void OnValidate()
    {
        if(!ValidateDescriptor())
            Debug.LogError("BackhoeLoaderDescriptor error in: " + gameObject.name + " .Please check.", gameObject);
    }
}
