using System;
using UnityEngine;
using VehicleFactory;

namespace TellaDor.Services
{
    /// <summary>
    /// The pieces of a traffic vehicle, found by its traffic entity id: the physics root (with the iTS car, AI and
    /// navigator components) and the graphic model, an asset that the bundles hold under its name.
    /// </summary>
    [Serializable]
    public class TrafficVehiclePieceCollection
    {
        /// <summary>
        /// An asset of the bundles, named as it is in its bundle.
        /// </summary>
        [Serializable]
        public class BundleAsset
        {
            public string assetNameInBundle;
        }

        public TrafficVehicleInfo.Id Id;

        public GameObject RootPrefab;

        public BundleAsset Model3DPrefab;
    }
}
