// Stand-in for the PlayMaker namespaces HutongGames.Utility and HutongGames.PlayMaker.Actions (the latter holds
// PlayMaker's own actions, which src/ does not use): src/ names them in `using` lines and calls nothing in them,
// so each holds only an empty internal class that makes the namespace exist.
namespace HutongGames.Utility
{
    internal static class Namespace
    {
    }
}

namespace HutongGames.PlayMaker.Actions
{
    internal static class Namespace
    {
    }
}
