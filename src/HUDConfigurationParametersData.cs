/*
 * ScriptableObject asset holding configuration values set in the inspector. Each value is a
 * serialized private field with a read-only getter, so reading code cannot reassign the fields.
 * Most entries are boolean flags. AllowableLoadTypeList holds LoadTypeId values, and
 * UserVehicleType holds one enum value. Nothing in this class links the flags to one another or
 * checks them; their meaning comes from the code that reads the asset.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using TellaDor.Services.Infraction;
using UnityEngine;

public class HUDConfigurationParametersData : ScriptableObject
{
    /// <summary>
    /// The three load-position flags are independent booleans and default to false until they are
    /// ticked in the asset.
    /// </summary>
    [SerializeField]
    private bool _longitudinalLoadPosition;

    public bool LongitudinalLoadPosition
    {
        get
        {
            return _longitudinalLoadPosition;
        }
    }

    [SerializeField]
    private bool _verticalLoadPosition;

    public bool VerticalLoadPosition
    {
        get
        {
            return _verticalLoadPosition;
        }
    }

    [SerializeField]
    private bool _lateralLoadPosition;

    public bool LateralLoadPosition
    {
        get
        {
            return _lateralLoadPosition;
        }
    }

    /// <summary>
    /// This flag and AllowableLoadTypeList below are separate serialized values. Nothing here keeps
    /// the list in step with the flag.
    /// </summary>
    [SerializeField]
    private bool _allowableLoadType;

    public bool AllowableLoadType
    {
        get
        {
            return _allowableLoadType;
        }
    }

    [SerializeField]
    private List<LoadTypeId> _allowableLoadTypeList;

    /// <summary>
    /// The getter returns the serialized list instance itself. Callers can therefore change its
    /// contents, and those changes affect every reader of this asset.
    /// </summary>
    public List<LoadTypeId> AllowableLoadTypeList
    {
        get
        {
            return _allowableLoadTypeList;
        }
    }

    [SerializeField]
    private bool _allowableLoadViscosity;

    public bool AllowableLoadViscosity
    {
        get
        {
            return _allowableLoadViscosity;
        }
    }

    [SerializeField]
    private bool _allowablePILoadCategory;

    public bool AllowablePILoadCategory
    {
        get
        {
            return _allowablePILoadCategory;
        }
    }

    /// <summary>
    /// The on-board device flags that follow are plain booleans that default to false. No code in
    /// this class reads them.
    /// </summary>
    [SerializeField]
    private bool _speedLimiterOnBoard;

    public bool SpeedLimiterOnBoard
    {
        get
        {
            return _speedLimiterOnBoard;
        }
    }

    [SerializeField]
    private bool _cruiseSpeedOnBoard;

    public bool CruiseSpeedOnBoard
    {
        get
        {
            return _cruiseSpeedOnBoard;
        }
    }

    [SerializeField]
    private bool _blindSpotOnBoard;

    public bool BlindSpotOnBoard
    {
        get
        {
            return _blindSpotOnBoard;
        }
    }

    [SerializeField]
    private bool _parkingSensorOnBoard;

    public bool ParkingSensorOnBoard
    {
        get
        {
            return _parkingSensorOnBoard;
        }
    }

    [SerializeField]
    private bool _brakeAssistantDevice;

    public bool BrakeAssistantDevice
    {
        get
        {
            return _brakeAssistantDevice;
        }
    }

    /// <summary>
    /// Snow thickness and chains are stored only as availability flags; no amounts are stored.
    /// </summary>
    [SerializeField]
    private bool _snowThickness;

    public bool SnowThickness
    {
        get
        {
            return _snowThickness;
        }
    }

    [SerializeField]
    private bool _availableChains;

    public bool AvailableChains
    {
        get
        {
            return _availableChains;
        }
    }

    [SerializeField]
    private UserVehicleType _userVehicleType;

    /// <summary>
    /// The property shares its name with its enum type, so inside this class the name can refer to
    /// either, depending on context.
    /// </summary>
    public UserVehicleType UserVehicleType
    {
        get
        {
            return _userVehicleType;
        }
    }

    [SerializeField]
    private bool _windDirection;

    public bool WindDirection
    {
        get
        {
            return _windDirection;
        }
    }

    [SerializeField]
    private bool _windIntensity;

    public bool WindIntensity
    {
        get
        {
            return _windIntensity;
        }
    }

    /// <summary>
    /// The ABS, ASR and ESP flags are stored separately. Enabling one does not imply any other.
    /// </summary>
    [SerializeField]
    private bool _aBS;

    public bool ABS
    {
        get
        {
            return _aBS;
        }
    }

    [SerializeField]
    private bool _aSR;

    public bool ASR
    {
        get
        {
            return _aSR;
        }
    }

    [SerializeField]
    private bool _eSP;

    public bool ESP
    {
        get
        {
            return _eSP;
        }
    }

    [SerializeField]
    private bool _inclinometer;

    public bool Inclinometer
    {
        get
        {
            return _inclinometer;
        }
    }

    [SerializeField]
    private bool _isAdaptedForHandicapped;

    public bool IsAdaptedForHandicapped
    {
        get
        {
            return _isAdaptedForHandicapped;
        }
    }
}
