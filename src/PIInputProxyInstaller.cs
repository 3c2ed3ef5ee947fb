using Zenject;

/// <summary>
/// 
/// This installer has a set of all available system inputs. Device input systems can work
/// independently using another inputs systems or several ones if the parameter allow it.
/// 
/// <example>
/// For example,the spawn system use other services to works. A traffic system can use all services available. 
/// </example>
/// 
/// Important: the default system use others systems
/// </summary>
public class PIInputProxyInstaller : JALTALORMonoInstaller {

    /// <summary>
    /// Each input is bound AsSingle three times: as its own type, as ITickable and as
    /// IInitializable. Zenject shares one instance per concrete type across these bindings, so
    /// Initialize and Tick reach the same object.
    /// </summary>
    public override void InstallBindings() {
        Container.Bind<TrafficInput>().AsSingle();
        Container.Bind<ITickable> ().To<TrafficInput> ().AsSingle ();
        Container.Bind<IInitializable> ().To<TrafficInput> ().AsSingle ();

        Container.Bind<EnvironmentInput>().AsSingle();
        Container.Bind<ITickable> ().To<EnvironmentInput> ().AsSingle ();
        Container.Bind<IInitializable> ().To<EnvironmentInput> ().AsSingle ();

        Container.Bind<SpawnInput>().AsSingle();
        Container.Bind<ITickable>().To<SpawnInput>().AsSingle();
        Container.Bind<IInitializable>().To<SpawnInput>().AsSingle();

        Container.Bind<MapSystemInput>().AsSingle();
        Container.Bind<ITickable>().To<MapSystemInput>().AsSingle();
        Container.Bind<IInitializable>().To<MapSystemInput>().AsSingle();

        Container.Bind<LocalWindInput>().AsSingle();
        Container.Bind<ITickable>().To<LocalWindInput>().AsSingle();
        Container.Bind<IInitializable>().To<LocalWindInput>().AsSingle();

        Container.Bind<PassengersInput>().AsSingle();
        Container.Bind<ITickable>().To<PassengersInput>().AsSingle();
        Container.Bind<IInitializable>().To<PassengersInput>().AsSingle();

        // MineSimCargoInput is bound only when the product key is "MS". For any other product it
        // is never created, initialized or ticked.
        if (Configuration.ProductModel.ProductKey == "MS") {
            Container.Bind<MineSimCargoInput>().AsSingle();
            Container.Bind<ITickable>().To<MineSimCargoInput>().AsSingle();
            Container.Bind<IInitializable>().To<MineSimCargoInput>().AsSingle();
        }

        // UserBehaviorInput is bound only if the product has a breathalyzer level, a tiredness
        // level, or both. Without either, it is never created.
        if (Configuration.ProductModel.ProductHasBreathalyzerLevel || Configuration.ProductModel.ProductHasTirednessLevel) {
            Container.Bind<UserBehaviorInput>().AsSingle();
            Container.Bind<ITickable>().To<UserBehaviorInput>().AsSingle();
            Container.Bind<IInitializable>().To<UserBehaviorInput>().AsSingle();
        }
    }
}
