/*
 * Binds ITrafficService to a FakeTrafficService singleton that is built directly, with no prefab.
 */
using TellaDor.Services;
using Zenject;

namespace Assets.platform.installers
{
    public class FakeTrafficInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<ITrafficService>().To<FakeTrafficService>().AsSingle();
        }
    }
}
