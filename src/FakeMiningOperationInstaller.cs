/*
 * Binds the mining operations service to the fake implementation as one shared instance.
 */
using TellaDor.Services;
using Zenject;

public class FakeMiningOperationInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<IMiningOperationsService>().To<FakeMiningOperationService>().AsSingle();
    }
}
