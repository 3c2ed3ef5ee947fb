using TellaDor.Graphics;
using TellaDor.SimulatorModes;
using UnityEngine;

/// <summary>
/// Applies the descriptors of a GameObject to its model in a mode: a creator of its kind is made for each
/// descriptor on the GameObject (colour masks, texture offsets, plates, wheel pivots) and initialized.
/// </summary>
public static class CreatorTemplates
{
    public static void Instantiate(GameObject go, Mode mode)
    {
        Instantiate<MaterialDescriptor, MaterialCreator>(go, mode);
        Instantiate<OffsetTextureDescriptor, OffsetTextureCreator>(go, mode);
        Instantiate<PlateDescriptor, PlateCreator>(go, mode);
        Instantiate<WheelsPivotDescriptor, WheelPivotCreator>(go, mode);
    }

    private static void Instantiate<TDescriptor, TCreator>(GameObject go, Mode mode)
        where TDescriptor : BaseDescriptor
        where TCreator : DescriptorCreators<TDescriptor, TCreator>, new()
    {
        foreach (TDescriptor descriptor in go.GetComponents<TDescriptor>())
        {
            DescriptorCreators<TDescriptor, TCreator>.CreateWithDescriptor(descriptor).InitializeCreator(mode);
        }
    }
}
