/// <summary>
/// The input events of the debug tools: the Rewired actions that raise them.
/// </summary>
public static class InputEventDescriptor
{
    public const int SHOW_DEBUG_NET_SERVICE = RewiredActions.Debug_NetworkMessageDebug;
}
