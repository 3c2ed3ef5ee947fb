namespace TellaDor.Configuration
{
    /// <summary>
    /// Other programs that must not run beside the simulator (they hold its devices). If one is running
    /// at start, the simulator installs fake input and output and warns the user with these names.
    /// </summary>
    public static class ConfigurationExternalExecutables
    {
        // BabelCalibration, the calibration tool of the Babel force-feedback device, is the only other
        // executable the sources name (GlobalInstaller asks it to close before it checks the processes).
        public static readonly string[] EXECUTABLE_NAMES = { "BabelCalibration" };
    }
}
