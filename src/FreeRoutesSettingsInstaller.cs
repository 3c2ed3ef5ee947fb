/*
 * A creatable ScriptableObject asset whose FreeRouteSettings field is bound for injection. Its
 * node defaults go to any consumer, and its node UI settings go only into FreeRouteNode.
 */
using UnityEngine;
using Zenject;
using static FreeRoutesInstaller;

[CreateAssetMenu(fileName = "FreeRoutesSettingsInstaller", menuName = "ScriptableObjects/FreeRoutesSettingsInstaller", order = 1)]
public class FreeRoutesSettingsInstaller : ScriptableObjectInstaller<FreeRoutesSettingsInstaller>
{
    public FreeRouteSettings FreeRoutesInstaller;

    public override void InstallBindings()
    {
        Container.BindInstance(FreeRoutesInstaller);
        Container.BindInstance(FreeRoutesInstaller.nodeDefaultSettings);
        Container.BindInstance(FreeRoutesInstaller.nodeUISettings).WhenInjectedInto<RouteCreator.FreeRouteNode>();
    }
}
