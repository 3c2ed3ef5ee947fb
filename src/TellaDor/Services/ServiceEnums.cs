/*
 * Declares service-level enums for keyboard mode, network role, popup closing, player input
 * profiles, search method and target, and training-manager item types.
 */
namespace TellaDor.Services
{
    public enum KeyboarMode
    {
        Default = 0,
        Menu = 1,
        Driving = 2,
        Instructor = 3,
    }

    public enum NETWORK_MODE
    {
        /// <summary>
        /// UNDEFINED and NONE both equal 0, so they compare equal, and ToString on 0 may return
        /// either name.
        /// </summary>
        UNDEFINED = 0,
        NONE = 0,
        HOST = 1,
        CLIENT = 2,
    }

    public enum POPUP_CLOSE_MODE
    {
        UNDEFINED = 0,
        NONE = 0,
        LAST = 1,
        ALL = 2,
        /// <summary>
        /// PREVIOUS_POPUPS is an alias of ALL, value 2.
        /// </summary>
        PREVIOUS_POPUPS = ALL,
    }

    public enum PlayerInput
    {
        Default = 0,
        Production = 1,
        ObrirexBike = 2,
        SnowplowSim = 3,
        MaquSim = 4,
        TrainingManager = 5,
        Automotive = 6,
        AutomotiveSB = 7,
        OnlyBabel = 8,
        OnlyBabelSB = 9,
        EventsSIM = 10,
        EventsSIMSB = 11,
    }

    public enum SEARCH_METHOD
    {
        STARTS_WITH = 0,
        CONTAINS = 1,
    }

    public enum SEARCH_TYPE
    {
        TITLES = 0,
        DESCRIPTIONS = 1,
        LOCUTIONS = 2,
        GOALS = 3,
    }

    public enum TMItemType
    {
        SpawnPoint = 0,
        Asset = 1,
        LogSimAsset = 2,
        Trigger = 3,
        Indication = 4,
        Pallet = 5,
        /// <summary>
        /// None is 6, not 0, so a default TMItemType is SpawnPoint.
        /// </summary>
        None = 6,
    }
}
