namespace VehicleDynamics
{
    /// <summary>
    /// How a motor vehicle is propelled, as its serialized settings say.
    /// </summary>
    public enum PropulsionType
    {
    }
}
