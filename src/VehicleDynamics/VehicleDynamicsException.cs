/*
 * Exception type for vehicle dynamics errors, offering the standard message, inner-exception and
 * serialization constructors that pass straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace VehicleDynamics
{
    public class VehicleDynamicsException : Exception
    {
        public VehicleDynamicsException()
        {
        }

        public VehicleDynamicsException(string message)
            : base(message)
        {
        }

        public VehicleDynamicsException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Used when the exception is deserialized.
        /// </summary>
        protected VehicleDynamicsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
