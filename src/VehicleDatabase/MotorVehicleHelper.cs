namespace VehicleDatabase
{
    /// <summary>
    /// Static info of a motor vehicle of the vehicle database.
    /// </summary>
    public class MotorVehicleHelper
    {
        private readonly DataModel.UserData userData;
        private readonly DataModel.MotorVehicle motorVehicle;

        public MotorVehicleHelper(DataModel.UserData userData, DataModel.MotorVehicle motorVehicle)
        {
            this.userData = userData;
            this.motorVehicle = motorVehicle;
        }

        public int Id
        {
            get { return motorVehicle.id; }
        }

        /// <summary>
        /// Physics, speed, rpm and dashboard settings of the motor vehicle.
        /// </summary>
        public VehicleDynamics.SerializedSettings SerializedSettings
        {
            get { return UserVehicleHelper.ReadObject<VehicleDynamics.SerializedSettings>(userData, motorVehicle, "SerializedSettings"); }
        }
    }
}
