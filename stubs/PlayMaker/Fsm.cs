// Stand-in for PlayMaker's Fsm and FsmState (HutongGames.PlayMaker): a state machine of states whose actions run
// while the state is active. An event with a transition in the active state (or a global transition) exits the
// state (OnExit of its actions) and enters the next (OnEnter of its actions, in order); when every action of the
// active state has finished, the state sends FINISHED. Events sent while actions run are taken after the action
// returns. The host builds an Fsm in code (its FSM assets are not in the sources) and gives it to a PlayMakerFSM.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        public FsmState()
        {
        }

        public FsmState(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public FsmStateAction[] Actions { get; set; } = new FsmStateAction[0];

        public FsmTransition[] Transitions { get; set; } = new FsmTransition[0];
    }

    public class Fsm
    {
        /// <summary>
        /// A fixed limit here; PlayMaker lets each FSM set its own maximum loop count.
        /// </summary>
        private const int MaxLoopCount = 1000;

        [NonSerialized]
        private FsmState pendingState;

        [NonSerialized]
        private bool processing;

        [NonSerialized]
        private bool finishedSent;

        [NonSerialized]
        private bool initialized;

        [NonSerialized]
        private bool stopped;

        [NonSerialized]
        private FsmState activeState;

        [NonSerialized]
        private bool started;

        public string Name { get; set; } = "FSM";

        public FsmState[] States { get; set; } = new FsmState[0];

        // Transitions taken from any state.
        public FsmTransition[] GlobalTransitions { get; set; } = new FsmTransition[0];

        // The name of the state the FSM starts in (the first state when none is given).
        public string StartState { get; set; }

        public FsmVariables Variables { get; set; } = new FsmVariables();

        // The PlayMakerFSM that was given this Fsm; a clone of it copies the Fsm for itself.
        internal PlayMakerFSM Owner { get; set; }

        internal FsmState ActiveState
        {
            get { return activeState; }
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null)
            {
                return;
            }
            if (!started)
            {
                // An event that comes after the owner woke up but before its Start starts the FSM first.
                if (!initialized || stopped || Owner == null || !Owner.isActiveAndEnabled)
                {
                    return;
                }
                Start();
            }
            if (activeState == null)
            {
                return;
            }
            var transition = FindTransition(activeState.Transitions, fsmEvent) ?? FindTransition(GlobalTransitions, fsmEvent);
            if (transition == null)
            {
                return;
            }
            var next = States.FirstOrDefault(s => s.Name == transition.ToState);
            if (next == null)
            {
                Debug.LogError(Name + ": transition " + fsmEvent.Name + " leads to a missing state " + transition.ToState, Owner);
                return;
            }
            pendingState = next;
            RunTransitions();
        }

        // Goes to the named state of a started FSM, as a transition to it does (PlayMaker's Fsm.SetState).
        public void SetState(string stateName)
        {
            var next = States.FirstOrDefault(s => s.Name == stateName);
            if (!started || next == null)
            {
                return;
            }
            pendingState = next;
            RunTransitions();
        }

        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent)
        {
            if (eventTarget == null || eventTarget.target == FsmEventTarget.EventTarget.Self)
            {
                Event(fsmEvent);
                return;
            }
            foreach (var target in TargetsOf(eventTarget))
            {
                if (target.Fsm != null)
                {
                    target.Fsm.Event(fsmEvent);
                }
            }
        }

        private List<PlayMakerFSM> TargetsOf(FsmEventTarget eventTarget)
        {
            var targets = new List<PlayMakerFSM>();
            switch (eventTarget.target)
            {
                case FsmEventTarget.EventTarget.GameObject:
                case FsmEventTarget.EventTarget.GameObjectFSM:
                    var gameObject = GetOwnerDefaultTarget(eventTarget.gameObject);
                    if (gameObject == null)
                    {
                        break;
                    }
                    var children = eventTarget.sendToChildren != null && eventTarget.sendToChildren.Value;
                    targets.AddRange(children ? gameObject.GetComponentsInChildren<PlayMakerFSM>() : gameObject.GetComponents<PlayMakerFSM>());
                    if (eventTarget.target == FsmEventTarget.EventTarget.GameObjectFSM)
                    {
                        var fsmName = eventTarget.fsmName != null ? eventTarget.fsmName.Value : "";
                        targets.RemoveAll(t => t.FsmName != fsmName);
                    }
                    break;
                case FsmEventTarget.EventTarget.FSMComponent:
                    if (eventTarget.fsmComponent != null)
                    {
                        targets.Add(eventTarget.fsmComponent);
                    }
                    break;
                case FsmEventTarget.EventTarget.BroadcastAll:
                    targets.AddRange(UnityEngine.Object.FindObjectsOfType<PlayMakerFSM>());
                    if (eventTarget.excludeSelf != null && eventTarget.excludeSelf.Value)
                    {
                        targets.RemoveAll(t => t.Fsm == this);
                    }
                    break;
            }
            return targets;
        }

        // The GameObject that an action's FsmOwnerDefault names: the FSM's owner, or the one it specifies.
        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner)
            {
                return Owner != null ? Owner.gameObject : null;
            }
            return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
        }

        private static FsmTransition FindTransition(FsmTransition[] transitions, FsmEvent fsmEvent)
        {
            return transitions == null ? null : transitions.FirstOrDefault(t => t != null && t.FsmEvent != null && t.FsmEvent.Name == fsmEvent.Name);
        }

        // Called when the owner wakes up: each action learns its FSM, then gets Awake.
        internal void Init(PlayMakerFSM owner)
        {
            Owner = owner;
            if (initialized)
            {
                return;
            }
            initialized = true;
            foreach (var action in States.SelectMany(s => s.Actions))
            {
                action.Init(this);
            }
            foreach (var action in States.SelectMany(s => s.Actions))
            {
                Call(action, a => a.Awake());
            }
        }

        internal void Start()
        {
            if (started || !initialized)
            {
                return;
            }
            started = true;
            stopped = false;
            pendingState = States.FirstOrDefault(s => s.Name == StartState) ?? States.FirstOrDefault();
            RunTransitions();
        }

        internal void Stop()
        {
            if (!started)
            {
                return;
            }
            started = false;
            stopped = true;
            pendingState = null;
            if (activeState != null)
            {
                ExitState(activeState);
                activeState = null;
            }
        }

        /// <summary>
        /// Only OnUpdate is driven; PlayMaker's Fsm also has late and fixed update passes that call
        /// OnLateUpdate and OnFixedUpdate on actions that ask for them.
        /// </summary>
        internal void Update()
        {
            if (!started || activeState == null || processing)
            {
                return;
            }
            var state = activeState;
            processing = true;
            try
            {
                foreach (var action in state.Actions)
                {
                    if (!action.Finished)
                    {
                        Call(action, a => a.OnUpdate());
                    }
                    if (pendingState != null || activeState != state)
                    {
                        break;
                    }
                }
                SendFinishedIfDone(state);
            }
            finally
            {
                processing = false;
            }
            RunTransitions();
        }

        private void RunTransitions()
        {
            if (processing)
            {
                return;
            }
            processing = true;
            try
            {
                for (var loops = 0; pendingState != null && started; loops++)
                {
                    if (loops >= MaxLoopCount)
                    {
                        Debug.LogError(Name + ": loop count exceeded " + MaxLoopCount + " transitions in one go", Owner);
                        pendingState = null;
                        break;
                    }
                    var next = pendingState;
                    pendingState = null;
                    if (activeState != null)
                    {
                        ExitState(activeState);
                    }
                    // An event sent from OnExit starts no transition.
                    pendingState = null;
                    EnterState(next);
                }
            }
            finally
            {
                processing = false;
            }
        }

        private void EnterState(FsmState state)
        {
            activeState = state;
            finishedSent = false;
            foreach (var action in state.Actions)
            {
                action.Restart();
            }
            foreach (var action in state.Actions)
            {
                action.Entered = true;
                Call(action, a => a.OnEnter());
                if (pendingState != null || activeState != state || !started)
                {
                    return;
                }
            }
            SendFinishedIfDone(state);
        }

        private void ExitState(FsmState state)
        {
            foreach (var action in state.Actions)
            {
                if (action.Entered)
                {
                    action.Entered = false;
                    Call(action, a => a.OnExit());
                    action.StopCoroutines();
                }
            }
        }

        private void SendFinishedIfDone(FsmState state)
        {
            if (!finishedSent && pendingState == null && activeState == state && state.Actions.All(a => a.Finished))
            {
                finishedSent = true;
                Event(FsmEvent.Finished);
            }
        }

        private void Call(FsmStateAction action, Action<FsmStateAction> message)
        {
            try
            {
                message(action);
            }
            catch (Exception e)
            {
                Debug.LogException(e, Owner);
            }
        }
    }
}
