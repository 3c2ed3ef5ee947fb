using System;

namespace TellaDor
{
    /// <summary>
    /// Simulator exception that names the component it comes from and a code within it.
    /// </summary>
    public class SimException : Exception
    {
        public enum ErrorComponent
        {
            Common
        }

        public ErrorComponent Component { get; private set; }

        public int Code { get; private set; }

        public SimException(ErrorComponent component, int code, string message) : base(message)
        {
            Component = component;
            Code = code;
        }
    }
}
