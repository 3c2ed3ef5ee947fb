/*
 * Models gear selection as a state machine over gear states 0 to gearCount, with 0 as neutral and
 * the starting state. Full-step events move one gear up or down, and half-step events link first
 * and second gear with neutral. NextGear applies an event and passes the resulting gear to the
 * IGearbox that SetVehicle looks up. SetVehicle therefore has to run before NextGear or
 * GetCurrentGear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics
{
    [Serializable]
    public class GearboxStateMachine : IGearStateMachine, IVehicleReliant
    {
        /// <summary>
        /// Must be at least 2, because SetupNeutral reads gears[2].
        /// </summary>
        [SerializeField] private int gearCount = 5;

        private State[] gears;
        private State currentState;

        private IGearbox gearbox;

        public enum Event { MiddleDown, FullDown, MiddleUp, FullUp }

        private class State
        {
            public readonly int gear;

            private Dictionary<Event, State> transitions;

            public State(int gear)
            {
                this.gear = gear;
                transitions = new Dictionary<Event, State>();
            }

            public void AddTransition(Event e, State s)
            {
                transitions[e] = s;
            }

            /// <summary>
            /// An event with no transition keeps the current state, so NextGear then sends the same
            /// gear again.
            /// </summary>
            public State HandleEvent(Event e)
            {
                State destino;
                if (transitions.TryGetValue(e, out destino))
                    return destino;
                else
                    return this; // keep the state;
            }

            public void Dispose()
            {
                transitions.Clear();
                transitions = null;
            }
        }

        private void CreateStateMachine()
        {
            CreateGearStates();
            SetupUpshift();
            SetupDownShift();
            SetupNeutral();

            State neutral = gears[0];
            currentState = neutral;
        }

        private void CreateGearStates()
        {
            int totalGears = gearCount + 1;
            gears = new State[totalGears];

            for (int i = 0; i < totalGears; i++)
            {
                gears[i] = new State(i);
            }
        }
        private void SetupUpshift()
        {
            int totalGears = gearCount+1;
            // With gearCount 5, FullUp links 1→2 through 4→5; top gear and neutral get no FullUp
            // here.
            for(int i = 1; i < totalGears-1; ++i)
            {
                State actualState = gears[i];
                State nextGearState = gears[i + 1];
                actualState.AddTransition(Event.FullUp, nextGearState);
            }
        }
        private void SetupDownShift()
        {
            int gearFirst = 2;
            // With gearCount 5, FullDown links 5→4 through 2→1; first gear has no FullDown.
            for (int i = gearCount; i >= gearFirst; --i)
            {
                State actualState = gears[i];
                State nextGearState = gears[i - 1];
                actualState.AddTransition(Event.FullDown, nextGearState);
            }
        }
        private void SetupNeutral()
        {
           
            State neutral = gears[0];
            State firstGear = gears[1];
            State secondGear = gears[2];


            // Neutral sits between first and second: MiddleUp from first and MiddleDown from
            // second lead to it. From neutral, FullDown reaches first and FullUp reaches second.
            firstGear.AddTransition(Event.MiddleUp, neutral);
            secondGear.AddTransition(Event.MiddleDown, neutral);

            neutral.AddTransition(Event.FullDown, firstGear);
            neutral.AddTransition(Event.FullUp, secondGear);
        }

        #region MONOBEHAVIOUR_METHODS
        public int GetCurrentGear()
        {
            return currentState.gear;
        }

        public void NextGear(Event e)
        {
            currentState = currentState.HandleEvent(e);
            // The gear is passed on after every event, whether or not the state changed.
            gearbox.SetManualGear(currentState.gear);
        }
        #endregion

        public void Dispose()
        {
            // After disposal, gears is null; SetVehicle rebuilds the states.
            for (int i = 0; i < gears.Length; i++)
            {
                gears[i].Dispose();
            }
            gears = null;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            CreateStateMachine();
        }
    }
}
