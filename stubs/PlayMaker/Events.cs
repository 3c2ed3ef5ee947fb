// Stand-in for PlayMaker's events (HutongGames.PlayMaker): FsmEvent (events are shared by name), FsmTransition
// (an event leading from a state to another), FsmEventTarget (which FSMs an action's event is sent to) and
// FsmOwnerDefault (the FSM's own GameObject or another one).
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
    public class FsmEvent
    {
        private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

        private FsmEvent(string name)
        {
            Name = name;
        }

        public static FsmEvent Finished
        {
            get { return GetFsmEvent("FINISHED"); }
        }

        public string Name { get; private set; }

        // The event of that name, made the first time it is asked for.
        public static FsmEvent GetFsmEvent(string name)
        {
            FsmEvent found;
            if (!events.TryGetValue(name, out found))
            {
                found = new FsmEvent(name);
                events[name] = found;
            }
            return found;
        }

        public static bool IsNullOrEmpty(FsmEvent fsmEvent)
        {
            return fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class FsmTransition
    {
        public FsmEvent FsmEvent { get; set; }

        public string ToState { get; set; }
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }

        public FsmGameObject GameObject { get; set; }
    }

    public class FsmEventTarget
    {
        public enum EventTarget
        {
            Self,
            GameObject,
            GameObjectFSM,
            FSMComponent,
            BroadcastAll
        }

        public EventTarget target;

        public FsmBool excludeSelf;

        public FsmOwnerDefault gameObject;

        public FsmString fsmName;

        public FsmBool sendToChildren;

        public PlayMakerFSM fsmComponent;
    }
}
