using System.ComponentModel;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Infraction category
    /// </summary>
    public enum Category
    {
        Security = 0,
        Efficiency = 1,
        // The rule infractions of the licence exam, which the HUD shows apart from the praxis ones.
        Norma = 2,
        /// <summary>
        /// EXAM equals Norma (2). A switch cannot list both as cases.
        /// </summary>
        EXAM = Norma
    }

    /// <summary>
    /// Infraction type of the user vehicle
    /// </summary>
    public enum UserVehicleType
    {
        Light,
        Medium,
        Heavy
    }

    /// <summary>
    /// FSM for egates
    /// </summary>
    internal enum EgateStatus
    {
        /// <summary>
        /// Implicit values run Out 0, Entering 1, Exiting 2, so default(EgateStatus) is Out.
        /// </summary>
        Out, Entering, Exiting
    }
}
