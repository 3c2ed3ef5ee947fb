/*
 * Registers the output services. OutputService is always bound from the assigned prefab. Force
 * feedback and the motion platform then get real or fake implementations. A PI product model or a
 * detected second instance gets fakes for both. Otherwise each device is checked on its own, Babel
 * for force feedback and 3DOF device 0 for the platform, and a missing device gets a fake with a
 * warning.
 */
using System;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.Services;

public class GlobalOutputInstaller : JALTALORMonoInstaller
{
    public override void InstallBindings()
    {
        UnityEngine.Debug.Log(logTag + " Installing Global Output Installer");
        TryInstallBabelAnd3DOF();
    }

    [UnityEngine.SerializeField] UnityEngine.GameObject outputSystem;

    readonly string logTag = "Output Installer";

    private void TryInstallBabelAnd3DOF()
    {
        // The same OutputService is exposed as a global service, an output service and a
        // disposable, from one prefab.
        Container.Bind<IGlobalService>().To<OutputService>().FromPrefab(outputSystem).AsSingle();
        Container.Bind<IOutputService>().To<OutputService>().FromPrefab(outputSystem).AsSingle();
        Container.Bind<IDisposable>().To<OutputService>().FromPrefab(outputSystem).AsSingle();

        // Returning here keeps this instance from binding either real device.
        if (Configuration.ProductModel.IsPI || Configuration.IsOtherSimulatorInstanceRunning)
        {
            InstallFakeBabelOutput();
            InstallFakePlatformOutput();
            return;
        }

        if (BabelInput.Exists())
        {
            InstallBabelOutput();
        }
        else
        {
            InstallBabelError();
        }

        // Decided separately from Babel, so one device can be real while the other is fake.
        if (SMK3DOFHandler.Exists(0))
        {
            Install3DOFOutput();
        }
        else
        {
            Install3DOFError();
        }
    }

    private void InstallBabelOutput()
    {
        Container.Bind<IForceFeedbackService>().To<ForceFeedbackService>().AsSingle();
        var message = string.Format("Babel Found. Status {0}. Installing Output for Babel.",
            BabelInput.initStatusCode);
        UnityEngine.Debug.Log(logTag + " " + message);
    }

    private void Install3DOFOutput()
    {
        // The platform controller type comes from the product model and is bound by that Type.
        var platformControllerType = Configuration.ProductModel.PlatformController;
        Container.Bind<IPlatformService>().To(platformControllerType).AsSingle();

        var message = string.Format("Babel Found. Status {0}. Installing Output for 3DOF. Platform Controller: {1}",
            BabelInput.initStatusCode, platformControllerType.Name);
        UnityEngine.Debug.Log(logTag + " " + message);
    }

    private void InstallBabelError()
    {
        var message = string.Format("BABEL error {0}. Installing Output for Editor",
            BabelInput.initStatusCode);
        // Built only to format the warning text; it is never thrown, and the fake force feedback
        // service is bound instead.
        var babelException = new JALTALORException(ProductErrorCode.OutputDeviceNotFound, ProductOperationCode.Output, message);

        UnityEngine.Debug.LogWarning(logTag + " " + babelException.Message);

        InstallFakeBabelOutput();
    }

    private void Install3DOFError()
    {
        UnityEngine.Debug.LogWarning(logTag + " Platform Not Found. Installing Output for Editor");
        InstallFakePlatformOutput();
    }

    private void InstallFakeBabelOutput()
    {
        Container.Bind<IForceFeedbackService>().To<FakeForcefeedbackService>().AsSingle();
        UnityEngine.Debug.Log(logTag + " Output Editor Installer. Babel Output will be fake");
    }

    private void InstallFakePlatformOutput()
    {
        Container.Bind<IPlatformService>().To<FakePlatformService>().AsSingle();
        UnityEngine.Debug.Log(logTag + " Output Editor Installer. Platform Output will be fake");
    }


}
