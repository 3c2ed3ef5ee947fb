using UnityEngine;

namespace VehicleFactory
{
    /// <summary>
    /// A behaviour of a user vehicle, run by its BaseUserVehicle in Order: Instantiate (its pieces, when the vehicle is
    /// created), InitMyself, InitWithDependencies, ApplySerializedSettings and ApplyParsedSettings (when the vehicle is
    /// initialized), OnUpdate and OnFixedUpdate every frame once it is ready, StartSpawn and EndSpawn around a respawn,
    /// and Dispose. It also gives the vehicle components it holds or reaches.
    /// </summary>
    public interface IUserVehicleBehaviour
    {
        int Order { get; }

        void Instantiate(Transform parent, VehicleFactory vehicleFactory, BaseUserVehicle frontUserVehicle, VehicleFactory frontFactory);
        void InitMyself();
        void InitWithDependencies(IContainer container);
        void ApplySerializedSettings();
        void ApplyParsedSettings();
        void OnUpdate();
        void OnFixedUpdate();
        void StartSpawn();
        void EndSpawn();
        void Dispose();

        T GetVehicleComponent<T>() where T : class;
        T[] GetVehicleComponents<T>() where T : class;
    }
}
