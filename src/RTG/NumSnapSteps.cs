/*
 * Holds a step count as signed and absolute floats and ints, plus an AbsFracSteps float; the
 * struct only stores values.
 */
namespace RTG
{
    public struct NumSnapSteps
    {
        public float FltNumSteps;
        public float AbsFltNumSteps;
        public int IntNumSteps;
        public int AbsIntNumSteps;
        public float AbsFracSteps;
    }
}
