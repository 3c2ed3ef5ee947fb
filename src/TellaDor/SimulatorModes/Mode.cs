namespace TellaDor.SimulatorModes
{
    /// <summary>
    /// What the simulator runs as: the student's simulation, the instructor post (PI), a replay, a test
    /// scene or the training manager; Editor is the mode of design-time creators; Host is the mode the
    /// dashboard handlers (SpeedometerHandler, TachometerHandler) test to read the local vehicle.
    /// </summary>
    public enum Mode
    {
        Simulation,
        Instructor,
        Replay,
        TestScene,
        TrainingManager,
        Editor,
        Host
    }
}
