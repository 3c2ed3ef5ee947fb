// Stand-in for the Wwise Unity integration (Audiokinetic): a namespace that the project imports and from
// which it uses no type.
namespace AK.Wwise.AudioMetadata
{
    // A namespace exists in an assembly only through a type.
    internal static class NamespaceMarker
    {
    }
}
