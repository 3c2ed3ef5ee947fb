/*
 * Base for vehicle descriptors. Validation clears the message and asks ValidationUtils whether
 * this component has null fields. On failure it stores a header naming the GameObject and
 * component type, followed by the details.
 */
using UnityEngine;

public abstract class BaseVehicleDescriptor : MonoBehaviour, IValidation
{
    private string validateMsg = string.Empty;

    public string ValidateMsg
    {
        get { return validateMsg; }
        protected set { validateMsg = value; }
    }

    public virtual bool ValidateDescriptor()
    {
        ValidateMsg = string.Empty;
        string validateTxt = string.Empty;

        var result = ValidationUtils.AreThereNullFields(this, out validateTxt);
        if (result)
        {
            ValidateMsg += Title();
            ValidateMsg += validateTxt;
        }

        return !result;
    }
    
    protected string Title()
    {
        return $"GameObject: {gameObject.name} Component: {GetType().Name}\n";
    }

    /// <summary>
    /// Arguments are evaluated left to right, so ValidateDescriptor runs before ValidateMsg is read
    /// and the message matches the result.
    /// </summary>
    public ValidationInfo Validate() => new ValidationInfo(ValidateDescriptor(), ValidateMsg, this.gameObject);
}
