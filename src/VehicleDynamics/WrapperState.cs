using System.Collections.Generic;

namespace VehicleDynamics
{
    /// <summary>
    /// A state of a WrapperStateMachine: it wraps a value and goes to another state on each input it has a transition
    /// for.
    /// </summary>
    public class WrapperState<TValue, TInput>
    {
        private readonly Dictionary<TInput, WrapperState<TValue, TInput>> transitions = new Dictionary<TInput, WrapperState<TValue, TInput>>();

        public TValue Value { get; private set; }

        public WrapperState(TValue value)
        {
            Value = value;
        }

        public void AddTransition(TInput input, WrapperState<TValue, TInput> nextState)
        {
            transitions[input] = nextState;
        }

        /// <summary>
        /// The state the input leads to, or null if the state has no transition for it.
        /// </summary>
        public WrapperState<TValue, TInput> GetNextState(TInput input)
        {
            WrapperState<TValue, TInput> nextState;
            transitions.TryGetValue(input, out nextState);
            return nextState;
        }
    }
}
