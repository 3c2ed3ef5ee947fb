using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using TellaDor.Services.HardwareService;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityEngine.XR;
using Zenject;

/// <summary>
/// The GUI service of the simulator. It keeps the HUD monitors (one canvas per HUD position of the product),
/// the screens (a trigger names a screen reference, whose prefabs a ProxyScreen shows together) and the stack
/// of popups (a key names a popup prefab, shown through a ProxyPopup); it shows and hides them, passes the HUD
/// messages to the current screen, and creates the HUD prefabs and elements, with the container of the scene
/// GUI while one is subscribed (the screens made with it go when it unsubscribes). A HUD prefab that is not in
/// Resources is logged, and an empty object with the component that its callers expect stands in for it.
/// The concrete services give the UI root and report their initialization and GUI event messages.
/// </summary>
public abstract class AbstractStateMachineGUIService : MonoBehaviour, IGUIService
{
    [SerializeField]
    private List<ScreenReference> screenReferences = new List<ScreenReference>();

    [SerializeField]
    private List<ResourceReference> popupReferences = new List<ResourceReference>();

    [SerializeField]
    private string defaultPopupKey = "DefaultBlockPopupPrefab";

    [Inject]
    protected IEventHUB _eventHUB;

    [Inject]
    protected IConfiguration _configuration;

    [Inject]
    private DiContainer container;

    [Inject]
    private IGlobalCameraService globalCameraService;

    [Inject]
    private IHardwareService hardwareService;

    [Inject]
    private IBundleService bundleService;

    [Inject(Id = "typeHudElements")]
    private List<Param> typeHudElements;

    protected bool _IsServiceReady;
    protected List<HUDMonitor> Monitors = new List<HUDMonitor>();
    protected HUDMonitor m_MainMonitor;

    private readonly Dictionary<string, string> hudElementPrefabs = new Dictionary<string, string>();
    private readonly Dictionary<string, ProxyScreen> screens = new Dictionary<string, ProxyScreen>();
    private readonly List<string> sceneScreens = new List<string>();
    private readonly Stack<IPopupPanel> popups = new Stack<IPopupPanel>();
    private readonly Dictionary<string, SMKSpriteAtlasManager> atlasManagers = new Dictionary<string, SMKSpriteAtlasManager>();
    private ISceneGUIService sceneGUIService;
    private Func<string, bool> screenSignalCallback;
    private IHUDMessage lastMessage;
    private bool messagePending;

    public abstract event ServiceReady OnServiceReady;
    public abstract event ServiceInitializationFailed OnServiceFailed;

    protected string logTag { get { return GetType().Name; } }

    public string ServiceName { get { return GetType().ToString(); } }

    public bool IsServiceReady { get { return _IsServiceReady; } }

    public IEventHUB EventHUB { get { return _eventHUB; } }

    public List<HUDMonitor> GetMonitors { get { return Monitors; } }

    public IHScreen CurrentScreen { get; protected set; }

    public bool IsVRActive { get { return hardwareService.IsVRActiveAndConnected(); } }

    // While a scene GUI is subscribed, the HUD is made with the scene's container (its services).
    private DiContainer Container { get { return sceneGUIService != null ? sceneGUIService.Container : container; } }

    public abstract GameObject GetUIRoot();

    public abstract void NotifyEventMessage(IGUIServiceMessage guiMessage);

    protected abstract void InitializationCallback(bool result, int groupCode, int errorCode, string resultMessage);

    #region Initialization

    public void GlobalInitialization()
    {
        Initialize(InitializationCallback);
    }

    public void Initialize(Action<bool, int, int, string> callback)
    {
        DontDestroyOnLoad(gameObject);

        try
        {
            hudElementPrefabs.Clear();
            foreach (var param in typeHudElements)
            {
                hudElementPrefabs.Add(param.key, param.value);
            }
        }
        catch (Exception e)
        {
            callback(false, ErrorCodes.GROUP_GUI, ErrorCodes.CODE_GUI_ERR_CACHE_TYPE_HUDELEMENTS, "Error caching the HUD element types: " + e.Message);
            return;
        }

        CreateMonitors();
        Debug.Log(logTag + " " + Monitors.Count + " HUD monitors, " + hudElementPrefabs.Count + " HUD element types");

        callback(true, ErrorCodes.GROUP_NO_ERROR, ErrorCodes.CODE_NO_ERROR, string.Empty);
    }

