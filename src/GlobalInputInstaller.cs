/*
 * Registers the input pipeline in the dependency container and chooses one of three setups from
 * Configuration. A PI product model gets a PIFilter wrapped around the Rewired input system. A
 * detected second simulator instance gets a chain of three filters around it. Any other case gets
 * network and scripting event controllers, an ignition-key mapper, the Babel hardware input or the
 * filtered chain as a fallback, and an OnGUI controller. The input player name is bound before the
 * branch in every case. The second-instance flag read here is the one GlobalInstaller's instance
 * check assigns.
 */
using System;
using Rewired;
using TellaDor;
using TellaDor.Exceptions;
using TellaDor.Services;

public class GlobalInputInstaller : JALTALORMonoInstaller
{
    public override void InstallBindings()
    {
        UnityEngine.Debug.Log(logTag + " Installing GlobalInputInstaller");
        InitializeInputSystem();
    }

    /// <summary>
    /// Prefab that each RewiredInputSystem and InputMapSystem binding in this installer is
    /// instantiated from.
    /// </summary>
    [UnityEngine.SerializeField] UnityEngine.GameObject inputSystem;

    readonly string logTag = "Input Installer";

    private void InitializeInputSystem()
    {
        // Bound before any branch, so each of the three setups has one shared InputHelper.
        Container.Bind<InputHelper>().AsSingle();

        // Runs before the branching so the "InputPlayerName" string is bound whichever setup
        // follows.
        DefineInputPlayerName();

        // The PI check comes first, so a PI model takes the PIFilter setup even when another
        // instance is running.
        if (Configuration.ProductModel.IsPI)
        {
            InitializeInputForPI();
            return;
        }

        // Returning here skips the event controllers, the mapper, Babel and OnGUI, so a second
        // instance gets only the filtered input chain.
        if (Configuration.IsOtherSimulatorInstanceRunning)
        {
            InitializeInputForEditorWithFilter();
            return;
        }

        InitializePIEventsInput();
        InitializeScriptingEventsInput();

        // Binding order matters: if the Babel check fails, TryInstallBabel falls back to the
        // filtered chain, and the OnGUI controller is added after either outcome.
        InitializeMappers();
        TryInstallBabel();

        InitializeOnGUIInput();
    }

    private void InitializeMappers()
    {
        Container.Bind<IMapper>().To<IgnitionKeyMapper>();
    }

    private void DefineInputPlayerName()
    {
        var playerName = Configuration.GetStrValue("Product_Input_PlayerName");

        var message = "Input Player Name Installed: " + playerName;
        UnityEngine.Debug.Log(logTag + " " + message);

        // The string is tagged with an id so consumers can request this value apart from any other
        // string bound in the container.
        Container.BindInstance(playerName).WithId("InputPlayerName");
    }

    private void TryInstallBabel()
    {
        string message;

        // With Babel present, the hardware controller is bound and RewiredInputSystem is exposed
        // directly as IInputService and IGlobalService, with no filters between it and its
        // consumers.
        if (BabelInput.Exists())
        {
            InitializaInputForSimulatorHardware();
            InitializeInputForEditorWithoutFilter();

            message = string.Format("Babel Found. Status {0}. Installing Input for Babel",
                BabelInput.initStatusCode);
            UnityEngine.Debug.Log(logTag + " " + message);

            return;
        }

        message = string.Format("BABEL error {0}. Installing Input for Editor",
            BabelInput.initStatusCode);
        // The exception is only built and logged, never thrown, so installation goes on and
        // installs the filtered editor chain instead.
        var babelException = new JALTALORException(ProductErrorCode.NotFound, ProductOperationCode.Initializing,
                message);
        UnityEngine.Debug.LogException(babelException);

        UnityEngine.Debug.LogError(logTag + " " + babelException.Message);
        InitializeInputForEditorWithFilter();
    }

    private void InitializeOnGUIInput()
    {
        // The same controller type is registered under its own type and as IInitializable and
        // IDisposable, so the container starts it up and tears it down.
        Container.Bind<OnGUIControllerForRewired>().AsSingle();
        Container.Bind<Zenject.IInitializable>().To<OnGUIControllerForRewired>().AsSingle();
        Container.Bind<IDisposable>().To<OnGUIControllerForRewired>().AsSingle();
    }

    private void InitializeInputForEditorWithoutFilter()
    {
        UnityEngine.Debug.Log(logTag + " Initialize Input For Editor Without Filter");
        Container.Bind<IInputService>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<IGlobalService>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<Zenject.IInitializable>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle();

        Container.Bind<IInputMapService>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<Zenject.IInitializable>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
    }

