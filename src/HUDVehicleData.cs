/*
 * ScriptableObject asset that groups per-vehicle HUD settings set in the inspector. These are
 * numeric values, boolean flags and references to dashboard, panel and VR prefabs or objects. Each
 * serialized private field has a read-only getter, so readers cannot replace the values.
 */
using UnityEngine;

public class HUDVehicleData : ScriptableObject
{

    /// <summary>
    /// Defaults to 0 until it is set in the asset. No code here uses the value.
    /// </summary>
    [SerializeField]
    private int _multiplier = 0;
    public int multiplier
    {
        get { return _multiplier; }
    }

    /// <summary>
    /// Both bounds flags default to false. The explicit initializer here and the implicit default
    /// on the heat flag give the same value.
    /// </summary>
    [SerializeField]
    private bool _keepGasolineAngleInBounds = false;
    public bool keepGasolineAngleInBounds
    {
        get { return _keepGasolineAngleInBounds; }
    }

    [SerializeField]
    private bool _keepHeatAngleInBounds;
    public bool keepHeatAngleInBounds
    {
        get { return _keepHeatAngleInBounds; }
    }

    /// <summary>
    /// These are object references. They are null when they are not assigned in the asset.
    /// </summary>
    [SerializeField]
    private GameObject _vehicleDashboard;
    public GameObject vehicleDashboard
    {
        get { return _vehicleDashboard; }
    }

    [SerializeField]
    private GameObject _instructorEventsPanel;
    public GameObject instructorEventsPanel
    {
        get { return _instructorEventsPanel; }
    }

    [SerializeField]
    private GameObject _telemetryPanel;
    public GameObject telemetryPanel
    {
        get { return _telemetryPanel; }
    }

    [SerializeField]
    private int _steeringWheel;
    public int steeringWheel
    {
        get { return _steeringWheel; }
    }

    [SerializeField]
    private GameObject _pivotDashboardVR;
    public GameObject pivotDashboardVR
    {
        get { return _pivotDashboardVR; }
    }

    [SerializeField]
    private GameObject _vehicleDashboardVR;
    public GameObject vehicleDashboardVR
    {
        get { return _vehicleDashboardVR; }
    }

    [SerializeField]
    private GameObject _additionalIGPanel;
    public GameObject AdditionalIGPanel
    {
        get { return _additionalIGPanel; }
    }


    /// <summary>
    /// The property is named logear in lower case, unlike most of the getters here.
    /// </summary>
    [SerializeField]
    private bool _lOGear;
    public bool logear
    {
        get { return _lOGear; }
    }

    /// <summary>
    /// This is a plain integer index. Nothing here checks its range.
    /// </summary>
    [SerializeField]
    private int _forkMiniCameraMonitorIndex;

    public int ForkMiniCameraMonitorIndex
    {
        get { return _forkMiniCameraMonitorIndex; }
    }


    [SerializeField]
    private GameObject _inGameScreenVR;
    public GameObject InGameScreenVR
    {
        get { return _inGameScreenVR; }
    }
}
