// Stand-in for AGXUnity.ShapeMaterial (AGX Dynamics for Unity): a material asset; on initialization it makes its
// native agx.Material, named after the asset. A plain stand-in without a solver.
namespace AGXUnity
{
    public class ShapeMaterial : ScriptAsset
    {
        public agx.Material Native { get; private set; }

        protected override bool Initialize()
        {
            Native = new agx.Material(name);
            return true;
        }
    }
}
