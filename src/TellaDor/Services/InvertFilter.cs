using System.Linq;

namespace TellaDor.Services
{
    /// <summary>
    /// Inverts the axes whose direction is the opposite on a keyboard or joystick to the simulator's controls:
    /// their values pass through with the opposite sign.
    /// These sources do not say which axes those are: InvertedAxes holds none of them yet.
    /// </summary>
    public class InvertFilter : InputFilter
    {
        /// <summary>
        /// Empty, so every axis passes unchanged. An action id added here is inverted by every
        /// instance, since the array is static.
        /// </summary>
        private static readonly int[] InvertedAxes = { };

        public override float GetAxis(int actionAxis)
        {
            var value = base.GetAxis(actionAxis);
            // For a listed axis, 0.4 read from the decorated service is returned as -0.4.
            return InvertedAxes.Contains(actionAxis) ? -value : value;
        }
    }
}
