// Stand-in for UnityEngine.EventSystems.EventSystem, UIBehaviour and StandaloneInputModule (Unity UI): the
// event system keeps the selected object and sends OnDeselect/OnSelect to its handlers, as Unity does.
// No input module reads devices here: the host or a test calls the handlers (OnPointerClick, OnMove, ...).
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        private GameObject selectedValue;
        internal bool alreadySelecting;

        // The first enabled event system, as in Unity.
        public static EventSystem current
        {
            get { return systems.Count > 0 ? systems[0] : null; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selectedValue; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (alreadySelecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            alreadySelecting = true;
            try
            {
                if (selected == selectedValue)
                {
                    return;
                }
                var eventData = new BaseEventData(this);
                Execute<IDeselectHandler>(selectedValue, h => h.OnDeselect(eventData));
                selectedValue = selected;
                Execute<ISelectHandler>(selected, h => h.OnSelect(eventData));
            }
            finally
            {
                alreadySelecting = false;
            }
        }

        protected override void OnEnable()
        {
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
        }

        // Sends an event to the handlers of target, as Unity's ExecuteEvents does: to each component of the
        // object that implements the handler and is active and enabled.
        internal static void Execute<T>(GameObject target, Action<T> call) where T : IEventSystemHandler
        {
            if (target == null)
            {
                return;
            }
            foreach (var handler in target.GetComponents<T>())
            {
                var behaviour = handler as Behaviour;
                if (behaviour == null || behaviour.isActiveAndEnabled)
                {
                    call(handler);
                }
            }
        }
    }

    public class StandaloneInputModule : UIBehaviour
    {
    }
}
