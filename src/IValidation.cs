/// <summary>
/// An object (a vehicle descriptor) that checks that it is well set up.
/// </summary>
public interface IValidation
{
    /// <summary>
    /// Returns the result of the setup check as a ValidationInfo.
    /// </summary>
    ValidationInfo Validate();
}