    // One monitor per HUD position of the product (HudScreenConfiguration in Resources), side by side, each on
    // the display of its position once the camera service has set the displays up.
    private void CreateMonitors()
    {
        var configurationName = XRSettings.enabled
            ? _configuration.ProductModel.HudPositionConfigurationVR
            : _configuration.ProductModel.HudPositionConfiguration;
        var hudConfiguration = Resources.Load<HudScreenConfiguration>(configurationName);
        var positions = new List<ScreenConfiguration.ScreenPosition> { ScreenConfiguration.ScreenPosition.Main };
        if (hudConfiguration != null)
        {
            positions = hudConfiguration.hudPositions;
        }
        else
        {
            Debug.LogError(logTag + " HUD positions [" + configurationName + "] not found: one monitor on the main screen");
        }

        var x = 0f;
        for (var i = 0; i < positions.Count; i++)
        {
            var monitorObject = new GameObject(string.Format("HUDMonitor_{0}_{1}", i, positions[i]));
            monitorObject.transform.SetParent(GetUIRoot().transform, false);
            var canvas = monitorObject.AddComponent<Canvas>();
            var monitor = monitorObject.AddComponent<HUDMonitor>();
            monitor.Initialize(new Vector3(x, 0f, 0f));
            if (globalCameraService.IsServiceReady)
            {
                globalCameraService.SetDisplay(canvas, positions[i]);
                x += globalCameraService.Width(positions[i]);
            }
            Monitors.Add(monitor);
        }

        m_MainMonitor = Monitors[Mathf.Min(_configuration.ProductModel.ProductHudMonitorIndexScreen, Monitors.Count - 1)];
    }

    #endregion

    #region Monitors

