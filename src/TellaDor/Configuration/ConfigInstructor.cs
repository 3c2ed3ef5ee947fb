/*
 * Holds a product's instructor-vehicle settings. The constructor stores the vehicle name as given
 * and turns the transmission and billboard strings into enum values once. Configuration builds
 * this object only when the product model's IsPI is true, and hands it out as IConfigInstructor.
 */
using System;
namespace TellaDor.Configuration
{
    public class ConfigInstructor : IConfigInstructor
    {
        private string _productInstructorVehicle;
        private InstructorBillboard _productInstVehicleBillboard;
        private TransmissionType _productInstVehicleTransmission;

        public ConfigInstructor(string vehicle, string transmissionType, string billboard)
        {
            _productInstructorVehicle = vehicle;

            // Enum.Parse is case-sensitive. It throws ArgumentException for a name that is not a
            // TransmissionType member, so an unknown string stops construction. Any parsed member
            // other than MANUAL is stored as AUTOMATIC.
            if((TransmissionType) Enum.Parse(typeof(TransmissionType), transmissionType) == TransmissionType.MANUAL)
            {
                _productInstVehicleTransmission = TransmissionType.MANUAL;
            }
            else
            {
                _productInstVehicleTransmission = TransmissionType.AUTOMATIC;
            }

            // The billboard string is parsed again for each test. ST, SC and SENAT are kept as
            // they are, and any other member that parses, NONE included, ends up as NONE.
            if((InstructorBillboard) Enum.Parse(typeof(InstructorBillboard), billboard) == InstructorBillboard.ST)
            {
                _productInstVehicleBillboard = InstructorBillboard.ST;
            }
            else if((InstructorBillboard) Enum.Parse(typeof(InstructorBillboard), billboard) == InstructorBillboard.SC)
            {
                _productInstVehicleBillboard = InstructorBillboard.SC;
            }
            else if((InstructorBillboard) Enum.Parse(typeof(InstructorBillboard), billboard) == InstructorBillboard.SENAT)
            {
                _productInstVehicleBillboard = InstructorBillboard.SENAT;
            }
            else 
            {
                _productInstVehicleBillboard = InstructorBillboard.NONE;
            }
        }

        public string ProductInstructorVehicle
        {
            get
            {
                return _productInstructorVehicle;
            }
        }

        /// <summary>
        /// Billboard and transmission are explicit interface members, so they can only be read
        /// through an IConfigInstructor reference.
        /// </summary>
        InstructorBillboard IConfigInstructor.ProductInstVehicleBillboard
        {
            get
            {
                return _productInstVehicleBillboard;
            }
        }

        TransmissionType IConfigInstructor.ProductInstVehicleTransmission
        {
            get
            {
                return _productInstVehicleTransmission;
            }
        }
    }
}
