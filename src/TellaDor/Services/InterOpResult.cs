using System;
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services.Interop
{
    /// <summary>
    /// Result of an interop operation: the server's return code and message, the error group and code
    /// the service mapped it to, and the parsed response as payload.
    /// </summary>
    public class InterOpResult : IInterOpResult
    {
        public InterOpResult(int returnCode, string message) : this(returnCode, message, false)
        {
        }

        /// <summary>
        /// ErrorGroup and ErrorCode start at 0, so a result with returnCode 0 counts as a success
        /// until the service sets an error.
        /// </summary>
        public InterOpResult(int returnCode, string message, bool hasToInterrupt)
        {
            ReturnCode = returnCode;
            Message = message;
            HasToInterrupt = hasToInterrupt;
        }

        public int ReturnCode { get; private set; }

        public string Message { get; set; }

        public bool HasToInterrupt { get; private set; }

        /// <summary>
        /// The server answered OK and the service mapped no error
        /// </summary>
        public bool Success
        {
            // All three must be zero: ReturnCode 0 with ErrorCode 2 is not a success.
            get { return ReturnCode == 0 && ErrorGroup == 0 && ErrorCode == 0; }
        }

        public Exception InnerException { get; }

        public int ErrorGroup { get; set; }

        public int ErrorCode { get; set; }

        public object PayLoad { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// The popup that shows this result, with the buttons the interop actions use (0 when it interrupts the execution, else 1)
        /// </summary>
        public PopUpData ToPopupData()
        {
            // Every call creates a new PopUpData instance.
            PopUpData popup = ScriptableObject.CreateInstance<PopUpData>();
            // A null or empty Title shows as "Error".
            popup.title = string.IsNullOrEmpty(Title) ? "Error" : Title;
            popup.message = Message;
            popup.buttons = HasToInterrupt ? 0 : 1;
            return popup;
        }
    }
}
