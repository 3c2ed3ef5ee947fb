namespace Tellador.DynamicObject.Descriptors
{
    /// <summary>
    /// Where the scene places an empty AGX pallet (the prefab "Pallet Empty AGX"), and how it notifies that it was
    /// moved.
    /// </summary>
    public class PalletAGXDescriptor : BasePalletDescriptor
    {
        public override string PrefabName
        {
            get { return PALLETAGX_NAME; }
        }
    }
}
