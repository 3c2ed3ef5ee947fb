namespace VehicleDynamics
{
    /// <summary>
    /// Position of the ignition key, and status of the ignition. Off, Drive and Ignite are the VPP key values
    /// (InputData.Key: -1 stops the engine, 0 keeps it as it is, 1 starts it): IgnitionController writes the status to
    /// the VPP bus as it is and reads it back, Utils.IsOff tests the key for a negative value. On is a power button
    /// that both switches on and starts (PowerEngineOnComponentInput). Accesory and Accesories are other names of
    /// Drive (the key on, the engine not started by it).
    /// </summary>
    public enum IgnitionState
    {
        Off = -1,
        Drive = 0,
        Ignite = 1,
        On = 2,
        Accesory = Drive,
        Accesories = Drive
    }
}