    public void EnableMonitors(bool enable)
    {
        foreach (var monitor in Monitors)
        {
            monitor.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// Hangs a screen or a popup from the monitor of that index; an index out of the monitors (-1: no monitor of
    /// its own) leaves it where it was made, on the main monitor.
    /// </summary>
    public static void PositionateInMonitor(Transform element, int monitorIndex, List<HUDMonitor> monitors)
    {
        if (monitorIndex < 0 || monitorIndex >= monitors.Count)
        {
            return;
        }
        element.SetParent(monitors[monitorIndex].transform, false);
    }

    #endregion

    #region Screens

    public void ChangeScreen(string trigger)
    {
        ChangeScreen(trigger, null, null);
    }

    public void ChangeScreen(string trigger, object screenData)
    {
        ChangeScreen(trigger, screenData, null);
    }

    /// <summary>
    /// Goes to the screen that the trigger names: the current screen is hidden (unless it is static) and the new
    /// one is created if needed, placed on its monitors and shown with the data; a message that no screen could
    /// show yet is shown on it. The signal callback gets the popup signals while the screen is current.
    /// </summary>
    public void ChangeScreen(string trigger, object screenData, Func<string, bool> signalCallback)
    {
        var reference = screenReferences.Find(s => s.id == trigger);
        if (reference == null)
        {
            Debug.LogError(logTag + " Screen [" + trigger + "] not defined");
            return;
        }

        ProxyScreen screen;
        if (!screens.TryGetValue(trigger, out screen))
        {
            screen = new ProxyScreen(this, reference.prefabPath);
            screens.Add(trigger, screen);
            if (sceneGUIService != null)
            {
                sceneScreens.Add(trigger);
            }
        }

        if (CurrentScreen != null && CurrentScreen != screen && !CurrentScreen.StaticScreen)
        {
            CurrentScreen.HideScreen();
        }

        Debug.Log(logTag + " Screen [" + trigger + "]");
        CurrentScreen = screen;
        screenSignalCallback = signalCallback;
        screen.InitializeScreen();
        screen.Positionate(Monitors);
        screen.ShowScreen(screenData);

        if (messagePending)
        {
            ShowMessage(lastMessage);
        }
    }

    public void HideAllScreens()
    {
        foreach (var screen in screens.Values)
        {
            screen.HideScreen();
        }
        CurrentScreen = null;
        screenSignalCallback = null;
    }

    public GameObject CreateScreen(string prefabName)
    {
        return InstantiateHUDPrefab(prefabName, m_MainMonitor.transform, typeof(MissingArtScreen));
    }

    public GameObject CreatePrefab(string prefabName)
    {
        return InstantiateHUDPrefab(prefabName, m_MainMonitor.transform, typeof(SimplePopup));
    }

    /// <summary>
    /// Creates under the parent the HUD element that typeHudElements maps to the data type. The prefab of an
    /// element is named after its widget type, which stands in for a missing prefab.
    /// </summary>
    public HWidget CreateHUDElement(string type, GameObject parent)
    {
        string prefabName;
        if (!hudElementPrefabs.TryGetValue(type, out prefabName))
        {
            throw new HUDElementCreationException(string.Format("[{0}/{1}] No HUD element prefab defined for type [{2}]",
                ErrorCodes.GROUP_GUI, ErrorCodes.CODE_TYPE_PREFAB_NOT_DEFINED, type));
        }

        var widgetType = Type.GetType(prefabName);
        if (Resources.Load<GameObject>(prefabName) == null && (widgetType == null || !typeof(HWidget).IsAssignableFrom(widgetType)))
        {
            throw new HUDElementCreationException(string.Format("HUD element prefab [{0}] for type [{1}] not found", prefabName, type));
        }
        return InstantiateHUDPrefab(prefabName, parent.transform, typeof(Button), widgetType).GetComponent<HWidget>();
    }

    /// <summary>
    /// The screens made with the last scene's container (its services) go with it.
    /// </summary>
    public void SubscribeSceneGUI(ISceneGUIService sceneGuiService)
    {
        foreach (var trigger in sceneScreens)
        {
            foreach (var screen in screens[trigger].screens)
            {
                Destroy(screen.gameObject);
            }
            if (CurrentScreen == screens[trigger])
            {
                CurrentScreen = null;
            }
            screens.Remove(trigger);
        }
        sceneScreens.Clear();
        sceneGUIService = sceneGuiService;
    }

    private GameObject InstantiateHUDPrefab(string prefabName, Transform parent, params Type[] standInComponents)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        GameObject instance;
        if (prefab != null)
        {
            instance = Container.InstantiatePrefab(prefab);
            instance.transform.SetParent(parent, false);
            return instance;
        }

        Debug.LogError(logTag + " HUD prefab [" + prefabName + "] not found: an empty object stands in for it");
        instance = new GameObject(prefabName);
        instance.transform.SetParent(parent, false);
        foreach (var component in standInComponents)
        {
            Container.InstantiateComponent(component, instance);
        }
        return instance;
    }

    // Stands in for a screen prefab that is not in Resources.
    private sealed class MissingArtScreen : AbstractHScreen
    {
    }

    #endregion

    #region Messages

    /// <summary>
    /// Shows the message on the current screen; with no screen that shows messages, it waits for the next screen.
    /// </summary>
    public void ShowMessage(IHUDMessage message)
    {
        lastMessage = message;
        var messagesScreen = CurrentScreen as ICanShowMessages;
        messagePending = messagesScreen == null;
        if (messagePending)
        {
            Debug.Log(logTag + " Message [" + message.message + "] waits for a screen");
            return;
        }
        messagesScreen.ShowMessage(message);
    }

    public void ShowMessage(string message)
    {
        ShowMessage(new BasicMessageData(message));
    }

    public void ShowMessage()
    {
        if (lastMessage != null)
        {
            ShowMessage(lastMessage);
        }
    }

    public void HideMessage()
    {
        lastMessage = null;
        messagePending = false;
        var messagesScreen = CurrentScreen as ICanShowMessages;
        if (messagesScreen != null)
        {
            messagesScreen.HideMessage();
        }
    }

    public void HideMessage(IHUDMessage message)
    {
        if (lastMessage == message)
        {
            lastMessage = null;
            messagePending = false;
        }
        var messagesScreen = CurrentScreen as ICanShowMessages;
        if (messagesScreen != null)
        {
            messagesScreen.HideMessage(message);
        }
    }

    #endregion

    #region Popups

    public IPopupPanel ShowPopup(IPopupData data)
    {
        return ShowPopup(data, defaultPopupKey, null, POPUP_CLOSE_MODE.NONE);
    }

    public IPopupPanel ShowPopup(IPopupData data, string prefabKey)
    {
        return ShowPopup(data, prefabKey, null, POPUP_CLOSE_MODE.NONE);
    }

    public IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback)
    {
        return ShowPopup(data, defaultPopupKey, signalCallback, POPUP_CLOSE_MODE.NONE);
    }

