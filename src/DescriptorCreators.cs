using TellaDor.SimulatorModes;
using UnityEngine;

/// <summary>
/// Base of the creators that apply a descriptor's data to its model (colour masks, texture offsets, plates, wheel
/// pivots): Create finds the descriptor on a GameObject, CreateWithDescriptor takes it; InitializeCreator applies it once.
/// </summary>
public abstract class DescriptorCreators<TDescriptor, TCreator> : IDescriptorCreators
    where TDescriptor : BaseDescriptor
    where TCreator : DescriptorCreators<TDescriptor, TCreator>, new()
{
    protected bool _initialized;

    public TDescriptor Descriptor { get; private set; }

    public abstract void InitializeCreator(Mode mode);

    /// <summary>
    /// The creator of the TDescriptor of go (or of its children), or null if it has none.
    /// </summary>
    public static TCreator Create(GameObject go)
    {
        TDescriptor descriptor = go.GetComponentInChildren<TDescriptor>();
        if (ObjectUtil.IsNull(descriptor))
        {
            Debug.LogWarning(string.Format("No {0} found in {1}", typeof(TDescriptor).Name, go.name));
            return null;
        }

        return CreateWithDescriptor(descriptor);
    }

    public static TCreator CreateWithDescriptor(TDescriptor descriptor)
    {
        TCreator creator = new TCreator();
        creator.Descriptor = descriptor;
        return creator;
    }
}
