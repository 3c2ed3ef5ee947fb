// Stand-in for Rewired.Controller and Rewired.Joystick (Rewired): the joysticks the host plugs in
// (ReInput.Device.ConnectJoystick), which players are given with AddController.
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
}
