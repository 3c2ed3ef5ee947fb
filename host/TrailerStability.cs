// What the trailer assets hold for their stability, built in code as the host builds the other vehicle assets: the
// semi-trailer's physics vehicle carries its rollover generator (RolloverGenerator, which the trailer finds among its
// children and hands its physics vehicle), with its prefab's defaults.
using UnityEngine;

namespace TellaDor.Host
{
    public static class TrailerStability
    {
        // The rollover generator under the trailer's root.
        public static void TrailerRoot(GameObject root)
        {
            var rollover = UnityHost.CreatePrefab("RolloverGenerator");
            rollover.transform.SetParent(root.transform, false);
            rollover.AddComponent<VehicleDynamics.RolloverGenerator>();
        }
    }
}
