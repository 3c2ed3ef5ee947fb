using UnityEngine;

namespace VehicleDynamics.AGX
{
    /// <summary>
    /// Handler of a pallet loaded on the forks.
    /// </summary>
    public delegate void OnPalletLoad(GameObject loadedPallet);
}
