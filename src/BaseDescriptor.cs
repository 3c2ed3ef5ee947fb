using UnityEngine;

/// <summary>
/// Base of the graphic descriptors of a model (materials, texture offsets, plates, wheel pivots, traffic graphics ...):
/// the inspector data that a DescriptorCreators applies once (IsInitialized), and the check of that data.
/// </summary>
public abstract class BaseDescriptor : MonoBehaviour
{
    private string validateMsg = string.Empty;

    public string ValidateMsg
    {
        get { return validateMsg; }
        protected set { validateMsg = value; }
    }

    public bool IsInitialized { get; set; }

    /// <summary>
    /// Whether the descriptor's data is complete; when not, ValidateMsg tells what is missing.
    /// </summary>
    public virtual bool ValidateDescriptor()
    {
        return true;
    }
}
