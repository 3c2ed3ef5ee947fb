// Stand-in for Sirenix.Utilities (Odin Inspector): src/ only imports the namespace
// (JALTALORTrafficSimpleCar.cs), so it holds just one of its extension classes, with nothing of its own.
namespace Sirenix.Utilities
{
    public static class LinqExtensions
    {
    }
}
