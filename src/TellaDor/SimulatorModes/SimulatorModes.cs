/*
 * Records the simulator's current Mode and answers, through five predicates, whether it equals one
 * particular value.
 */
namespace TellaDor.SimulatorModes
{
    public class SimulatorModes : ISimulatorModes
    {


        /// <summary>
        /// Any caller may set it, and every Is… method reads it at call time, so a change shows at
        /// once.
        /// </summary>
        public Mode Mode { get; set; }

        public bool IsSimulationMode()
        {
            return this.Mode == Mode.Simulation;
        }

        public bool IsInstructorMode()
        {
            return this.Mode == Mode.Instructor;
        }
        public bool IsReplayMode()
        {
            return this.Mode == Mode.Replay;
        }

        public bool IsTestSceneMode()
        {
            return this.Mode == Mode.TestScene;
        }

        public bool IsTrainingManagerMode()
        {
            return this.Mode == Mode.TrainingManager;
        }



    }
}
