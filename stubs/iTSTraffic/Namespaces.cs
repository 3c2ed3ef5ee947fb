// Stand-in for iTS (Intelligent Traffic System): its namespace that the project imports; the classes it
// uses are the global TS* ones.
namespace TS.TrafficSimulation
{
    // A namespace exists in an assembly only through a type.
    internal static class NamespaceMarker
    {
    }
}
