/*
 * Per-node defaults for newly created route nodes, edited in the Unity Inspector, with tooltip
 * texts kept as constants.
 */
using System;
using UnityEngine;

[Serializable]
public class NodeDefaultSettings
{
    const string lightsTltip = "Vehicle lights enabled";
    const string backwardsTltip = "Vehicle orientation backwards";
    /// <summary>
    /// Verbatim multi-line tooltips keep their line breaks and leading indentation in the shown
    /// text.
    /// </summary>
    const string fvsTooltip =
        @"If vehicle speed is forced, 
        the forced speed value rules over all 
        the speeds or accelerations set in the node paramenters";
    const string fsTltip = "Force speed value in km/h";
    const string maxSpeedTltip =
        @"Max speed until the next node. 
        If an acceleration speed, 
        the max speed achived will be this one";
    const string accTltip = "Acceleration value in m/s2";
    const string brakeIntTltip =
        @"Brake intensisty from 0 to 10. 
        0 = no brake, 10 = maximum brake intensity. 
        This will determine the brake distance";
    const string isPassTltip =
        @"Passive nodes are only for route's trayectory.
        This take the configuration of the previus node, so that the route settings 
        are not changed for the passive node";

    [Tooltip(lightsTltip)]
    public Boolean lights;
    [Tooltip(backwardsTltip)]
    public Boolean backwards;
    [Tooltip(fvsTooltip)]
    public Boolean forceVehicleSpeed;
    [Tooltip(fsTltip)]
    public float forcedSpeedinKmh;
    [Tooltip(maxSpeedTltip)]
    public float maxSpeedInKmh;
    [Tooltip(accTltip)]
    public float accelerationInms2;
    /// <summary>
    /// Range only limits the Inspector slider; values set from code are not clamped to 0–10.
    /// </summary>
    [Tooltip(brakeIntTltip)]
    [Range(0, 10)]
    public int brakeIntensity;
    [Tooltip(isPassTltip)]
    public Boolean isPasiveNode;
}
