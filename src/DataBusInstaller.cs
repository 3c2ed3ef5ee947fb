using TellaDor.Services;

using UnityEngine;

using Zenject;

/// <summary>
/// The instanceType is used to bind different types of DataServices.
/// In training mode we use the real DataService because on replay mode we need the real data to simulate.
/// On edition mode we use the Replay Service.
/// </summary>
public class DataBusInstaller : JALTALORMonoInstaller
{
    public GameObject dataBusService;

    public override void InstallBindings()
    {
        // Training manager mode always gets the replay service, whatever the product model.
        if (SimMode.IsTrainingManagerMode())
        {
            Container.Bind<IDataBusService>().To<ReplayDataBusService>().AsSingle();
            return;
        }

        // Replay mode gets the replay service only on PI product models; otherwise it falls
        // through to the live service.
        if (Configuration.ProductModel.IsPI && SimMode.IsReplayMode())
        {
            Container.Bind<IDataBusService>().To<ReplayDataBusService>().AsSingle();
            return;
        }

        //For now, LiveDataBusService is a scene service too
        Container.Bind<IDataBusService>().To<LiveDataBusService>().FromPrefab(dataBusService).AsSingle();
        // The live service is also registered as a scene service, which neither replay branch
        // does.
        Container.Bind<ISceneService>().To<LiveDataBusService>().FromPrefab(dataBusService).AsSingle();
    }
}
