// Stand-in for Rewired.InputAction and Rewired.InputActionType (Rewired): the actions defined in the
// Rewired Input Manager, here added by the host (ReInput.AddAction / AddActions).
namespace Rewired
{
    public enum InputActionType
    {
        Axis = 0,
        Button = 1
    }

    public sealed class InputAction
    {
        internal InputAction(int id, string name, InputActionType type, string categoryName)
        {
            this.id = id;
            this.name = name;
            this.type = type;
            this.categoryName = categoryName;
        }

        // Not a Rewired member: the action's category, whose controller maps (the maps of that category) read it.
        internal string categoryName { get; }

        public int id { get; }
        public string name { get; }
        public InputActionType type { get; }
    }
}
