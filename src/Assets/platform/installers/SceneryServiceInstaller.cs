/*
 * Binds SceneryService under ISceneryService and ISceneService and picks the scene data setting by
 * VR mode, so only one of the two serialized settings reaches it.
 */
using TellaDor.Services;
using TellaDor.Services.SceneryService;
using TellaDor.Services.VR;
using Zenject;

namespace Assets.platform.installers
{
    public class SceneryServiceInstaller : SMKMonoInstaller
    {
        [Inject]private IGlobalVRService _globalVrService;
        public ScenesDataSetting ScenesData;
        public ScenesDataSetting ScenesDataVR;
        public override void InstallBindings()
        {
            Container.Bind<ISceneryService>().To<SceneryService>().AsSingle();
            Container.Bind<ISceneService>().To<SceneryService>().AsSingle();
            // The VR service is injected into the installer before InstallBindings runs, so it is
            // already available here.
            if (_globalVrService.IsVR())
            {
                Container.BindInstance(ScenesDataVR).WhenInjectedInto<ISceneryService>();
            }
            else
            {
                Container.BindInstance(ScenesData).WhenInjectedInto<ISceneryService>();
            }
            
        }
    }
}