    private void InitializeInputForEditorWithFilter()
    {
        UnityEngine.Debug.Log(logTag + " Initialize Input For Editor With Filter");
        // Array order fixes the chain: consumers get InvertFilter, which wraps FlankFilter, which
        // wraps DialFilter, which wraps RewiredInputSystem.
        DecorateInput(new[] { typeof(InvertFilter), typeof(FlankFilter), typeof(DialFilter) });

        // Here RewiredInputSystem is registered only for initialization; its IInputService binding
        // comes from DecorateInput and is limited to the last filter.
        Container.Bind<Zenject.IInitializable>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<IInputMapService>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<Zenject.IInitializable>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
    }

    /// <summary>
    /// Builds a chain in which each decorator receives the next one as its IInputService. For
    /// example, with three types, index 0 becomes the public IInputService and IGlobalService,
    /// index 1 is injected only into index 0, and index 2 only into index 1. Every decorator is
    /// also initialized, ticked and disposed by the container. The array needs at least one entry,
    /// because with zero entries the final lookup reads index -1 and throws.
    /// </summary>
    private void DecorateInput(Type[] decorators)
    {
        var i = 0;
        for (; i < decorators.Length; i++)
        {
            var decoratorType = decorators[i];

            Container.Bind<Zenject.IInitializable>().To(decoratorType).AsSingle();
            Container.Bind<Zenject.ITickable>().To(decoratorType).AsSingle();
            Container.Bind<IDisposable>().To(decoratorType).AsSingle();

            // Only the outermost decorator gets unconditional contracts, so ordinary consumers see
            // it and nothing deeper in the chain.
            if (i == 0)
            {
                Container.Bind<IInputService>().To(decoratorType).AsSingle();
                Container.Bind<IGlobalService>().To(decoratorType).AsSingle();
                continue;
            }

            // Each later decorator is visible only to the decorator before it, which keeps the
            // links from colliding with the public IInputService binding.
            var decoratedType = decorators[i - 1];
            Container.Bind<IInputService>().To(decoratorType).AsSingle().WhenInjectedInto(decoratedType);
        }

        // After the loop, i equals the array length, so decorators[i - 1] is the innermost
        // decorator, and the raw Rewired input is injected only into it.
        Container.Bind<IInputService>().To<RewiredInputSystem>().FromPrefab(inputSystem)
            .AsSingle().WhenInjectedInto(decorators[i - 1]);
    }

    private void InitializeInputForPI()
    {
        UnityEngine.Debug.Log(logTag + " Initialize Input For PI With Filter");
        // Same pattern as DecorateInput with a single decorator: PIFilter is the public input and
        // global service, and Rewired is visible only to it.
        Container.Bind<IInputService>().To<PIFilter>().AsSingle();
        Container.Bind<IGlobalService>().To<PIFilter>().AsSingle();

        Container.Bind<Zenject.IInitializable>().To<PIFilter>().AsSingle();
        Container.Bind<IDisposable>().To<PIFilter>().AsSingle();
        Container.Bind<Zenject.ITickable>().To<PIFilter>().AsSingle();

        Container.Bind<IInputService>().To<RewiredInputSystem>().FromPrefab(inputSystem)
            .AsSingle().WhenInjectedInto<PIFilter>();

        Container.Bind<Zenject.IInitializable>().To<RewiredInputSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<IInputMapService>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
        Container.Bind<Zenject.IInitializable>().To<InputMapSystem>().FromPrefab(inputSystem).AsSingle();
    }

    private void InitializePIEventsInput()
    {
        UnityEngine.Debug.Log(logTag + " Initialize PI Events");
        // Net events are bound only in the non-PI, single-instance path, ahead of the Babel check.
        Container.Bind<NetControllerForRewired>().AsSingle();
        Container.Bind<Zenject.IInitializable>().To<NetControllerForRewired>().AsSingle();
        Container.Bind<IDisposable>().To<NetControllerForRewired>().AsSingle();
    }

    private void InitializeScriptingEventsInput()
    {
        UnityEngine.Debug.Log(logTag + " Initialize Scripting Events");
        Container.Bind<FalseEventsControllerForRewired>().AsSingle();
        Container.Bind<Zenject.IInitializable>().To<FalseEventsControllerForRewired>().AsSingle();
        Container.Bind<IDisposable>().To<FalseEventsControllerForRewired>().AsSingle();
    }

    private void InitializaInputForSimulatorHardware()
    {
        // The controller type is taken from the product model at runtime and bound by that Type,
        // with start-up and teardown driven by the container.
        var babelControllerType = Configuration.ProductModel.BabelController;
        Container.Bind(babelControllerType).AsSingle();
        Container.Bind<Zenject.IInitializable>().To(babelControllerType).AsSingle();
        Container.Bind<IDisposable>().To(babelControllerType).AsSingle();

        var infoInitializacion = "Initialize Input For Simulator Hardware: " + babelControllerType.Name;
        UnityEngine.Debug.Log(logTag + " " + infoInitializacion);
    }
}
