using System;
using System.Linq;

namespace TellaDor.Exceptions
{
    /// <summary>
    /// Superclass for all the simulator Exceptions. Used to display detailed information of the exception to the user,
    /// when the exception is an error reported from a asynchronous operation or also used internally for local exceptions
    /// too. The information of the exception must be described in a Resource, containing the details of the exception
    /// to show the following information to the user: 
    /// - Group of the exception description
    /// - Id of the exception description
    /// - Suggested message and technical message
    /// - Interrupt the execution of the simulator if necessary (severe cases of exception)
    /// </summary>
    public class SMKException : Exception
    {
        public int group;
        public string code;

        /// <summary>
        /// The int code is stored as its string form, so code 1 and code "1" produce the same key.
        /// </summary>
        public SMKException(int group, int code, string message) : base(message)
        {
            this.group = group;
            this.code = code.ToString();
        }

        public SMKException(int group, string code, string message) : base(message)
        {
            this.group = group;
            this.code = code;
        }

        /// <summary>
        /// The message becomes "&lt;type&gt;: &lt;message&gt;". This constructor sets only code.
        /// </summary>
        public SMKException(ExceptionType type, ErrorCode code, string message) : base(type + ": " + message)
        {
            this.code = code.ToString();
        }

        /// <summary>
        /// Same "group_code" format as ErrorResolver keys. Example: group 20, code "1" gives
        /// "20_1".
        /// </summary>
        public string FullErrorCode { get => group.ToString() + "_" + code; }

    }

    /// <summary>
    /// Message is overridden and ignores the base message. It is built only from the id given to
    /// the constructor.
    /// </summary>
    public class ClassDefNotFoundException : Exception
    {
        protected string id;

        public ClassDefNotFoundException(string classId)
        {
            id = classId;
        }

        public override string Message
        {
            get
            {
                return "Clase [" + id + "] no encontrada o vacia";
            }
        }
    }

    /// <summary>
    /// Reuses the base class's id field for the infraction id.
    /// </summary>
    public class InfractionIdNotValidException : ClassDefNotFoundException
    {
        public InfractionIdNotValidException(string infractionId) : base(infractionId) { }

        public override string Message
        {
            get
            {
                return "Infraction Id [" + id + "] no valido";
            }
        }
    }

    /// <summary>
    /// Same id storage as the base class; only the message text differs.
    /// </summary>
    public class DuplicatedExerciseInfractionException : ClassDefNotFoundException
    {
        public DuplicatedExerciseInfractionException(string infractionId) : base (infractionId) { }

        public override string Message
        {
            get
            {
                return "Infraction Id [" + id + "] ya esta definida";
            }
        }
    }


    /// <summary>
    /// Always group 20, code 1, so FullErrorCode is "20_1". The constructor argument is the action
    /// name.
    /// </summary>
    public class InputActionException : SMKException
    {
        public InputActionException(string message) : base(Group(), Code(), ExceptionMessage(message))
        {
        }

        private static string ExceptionMessage(string actionName)
        {
            return "Action: " + actionName + " could not be found. Make sure the action is defined in Rewired and asigned to a map. Check spelling and whether the action is button or axis";
        }

        private static int Group()
        {
            return 20;
        }

        private static int Code()
        {
            return 1;
        }
    }

}
