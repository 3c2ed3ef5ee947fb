// Stand-in for Rewired.Controller, Rewired.Joystick and Rewired.CustomController (Rewired): the joysticks the host
// plugs in (ReInput.Device.ConnectJoystick) and the custom controllers that the code creates, which players are given
// with AddController. A custom controller's map (the Input Manager's) gives each of its elements the action of the
// same id: the value set on an element is what that action reads for the players that have the controller.
using System.Linq;

namespace Rewired
{
    public abstract class Controller
    {
        internal Controller(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int id { get; }
        public string name { get; }
    }

    public sealed class Joystick : Controller
    {
        internal Joystick(int id, string name) : base(id, name)
        {
        }
    }

    public sealed class CustomController : Controller
    {
        internal CustomController(int id, string name) : base(id, name)
        {
        }

        public void SetButtonValueById(int elementId, bool value)
        {
            SetElementValue(elementId, value ? 1f : 0f);
        }

        public void SetAxisValueById(int elementId, float value)
        {
            SetElementValue(elementId, value);
        }

        private void SetElementValue(int elementId, float value)
        {
            foreach (var player in ReInput.players.AllPlayers.Where(p => p.controllers.HasController(this)))
            {
                player.State(elementId).Set(value);
            }
        }
    }
}
