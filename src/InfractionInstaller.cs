/*
 * Binds the infraction services and the Infractions prefab for the current mode. Instructor mode
 * gets PIInfractionService, and every other mode gets InfractionService. Simulation mode uses the
 * Algoryx or standard prefab depending on the product model, and every other mode uses the empty
 * prefab. A factory builds Infractions instances.
 */
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Factories;
using System;

// ReSharper disable once CheckNamespace

public class InfractionInstaller : JALTALORMonoInstaller
{
    /// <summary>
    /// Serializable, so the three prefabs can be assigned in the inspector.
    /// </summary>
    [Serializable]
    public class Settings
    {
        public Infractions infractionServicePrefab;
        public Infractions algoryxInfractionServicePrefab;
        public Infractions emptyInfractionServicePrefab;
    }

    public Settings settings;

    public override void InstallBindings()
    {
        if (JALTALORMonoInstaller.SimMode.IsInstructorMode())
        {
            Container.Bind<ISceneService>().To<PIInfractionService>().AsSingle();
            Container.Bind<IInfractionService>().To<PIInfractionService>().AsSingle();
        }
        else
        {
            Container.Bind<ISceneService>().To<InfractionService>().AsSingle();
            Container.Bind<IInfractionService>().To<InfractionService>().AsSingle();
        }

        // Only Simulation mode selects a working prefab, Algoryx or standard per the product
        // model; every other mode gets the empty one, bound under the id "infractions".
        if(SimMode.Mode == TellaDor.SimulatorModes.Mode.Simulation)
        {
            if(Configuration.ProductModel.EnableAlgoryx)
            {
                Container.BindInstance(settings.algoryxInfractionServicePrefab).WithId("infractions");
            }
            else
            {
                Container.BindInstance(settings.infractionServicePrefab).WithId("infractions");
            }
        }
        else
        {
            Container.BindInstance(settings.emptyInfractionServicePrefab).WithId("infractions");
        }
        // Infractions instances are made through InfractionFactory rather than directly by the
        // container.
        Container.BindIFactory<Infractions>().FromFactory<InfractionFactory>();
    }
}
