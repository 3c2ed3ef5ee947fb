// Stand-in for the maker's ProSimuladorDLL: a namespace that the HUD imports and from which it uses no type.
namespace ProSimuladorDLL.Sufix
{
    // A namespace exists in an assembly only through a type.
    internal static class NamespaceMarker
    {
    }
}
