using System;
using TellaDor.HUD;

namespace TellaDor.Services {
    /// <summary>
    /// Delegate type for OnInteropResult. Every interop operation returns void and reports its
    /// outcome through this delegate.
    /// </summary>
    public delegate void InteropOperationResult(Interop.IInterOpResult result);

    /// <summary>
    /// Handles communication between apps and a Data Vault (HID+, Socrates app)
    /// </summary>
    public interface IInteropService: IGlobalService, System.IDisposable {

			/// <summary>
			/// Executes a check.
			/// </summary>
			/// <remarks>
			/// Posiponed feature
			/// </remarks>
			void CheckSystem();

			/// <summary>
			/// Executes the initial login and then calls Login
			/// </summary>
			void InitialLogin();

			/// <summary>
			/// Executes a login
			/// </summary>
			/// <remarks>
			/// Note that active session allows for login to make an update in the database.
			/// Take this into account before executing a login
			/// </remarks>
			void Login();

			/// <summary>
			/// Executes a logout
			/// </summary>
			/// <remarks>
			/// Note that active session allows for logout to make an update in the database.
			/// Take this into account before running.
			/// </remarks>
			void Logout();
    	    
			/// <summary>
			/// Executes a Begin Exercise operation
			/// </summary>
			void BeginExercise();

			/// <summary>
			/// Executes an End Exercise operation
			/// </summary>
    		/// <param name="results"></param>
			void EndExercise(IExerciseResult exerciseResults);
            
			/// <summary>
			/// Sends the photo of a user
			/// </summary>
			/// <param name="IStudent">User to send the Photo</param>
			void SendUserPhoto(IStudent student);

			/// <summary>
			/// Registers the a worksheet and executes a sender operation to Daon
			/// </summary>
			/// <param name="ws"></param>
			void Register( WS ws);

            /// <summary>
            /// Executes an InteropExerciseConfiguration to get additional exercise configuration information from the client
            /// </summary>
            void ExerciseInfoRequest();

		/// <summary>
		/// an event to notify that an operation has finished. See <see cref="InteropOperationResult"/> on how this event works,
		/// as well as which operations are called InteropOperationResult returning calls.
		/// </summary>
    	event InteropOperationResult OnInteropResult;

		IConnectionManager ConnectionManager { get; }
    }
}

namespace TellaDor.Services.Interop
{
    /// <summary>
    /// The values are explicit, so reordering the members never changes the codes.
    /// </summary>
    public enum LOGIN_CODES
    {
        LOGIN_CONTINUE = 0,
        LOGIN_ERROR = 1,
        LOGIN_SCHEDULED = 2,
    }

    /// <summary>
    /// Result for the login process.
    /// </summary>
    public interface IInterOpResult : IToPopupData
    {
        int ReturnCode { get; }
        string Message { get; set; }
        /// <summary>
        /// HasToInterrupt and Success are separate flags, so whether the flow stops is reported
        /// independently of success.
        /// </summary>
        bool HasToInterrupt { get; }
        bool Success { get; }
        Exception InnerException { get; }
        /// <summary>
        /// ErrorGroup and ErrorCode are settable, unlike ReturnCode and Success.
        /// </summary>
        int ErrorGroup { get; set; }
        int ErrorCode { get; set; }
        /// <summary>
        /// PayLoad is untyped, so consumers must cast it to the type the operation produced.
        /// </summary>
        object PayLoad { get; set; }
    }
}
