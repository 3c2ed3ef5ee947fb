// Stand-in for the PlayMaker namespaces HutongGames.Utility and HutongGames.PlayMaker.Actions. src/ names them in
// `using` lines and calls nothing in them; HutongGames.Utility holds only an empty internal class that makes the
// namespace exist. HutongGames.PlayMaker.Actions holds PlayMaker's own actions that the FSMs the host builds use (Send Event,
// Activate Game Object, Call Method, Wait, Bool Test, Load Level, Application Quit).
namespace HutongGames.Utility
{
    internal static class Namespace
    {
    }
}

namespace HutongGames.PlayMaker.Actions
{
    // PlayMaker's Send Event: sends an event to the FSMs of its target, then finishes.
    public class SendEvent : FsmStateAction
    {
        public FsmEventTarget eventTarget;

        public FsmEvent sendEvent;

        public override void OnEnter()
        {
            Fsm.Event(eventTarget, sendEvent);
            Finish();
        }
    }

    // PlayMaker's Activate Game Object: activates or deactivates its GameObject (the owner or the one it
    // specifies), then finishes.
    public class ActivateGameObject : FsmStateAction
    {
        public FsmOwnerDefault gameObject;

        public FsmBool activate;

        public override void OnEnter()
        {
            var target = Fsm.GetOwnerDefaultTarget(gameObject);
            if (target != null)
            {
                target.SetActive(activate.Value);
            }
            Finish();
        }
    }

    // PlayMaker's Call Method: calls a method of its behaviour by name with its parameters, then finishes.
    public class CallMethod : FsmStateAction
    {
        public FsmObject behaviour;

        public FsmString methodName;

        public FsmVar[] parameters = new FsmVar[0];

        public override void OnEnter()
        {
            var target = behaviour.Value;
            var arguments = System.Array.ConvertAll(parameters, p => p.GetValue());
            var method = target == null ? null : target.GetType().GetMethod(methodName.Value, System.Array.ConvertAll(arguments, a => a.GetType()));
            if (method == null)
            {
                UnityEngine.Debug.LogError("CallMethod: no method " + methodName.Value + " on " + target);
            }
            else
            {
                try
                {
                    method.Invoke(target, arguments);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
            Finish();
        }
    }

    // PlayMaker's Wait: waits its time in seconds (game time), then finishes and sends its finish event if it has one.
    public class Wait : FsmStateAction
    {
        public FsmFloat time;

        public FsmEvent finishEvent;

        private float startTime;

        public override void OnEnter()
        {
            startTime = UnityEngine.Time.time;
        }

        public override void OnUpdate()
        {
            if (UnityEngine.Time.time - startTime >= time.Value)
            {
                Finish();
                if (finishEvent != null)
                {
                    Fsm.Event(finishEvent);
                }
            }
        }
    }

    // PlayMaker's Load Level (not async): loads its scene, alone or beside the loaded ones, then sends its loaded
    // event if it has one and finishes.
    public class LoadLevel : FsmStateAction
    {
        public FsmString levelName;

        public bool additive;

        public FsmEvent loadedEvent;

        public override void OnEnter()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(levelName.Value, additive ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single);
            if (loadedEvent != null)
            {
                Fsm.Event(loadedEvent);
            }
            Finish();
        }
    }

    // PlayMaker's Bool Test: sends isTrue or isFalse after the value of its variable, once or every frame.
    public class BoolTest : FsmStateAction
    {
        public FsmBool boolVariable;

        public FsmEvent isTrue;

        public FsmEvent isFalse;

        public bool everyFrame;

        public override void OnEnter()
        {
            Fsm.Event(boolVariable.Value ? isTrue : isFalse);
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            Fsm.Event(boolVariable.Value ? isTrue : isFalse);
        }
    }

    // PlayMaker's Application Quit: quits the player, then finishes.
    public class ApplicationQuit : FsmStateAction
    {
        public override void OnEnter()
        {
            UnityEngine.Application.Quit();
            Finish();
        }
    }
}
