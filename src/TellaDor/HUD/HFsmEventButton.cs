using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// A HUD button that sends a PlayMaker event to the simulator FSM when it is clicked or submitted; the
    /// subclasses first pass their data to the FSM (SendData). Selecting it runs ProcessOnSelect.
    /// </summary>
    public class HFsmEventButton : HWidget, ISelectHandler, IPointerClickHandler, ISubmitHandler
    {
        public Text ButtonTitle;

        /// <summary>
        /// Event sent to the simulator FSM.
        /// </summary>
        public string fsmEventName;

        [Inject]
        private ProductFsmFactory fsmFactory;

        protected virtual void Start()
        {
            SetValues();
        }

        /// <summary>
        /// Sets the texts of the button from its serialized data.
        /// </summary>
        protected virtual void SetValues()
        {
        }

        public virtual void ProcessOnSelect()
        {
        }

        public virtual void ProcessOnClick()
        {
            var simulatorFsm = fsmFactory.CreateSimulatorFsm().GetComponent<PlayMakerFSM>();
            SendData(simulatorFsm);
            simulatorFsm.SendEvent(fsmEventName);
        }

        /// <summary>
        /// Passes the button's data to the FSM before its event.
        /// </summary>
        protected virtual void SendData(PlayMakerFSM playMakerFsm)
        {
        }

        public override void ApplyData(object data)
        {
        }

        public override void RefreshData(object data)
        {
        }

        public void OnSelect(BaseEventData eventData)
        {
            ProcessOnSelect();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ProcessOnClick();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            ProcessOnClick();
        }
    }
}