    public IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback)
    {
        return ShowPopup(data, prefabKey, signalCallback, POPUP_CLOSE_MODE.NONE);
    }

    public IPopupPanel ShowPopup(IPopupData data, POPUP_CLOSE_MODE closeStackedPopups)
    {
        return ShowPopup(data, defaultPopupKey, null, closeStackedPopups);
    }

    public IPopupPanel ShowPopup(IPopupData data, string prefabKey, POPUP_CLOSE_MODE closeStackedPopups)
    {
        return ShowPopup(data, prefabKey, null, closeStackedPopups);
    }

    public IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups)
    {
        return ShowPopup(data, defaultPopupKey, signalCallback, closeStackedPopups);
    }

    /// <summary>
    /// Stacks a popup of the prefab that the key names (a popup reference, or else the key as prefab path) over
    /// the previous popup, or over the current screen when the data asks to hide it; it goes on the main monitor
    /// or on the monitor of the data.
    /// </summary>
    public IPopupPanel ShowPopup(IPopupData data, string prefabKey, Func<string, bool> signalCallback, POPUP_CLOSE_MODE closeStackedPopups)
    {
        if (closeStackedPopups == POPUP_CLOSE_MODE.LAST)
        {
            CloseLastPopup();
        }
        else if (closeStackedPopups == POPUP_CLOSE_MODE.ALL)
        {
            CloseAllPopups();
        }

        if (popups.Count > 0)
        {
            popups.Peek().GoBack();
        }
        else if (data.hideScreenOnShow && CurrentScreen != null)
        {
            CurrentScreen.GoBack();
        }

        var reference = popupReferences.Find(r => r.id == prefabKey);
        var popup = new ProxyPopup(this, reference != null ? reference.prefabPath : prefabKey);
        if (!data.defaultMonitor)
        {
            PositionateInMonitor(((Component)popup.popupPanel).transform, data.numMonitorContainer, Monitors);
        }
        popups.Push(popup);

        Debug.Log(logTag + " Popup [" + prefabKey + "] " + data.title + ": " + data.message);
        popup.Show(data, signalCallback);
        return popup;
    }

    public IPopupPanel ShowConfigurationNoAvailablePopup()
    {
        var data = ScriptableObject.CreateInstance<PopUpData>();
        data.title = "hud_not_available_title";
        data.message = "hud_configuration_not_available";
        data.buttons = (int)BUTTON_FLAGS.FLAG_ACCEPT;
        return ShowPopup(data, POPUP_CLOSE_MODE.ALL);
    }

    public void CloseLastPopup()
    {
        if (popups.Count == 0)
        {
            return;
        }

        popups.Pop().Close();
        if (popups.Count > 0)
        {
            popups.Peek().GoFront();
        }
        else if (CurrentScreen != null)
        {
            CurrentScreen.GoFront();
        }
    }

    public void CloseAllPopups()
    {
        while (popups.Count > 0)
        {
            popups.Pop().Close();
        }
        if (CurrentScreen != null)
        {
            CurrentScreen.GoFront();
        }
    }

    /// <summary>
    /// A popup signal (of its buttons, or of its time-out) closes the last popup and goes to the signal callback
    /// of the current screen; unless the callback keeps it, a signal that names a screen goes to that screen.
    /// </summary>
    public void EvaluatePopupSignal(string trigger)
    {
        CloseLastPopup();
        if (screenSignalCallback != null && !screenSignalCallback(trigger))
        {
            return;
        }
        if (screenReferences.Exists(s => s.id == trigger))
        {
            ChangeScreen(trigger);
        }
    }

    #endregion

    #region Resources

    public SpriteAtlas GetSpriteAtlas(string keyName, Action<UnityEngine.Object> onAtlasReady)
    {
        SMKSpriteAtlasManager atlasManager;
        if (!atlasManagers.TryGetValue(keyName, out atlasManager))
        {
            atlasManager = new SMKSpriteAtlasManager(bundleService);
            atlasManagers.Add(keyName, atlasManager);
        }
        return atlasManager.GetSpriteAtlas(keyName, onAtlasReady);
    }

    /// <summary>
    /// No animation definitions are configured here: it answers null.
    /// </summary>
    public IAnimDefinition GetAnimationDefinition(string name)
    {
        Debug.LogWarning(logTag + " Animation definition [" + name + "] not defined");
        return null;
    }

    #endregion

    // For the concrete services that release resources when the HUD goes off.
    protected virtual void OnDisable()
    {
    }

    /// <summary>
    /// Drops the references to the HUD.
    /// </summary>
    public virtual void Dispose()
    {
        popups.Clear();
        screens.Clear();
        sceneScreens.Clear();
        atlasManagers.Clear();
        sceneGUIService = null;
        CurrentScreen = null;
    }
}
