using TellaDor.HUD;
using TellaDor.Services;
using System;
using UnityEngine;
using Zenject;

/// <summary>
/// Input proxy for map functions domain. In this domain the system uses the
/// inputs logic assets GuiService and InputMapService
/// </summary>
public class MapSystemInput : BasicPIInputProxy {
    [Inject]
    private IInputMapService inputMapService;
    [Inject]
    private IGUIService guiService;
    /// <summary>
    /// Starts true, so the first toggle switches to the Driving layout and shows the driving
    /// locution.
    /// </summary>
    private bool _isInstructorMode = true;
    private const string instructorModeLayout = "Instructor";
    private const string menuModeLayout = "Menu";
    private const string drivingModeLayout = "Driving";
    private const string instructorModeLocution = "Locution_1488";
    private const string drivingModeLocution = "Locution_1489";
    private const int actionControlMode = 358;
    [Inject]
    private GlobalOrchestratorFromList globalOrchestrator;
    private bool _initilizeCompleted;
    private Action trafficAccident;

    protected override void Init() {
        // Handles both orders. If the orchestrator finished before Init, the completion event
        // would not fire again, so readiness is set now. Otherwise it is set when the event
        // arrives.
        if (globalOrchestrator.AreServiceInitialized) {
            InitComplete();
        } else {
            globalOrchestrator.OnInitializationComplete += InitComplete;
        }
    }

    /**Callback method for orchestrator listener after initialization service are complete*/
    private void InitComplete() {
        _initilizeCompleted = true;
    }

    /**To especific device implementation to return when a device is ready*/
    protected override bool IsReady() {
        return _initilizeCompleted;
    }

    /**Implementation to especify device inputs to attach on method*/
    protected override void Tick() {
        CheckInputAndDo(actionControlMode, ChangeSimulationMode);
    }

    private void ChangeSimulationMode() {
        // While the Menu layout is enabled, the toggle does nothing and _isInstructorMode stays
        // unchanged.
        if (inputMapService.IsLayoutEnabled(menuModeLayout)) {
            return;
        }
        // The flag flips before the layout is chosen, so the layout and the popup always reflect
        // the new mode.
        _isInstructorMode = !_isInstructorMode;
        inputMapService.SetLayoutEnabled(_isInstructorMode ? instructorModeLayout : drivingModeLayout);
        // Passes the locution key itself as the popup message, not localized text.
        NotifyChange(_isInstructorMode ? instructorModeLocution : drivingModeLocution);
    }

    /**Allow DriverControls inputs system locally show a windows popup to notify a change about the system.
     * Only important changes*/
    private void NotifyChange(string message) {
        var data = ScriptableObject.CreateInstance<PopUpData>();
        data.message = message;
        data.autoClose = true;
        data.closeAt = 1;
        data.hideScreenOnShow = false;
        guiService.ShowPopup(data, "DefaultBlockSmallPopupPrefab", POPUP_CLOSE_MODE.LAST);
    }

}
