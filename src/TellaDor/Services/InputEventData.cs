namespace TellaDor.Services
{
    /// <summary>
    /// What an input event carries to its subscribers (IInputService.Subscribe...): the action that
    /// changed and its value in the frame of the event
    /// </summary>
    public class InputEventData
    {
        private readonly int actionId;
        private readonly bool button;

        /// <summary>
        /// Leaves the action id at 0 and the button false.
        /// </summary>
        public InputEventData()
        {
        }

        /// <summary>
        /// Values are fixed here; one instance is shared by every callback of a launch.
        /// </summary>
        public InputEventData(int actionId, bool button)
        {
            this.actionId = actionId;
            this.button = button;
        }

        /// <summary>
        /// Id of the Rewired action of the event
        /// </summary>
        public int GetActionId()
        {
            return actionId;
        }

        /// <summary>
        /// Whether the button was held in the frame of the event
        /// </summary>
        public bool GetButton()
        {
            return button;
        }
    }
}
