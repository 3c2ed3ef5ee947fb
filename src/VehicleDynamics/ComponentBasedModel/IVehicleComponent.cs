namespace VehicleDynamics.ComponentBasedModel
{
    /// <summary>
    /// A component of a vehicle of the component-based model, which the vehicle runs through its container.
    /// </summary>
    public interface IVehicleComponent
    {
        T GetVehicleComponent<T>() where T : class;
        T[] GetVehicleComponents<T>() where T : class;
        void Init();
        void InitWithDependencies();
        void InjectDependencies(IContainer container);
        void OnFinishSpawn();
        void OnFixedUpdate();
        void OnStartSpawn();
        void OnUpdate();
        void RefreshDependencies();
        void Shutdown();
    }
}
