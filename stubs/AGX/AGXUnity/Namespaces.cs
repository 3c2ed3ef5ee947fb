// Stand-in for namespaces of AGX Dynamics for Unity that the code imports but takes no type from:
// AGXUnity.Model (its vehicle and machine models) and agxVehicle (the native vehicle API).
namespace AGXUnity.Model
{
    // A namespace exists in an assembly only through a type.
    internal static class NamespaceMarker
    {
    }
}

namespace agxVehicle
{
    // A namespace exists in an assembly only through a type.
    internal static class NamespaceMarker
    {
    }
}
