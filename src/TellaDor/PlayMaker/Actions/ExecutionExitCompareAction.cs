/*
 * Compares the exit cause stored in an ExerciseResultConfiguration with the cause chosen in the
 * editor, and sends Equal or Different. With EveryFrame off, the comparison runs once on enter and
 * the action finishes. With it on, it runs on enter and again on each update.
 */
using System;
using HutongGames.PlayMaker;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Exercise")]
    public class ExecutionExitCompareAction : FsmStateAction
    {
        [RequiredField]
        public FsmObject ExerciseExitCauseResult;

        public ExecutionExitCause ExitCause;
        public bool EveryFrame;

        [Tooltip("Event sent if Exit Cause is equal")]
        public FsmEvent Equal;

        [Tooltip("Event sent if Exit Cause is different")]
        public FsmEvent Different;

        public override void Reset()
        {
            ExerciseExitCauseResult = null;
            ExitCause = ExecutionExitCause.EXERCISE_DONE;
            Equal = null;
            Different = null;
        }

        public override void OnEnter()
        {
            CompareExitCause();
            if(!EveryFrame)
                Finish();
        }

        public override void OnUpdate()
        {
            CompareExitCause();
        }

        public override string ErrorCheck()
        {
            // Editor check that warns only when neither event is set; one missing event is
            // allowed, and that branch then sends nothing.
            return FsmEvent.IsNullOrEmpty(Equal) && FsmEvent.IsNullOrEmpty(Different) ? "Action sends no events!" : "";
        }

        private void CompareExitCause()
        {
            // The variable's Value must hold an ExerciseResultConfiguration; a different type
            // makes the cast throw.
            ExerciseResultConfiguration c = (ExerciseResultConfiguration)ExerciseExitCauseResult.Value;
            if (!ExitCause.Equals(c.ExerciseExitCause))
            {
                if (Different != null)
                {
                    Fsm.Event(Different);
                }
            }
            else
            {
                if (Equal != null)
                {
                    Fsm.Event(Equal);
                }
            }
        }
    }
}
