/*
 * Declares the shared camera vocabulary: a camera-created callback delegate, the VR HUD camera
 * extension, and enums for logic cameras, layers, camera types, pivot sources, camera states and
 * training-manager camera modes.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public delegate void LogicCameraCreated();

    /// <summary>
    /// Extension for logic cameras used in VR.
    /// </summary>
    public interface IVRLogicCameraExtension
    {
        Camera VRHudCamera { get; }
        Transform HudPivot { get; }
    }

    public enum LOGIC_CAMERAS
    {
        MAIN = 0,
        PI = 1,
        PO = 2,
        DEBUG = 3,
        EXTERNAL = 4,
        PI_EXTERNAL = 5,
        PO_EXTERNAL = 6,
        PI_DRIVING_REPLAY = 7,
        PO_DRIVING_REPLAY = 8,
        VR = 9,
        OTHER = 10,
    }

    public enum LOGIC_CAMERA_LAYER_TYPE
    {
        LAYER_ENVIRONMENT = 0,
        LAYER_GLOBAL = 1,
        LAYER_PASSENGER = 2,
    }

    public enum MDCameraType
    {
        HUD = 0,
        Game = 1,
    }

    public enum PIVOT_SOURCE
    {
        LOCAL = 0,
        REMOTE = 1,
    }

    public enum TCameraLayerType
    {
        NONE = 0,
        DRIVING_SEAT = 1,
        INTERIOR = 2,
        REARVIEW_SIDES = 3,
        REARVIEW_CENTER = 4,
        EXTERNAL = 5,
        TRAFFIC = 6,
        SCENE = 7,
        HUD = 8,
        PANEL = 9,
        PI = 10,
        PO = 11,
        END = 12,
    }

    public enum TCameraState
    {
        DRIVING = 0,
        EXTERNAL = 1,
        TRAFFIC = 2,
        SCENE = 3,
        CINEMATIC = 4,
        END = 5,
    }

    public enum TmCameraModes
    {
        /// <summary>
        /// The values are powers of two (1, 2 and 4), so they can be combined as bits; for example,
        /// Mode2D | ModeOrthographic is 5. The enum carries no Flags attribute.
        /// </summary>
        Mode2D = 1,
        Mode3D = 2,
        ModeOrthographic = 4,
    }
}
