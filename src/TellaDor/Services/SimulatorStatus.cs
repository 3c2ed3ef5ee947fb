namespace TellaDor.Services
{
    /// <summary>
    /// Status of a simulator announced by the network discovery (INetworkService.StartDiscovery). The values are
    /// chosen in the FSM assets that hold the StartDiscovery actions.
    /// </summary>
    public enum SimulatorStatus
    {
    }
}
