// Stand-in for PlayMaker's FsmStateAction (HutongGames.PlayMaker): the base of an action of an FSM state. The
// FSM calls Awake once when its owner wakes up, OnEnter when the state is entered, OnUpdate every frame until
// the action calls Finish, and OnExit when the state is left. Coroutines it starts run on the FSM's owner and
// stop when the state is left.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        [NonSerialized]
        private readonly List<Coroutine> coroutines = new List<Coroutine>();

        [NonSerialized]
        private Fsm fsm;

        [NonSerialized]
        private bool finished;

        [NonSerialized]
        internal bool Entered;

        public Fsm Fsm
        {
            get { return fsm; }
        }

        public GameObject Owner
        {
            get { return fsm != null && fsm.Owner != null ? fsm.Owner.gameObject : null; }
        }

        public bool Finished
        {
            get { return finished; }
        }

        public virtual void Reset()
        {
        }

        public virtual void Awake()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        // The editor's check of the action's settings: an error text, or null when there is none.
        public virtual string ErrorCheck()
        {
            return null;
        }

        public void Finish()
        {
            finished = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = fsm.Owner.StartCoroutine(routine);
            if (coroutine != null)
            {
                coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && fsm != null && fsm.Owner != null)
            {
                fsm.Owner.StopCoroutine(routine);
                coroutines.Remove(routine);
            }
        }

        internal void Init(Fsm owner)
        {
            fsm = owner;
        }

        internal void Restart()
        {
            finished = false;
        }

        internal void StopCoroutines()
        {
            foreach (var coroutine in coroutines)
            {
                if (fsm.Owner != null)
                {
                    fsm.Owner.StopCoroutine(coroutine);
                }
            }
            coroutines.Clear();
        }
    }
}
