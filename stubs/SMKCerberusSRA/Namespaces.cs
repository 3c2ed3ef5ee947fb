// Stand-in for the namespaces of the maker's Cerberus registration library that the code imports and
// uses nothing from (SMKcerberusSRA, cerberus.core, Cerberus.Ttc.Ttc4DaConfig, CerberusExtensions): they need only exist,
// and a namespace exists in an assembly only through a type, hence the internal markers.
namespace SMKcerberusSRA
{
    internal static class NamespaceMarker
    {
    }
}

namespace cerberus.core
{
    internal static class NamespaceMarker
    {
    }
}

namespace Cerberus.Ttc.Ttc4DaConfig
{
    internal static class NamespaceMarker
    {
    }
}

namespace CerberusExtensions
{
    internal static class NamespaceMarker
    {
    }
}
