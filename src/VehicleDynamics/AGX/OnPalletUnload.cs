using UnityEngine;

namespace VehicleDynamics.AGX
{
    /// <summary>
    /// Handler of a pallet unloaded from the forks.
    /// </summary>
    public delegate void OnPalletUnload(GameObject unloadedPallet);
}
