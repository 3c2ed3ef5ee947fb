/*
 * Zenject installer that wires up the camera system for a test setup. A factory builds logic
 * cameras from a setting and camera parameters, and the template object is injected only into that
 * factory. The camera settings, behaviour data assets and layer array are bound as plain
 * instances, so they reach any class that requests them.
 */
using TellaDor.Services;
using TellaDor.Services.AWSCamera;

using UnityEngine;

using Zenject;

public class TestAWSCameraInstaller : MonoInstaller
{
    public LogicCameraSetting[] CameraSettings;
    public SmoothFollowCameraBehaviourData smoothFollowCameraBehaviourData;

    public OrbitBehaviourData orbitBehaviourData;

    public FreeBehaviourData freeBehaviourData;

    public GameObject logicCameraTemplate;

    public LogicCameraLayer[] TestChangeLayers;
    public override void InstallBindings()
    {
        Container.BindIFactory<LogicCameraSetting, CamParams, ILogicCamera>().FromFactory<LogicCameraFactory>();
        // WhenInjectedInto limits the template GameObject to the factory, so other classes asking
        // for a GameObject do not receive it.
        Container.BindInstance(logicCameraTemplate).WhenInjectedInto<IFactory<LogicCameraSetting, CamParams, ILogicCamera>>();
        Container.Bind<IAWSCameraSystem>().To<AWSCameraSystem>().AsSingle();

        Container.BindInstance(CameraSettings);

        Container.Bind<PivotHandler>().AsSingle();
        Container.Bind<AWSCameraSystem>().AsSingle();
        Container.BindInstance<SmoothFollowCameraBehaviourData>(smoothFollowCameraBehaviourData);

        Container.BindInstance<OrbitBehaviourData>(orbitBehaviourData);
        Container.BindInstance<FreeBehaviourData>(freeBehaviourData);
        Container.BindInstance(TestChangeLayers);
    }
}
