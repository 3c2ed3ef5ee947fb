namespace TellaDor.Services {
	/// <summary>
	/// Defines the methods and properties required for all services
	/// </summary>
	public interface IService {
		string ServiceName { get; }

		bool IsServiceReady{get;}

	    /// <summary>
	    /// Also check IsServiceReady, in case the service became ready before you subscribed.
	    /// </summary>
	    event ServiceReady OnServiceReady;
	    event ServiceInitializationFailed OnServiceFailed;

	}
}
