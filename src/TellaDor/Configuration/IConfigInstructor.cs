/*
 * Describes the instructor vehicle as a name, a billboard kind and a transmission type. The two
 * enums declared beside the interface supply the billboard and transmission values.
 */
using UnityEngine;

namespace TellaDor.Configuration
{
    public enum InstructorBillboard
    {
        NONE,
        ST,
        SC,
        SENAT
    }

    public enum TransmissionType
    {
        AUTOMATIC,
        MANUAL
    }

    public interface IConfigInstructor
    {
        string ProductInstructorVehicle { get; }
        InstructorBillboard ProductInstVehicleBillboard { get; }
        TransmissionType ProductInstVehicleTransmission { get; }
        
    }
}
