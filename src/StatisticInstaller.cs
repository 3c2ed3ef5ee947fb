/*
 * Binds one StatisticsService, instantiated from the assigned prefab, under every interface it
 * implements.
 */
using Zenject;
using UnityEngine;
using TellaDor.Services;

public class StatisticInstaller : MonoInstaller
{
    public GameObject StatisticServicePrefab;

    public override void InstallBindings()
    {
            Container.BindAllInterfaces<StatisticsService>().To<StatisticsService>().FromPrefab(StatisticServicePrefab).AsSingle();
    }
}
