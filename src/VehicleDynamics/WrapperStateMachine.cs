using System.Collections.Generic;

namespace VehicleDynamics
{
    /// <summary>
    /// A state machine of WrapperStates: the subclass creates the states and their transitions and sets the initial
    /// one; NextState follows the transition of the current state for the input (an input without a transition leaves
    /// it where it is), and CurrentValue is the value of the current state.
    /// </summary>
    public abstract class WrapperStateMachine<TValue, TInput>
    {
        protected readonly List<WrapperState<TValue, TInput>> states = new List<WrapperState<TValue, TInput>>();

        private WrapperState<TValue, TInput> currentState;

        public TValue CurrentValue => currentState.Value;

        protected WrapperStateMachine()
        {
            CreateStatesAndTransitions();
            SetInitialCurrentState();
        }

        protected abstract void CreateStatesAndTransitions();

        protected abstract void SetInitialCurrentState();

        protected void AddState(WrapperState<TValue, TInput> state)
        {
            states.Add(state);
        }

        protected void SetCurrentState(WrapperState<TValue, TInput> state)
        {
            currentState = state;
        }

        public void NextState(TInput input)
        {
            WrapperState<TValue, TInput> nextState = currentState.GetNextState(input);
            if (nextState != null)
            {
                currentState = nextState;
            }
        }
    }
}
