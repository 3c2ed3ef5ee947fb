/*
 * Declares callback signatures shared by the services for loading, network physics, replay,
 * scenery, service initialization, fleet operations, simulator sessions and driver targets.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace TellaDor.Services
{
    public delegate void LoadComplete();
    /// <summary>
    /// A failure reports an error group, an error code and a reason string.
    /// ServiceInitializationFailed uses the same shape, with the service passed first.
    /// </summary>
    public delegate void LoadFailed(int errorGroup, int errorCode, string reason);
    public delegate void LoadProgress(string message, float progress);
    public delegate void LoadingBundle(string bundleName);

    public delegate void NetPhysicsAction(NetworkMessage message);

    public delegate void ReplayProgress(float replayIndexNormalized);

    public delegate void SceneryLoaded(string scenery);

    public delegate void ServiceInitializationFailed(IService service, int groupCode, int errorCode, string reason);
    public delegate void ServiceReady(IService service);

    public delegate void SimFleetOperationResult(WSResult result);

    public delegate void SimulatorSessionDeleted(string address);
    /// <summary>
    /// Passes the latest session along with every session keyed by string.
    /// </summary>
    public delegate void SimulatorSessionReceived(SimulatorNetSession lastSession, Dictionary<string, SimulatorNetSession> allSessions);

    public delegate void TargetChange(DriverTargetService.TargetKey targetType, ITargetValue targetValue);
}
