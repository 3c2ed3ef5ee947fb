/*
 * Wheel loader steering, boom and bucket axes with cylinders and a bellcrank, plus steering
 * cylinders behind a flag. Validation null-checks the boom and bucket cylinders and the bellcrank,
 * failing at the first one with a titled message. Only then does it run the inherited checks.
 * Editor edits log an error when validation fails.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class WheelLoaderDescriptor : MachineryDescriptor
{
    [NotNull]
    public Transform steeringAxis;
    [NotNull]
    public Transform boomAxis;
    [NotNull]
    public Transform bucketAxis;

    public Cylinder boomCylinder;
    public Cylinder bucketCylinder;

    public Bellcrank bellcrank;

    public bool hasSteeringCylinders = false;
    public Cylinder rightSteeringCylinder;
    public Cylinder leftSteeringCylinder;

    public override bool ValidateDescriptor()
    {
        var dataToCheck = new System.Object[] { boomCylinder, bucketCylinder, bellcrank };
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

        // base is MachineryDescriptor, whose default object list is empty, so this ends in the
        // component-wide null-field check.
        return base.ValidateDescriptor();
    }
    
    private void OnValidate()
    {
        if(!ValidateDescriptor())
            Debug.LogError("Wheel Loader Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
    }
}
