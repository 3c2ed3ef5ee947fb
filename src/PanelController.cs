using MojoSharp.SmartObjects;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager.Signals;
using UnityEngine;
using Zenject;

/// <summary>
/// Base of the panels of the TM editor: shows, hides and places its panel (and the panels nested in it), and
/// gives or takes the input maps and the camera movement while the panel is being used.
/// </summary>
public class PanelController : MonoBehaviour
{
    [SerializeField]
    protected GameObject panel;
    [SerializeField]
    protected Vector2 buttonSize;

    [InjectOptional]
    protected ITrainingManagerEditorSceneService _tmSceneService;
    [InjectOptional]
    protected AddItemController _addItemController;
    [Inject]
    protected TMRuntimeDialog _runtimeDialog;
    [Inject]
    protected ILocalizationService _localization;
    [Inject]
    private IInputMapService _inputMapService;

    protected TrainingManagerEditorGlobalService _tmGlobalService;
    protected CameraEnableMovement _cameraEnableMovement;
    protected SmartObject _smartObject;

    public Transform GetPanelTransform()
    {
        return panel.transform;
    }

    public RectTransform GetPanelRectTransform()
    {
        return panel.transform as RectTransform;
    }

    public bool PanelEnabled()
    {
        return panel.activeSelf;
    }

    public void EnablePanel(bool enable)
    {
        panel.SetActive(enable);
    }

    public void TogglePanel()
    {
        EnablePanel(!PanelEnabled());
    }

    /// <summary> Shows or hides the panel and every panel nested in it </summary>
    public void EnablePanelRecursively(bool enable)
    {
        foreach (PanelController child in panel.GetComponentsInChildren<PanelController>(true))
        {
            child.EnablePanel(enable);
        }
        EnablePanel(enable);
    }

    /// <summary> Sets the camera of the canvases of the panel (world space canvases of the scene items) </summary>
    public void SetCanvasCamera(Camera camera)
    {
        foreach (Canvas canvas in GetComponentsInChildren<Canvas>(true))
        {
            canvas.worldCamera = camera;
        }
    }

    public void SetKeyboardMapEnabled(bool enabled)
    {
        _inputMapService.SetKeyboardMapEnabled(enabled);
    }

    /// <summary> Gives (true) or takes (false) the keyboard, the mouse and the camera movement to the editor </summary>
    public void SetInputMapsEnabled(bool enabled)
    {
        _inputMapService.SetKeyboardMapEnabled(enabled);
        _inputMapService.SetMouseMapEnabled(enabled);
        if (ObjectUtil.IsNotNull(_cameraEnableMovement))
        {
            _cameraEnableMovement.Fire(enabled);
        }
    }
}
