// Stand-in for DigitalOpus.MB.Core.MB3_MeshCombiner (Mesh Baker): src/ only imports the namespace
// (JALTALORTrafficSimpleCar.cs), so it holds just the combiner's base class, with nothing of its own.
namespace DigitalOpus.MB.Core
{
    public abstract class MB3_MeshCombiner
    {
    }
}
