/*
 * Base for the option panels of placed items. Zenject calls Construct to hand in the services and
 * set the canvas camera, and subclasses supply the item-specific saving, moving and deleting. A
 * click on an item reaches TryToShowOptionsPanel. That method either places the item currently
 * being added at the point under the mouse, or opens this panel by the cursor, kept on screen,
 * with the add-item menu closed and the keyboard map off.
 */
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System.Collections.Generic;
using TMPro;
using TrainingManager;
using TrainingManager.Signals;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public abstract class ItemController : PanelController
{    
    [SerializeField]
    protected MojoPanelController mojoController;
    [SerializeField]
    protected RectTransform editSubpanel;
    [SerializeField]
    protected TMP_InputField internVariable;
    [SerializeField]
    protected TextMeshProUGUI nameDisplay;

    public string InternVariable
    {
        get { return internVariable.text; }
    }

    protected IAWSCameraService cameraService;
    protected TMRuntimeMenu tmRuntimeMenu;
    private IInputService inputService;

    [Inject]
    private void Construct(ITrainingManagerEditorGlobalService tmGlobalService, IAWSCameraService cameraService, CameraEnableMovement cameraEnableMovement, TMRuntimeMenu tmRuntimeMenu, IInputService inputService)
    {
        this.cameraService = cameraService;
        this.inputService = inputService;
        // The cast yields null if the injected service is a different implementation of the
        // interface.
        _tmGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
        _cameraEnableMovement = cameraEnableMovement;
        this.tmRuntimeMenu = tmRuntimeMenu;
        SetCanvasCamera(cameraService.MainCamera.GetComponentInChildren<Camera>());
        _smartObject = GetComponent<MojoSharp.SmartObjects.SmartObject>();
    }

    public virtual void InitItem()
    {
        // A child controller is moved onto its root's position and rotation; on the root itself
        // nothing changes.
        if (gameObject.FindRootParent() != gameObject)
        {
            gameObject.transform.SetPositionAndRotation(gameObject.FindRootParent().transform.position, gameObject.FindRootParent().transform.rotation);
        }
    }

    public virtual void AddItemToXML()
    {

    }

    public virtual void DeleteItemFromXML()
    {

    }

    public virtual void ScaleItem()
    {

    }

    public void Validate()
    {
        mojoController.ValidateScriptsInTabs();
    }

    public bool IsScriptsCodeOK()
    {
        return mojoController.IsScriptsCodeOk();
    }

    public abstract void DeleteItem();

    public abstract void DeleteAndDestroyItem();

    public virtual void ShowMoveGizmo()
    {
        _tmSceneService.ShowMoveGizmo(gameObject);
    }

    public virtual void ShowRotationGizmo()
    {
        _tmSceneService.ShowRotationGizmo(gameObject);
    }

    public abstract void MoveItem();

    public abstract void RotateItem();

    public abstract void UpdateValues();

    protected void AddScriptsToRemove(List<TMScript> tmScripts)
    {
        // Each script's file name is queued with the global service.
        foreach (TMScript script in tmScripts)
        {
            _tmGlobalService.AddScriptToRemove(script.FileName);
        }
    }

    public abstract void SaveScripts();

    public abstract void ReadScripts();

    public void TryToShowOptionsPanel()
    {
        // Any open develop panel blocks both placing an item and opening options.
        if (tmRuntimeMenu.IsAnyDevelopPanelOpen())
        {
            return; 
        }
        // While an item is selected for placement, a click places it unless a gizmo is showing.
        // Only when nothing is selected does this panel register itself as the scene's options
        // panel and open.
        if (_tmSceneService.IsItemSelected())
        {
            if (!_tmSceneService.GizmoShowing)
            {
                CreateSelectedItem();
            }         
        }
        else
        { 
            _tmSceneService.ItemOptionsPanel = this;
            ShowOptionsPanel();
        }
    }

    private void ShowOptionsPanel()
    {
        Vector3 offset = CalculatePanelPosition(GetPanelTransform());
        GetPanelTransform().position = offset;
        EnablePanel(true);
        UpdateValues();
        if (_addItemController.PanelEnabled())
        {
            _addItemController.EnablePanelRecursively(false);
        }
        SetKeyboardMapEnabled(false);
    }

    private void CreateSelectedItem()
    {
        Ray ray = cameraService.MainCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        var queryTrigger = QueryTriggerInteraction.Collide;
        // Rays reach 500 units, also hit triggers, and skip layer 2, Unity's built-in Ignore
        // Raycast layer.
        if (Physics.Raycast(ray, out hit, 500f, ~(1 << 2), queryTrigger))
        {
            _tmSceneService.CreateSelectedItem(hit.point);
        }
    }

    public bool MouseOverPanel()
    {
        bool overCurrentPanel = RectTransformUtility.RectangleContainsScreenPoint(GetPanelRectTransform(), Input.mousePosition);
        bool overEditPanel = RectTransformUtility.RectangleContainsScreenPoint(editSubpanel, Input.mousePosition);
        return overCurrentPanel || overEditPanel;
    }

    private Vector3 CalculatePanelPosition(Transform panelTransform)
    {
        Vector3 panelPosition = Input.mousePosition;
        Rect panelRectangle = (panelTransform as RectTransform).rect;
        // Keeps the panel on screen starting from the mouse. At x 1800 with width 300 on a
        // 1920-wide screen it moves to 1500; at y 100 with height 250 it moves up to 350.
        if (panelPosition.x + panelRectangle.width > Screen.width)
        {
            panelPosition.x -= panelRectangle.width;
        }
        if (panelPosition.y - panelRectangle.height < 0)
        {
            panelPosition.y += panelRectangle.height;
        }
        return panelPosition;
    }

    public void CalculateSubpanelPosition(RectTransform subpanel)
    {
        if (subpanel.gameObject.activeSelf)
        {
            Vector3 parentPostion = subpanel.parent.position;
            Rect panelRectangle = GetPanelRectTransform().rect;
            // The subpanel starts to the right of the main panel. It flips left by its own width
            // when it would pass the screen edge, and moves up when it would fall below the
            // bottom.
            subpanel.localPosition = new Vector3(panelRectangle.width, 0);
            Vector3 panelPosition = subpanel.localPosition;

            if (parentPostion.x + panelRectangle.width + subpanel.rect.width > Screen.width)
            {
                panelPosition.x = -subpanel.rect.width;
            }
            if (parentPostion.y - subpanel.rect.height < 0)
            {
                RectTransform parentRectangle = subpanel.transform.parent as RectTransform;
                float parentHeight = parentRectangle.rect.height;
                panelPosition.y = subpanel.rect.height - parentHeight;
            }
            subpanel.localPosition = panelPosition;
        }
    }

    public void CopyNameToClipboard()
    {
        GUIUtility.systemCopyBuffer = InternVariable;
    }
}
