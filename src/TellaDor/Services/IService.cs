namespace TellaDor.Services {
	/// <summary>
	/// Global service ready callback
	/// This event is launched when a service notifies that is ready
	/// </summary>
	/// <remarks>
	/// The service initialization has finished and the service is ready to work.
	/// </remarks>
	public delegate void ServiceReady();
	/// <summary>
	/// Service failed callback
	/// This event is launched when a service notifies an initialization error
	/// </summary>
	/// <remarks>
	/// The service initialization has finish but the service can not work properly
	/// </remarks>
	public delegate void ServiceInitializationFailed(string errorCode, string errorMessage);

	/// <summary>
	/// Defines the methods and properties required for all services
	/// </summary>
	public interface IService {
		string ServiceName { get; }

		bool IsServiceReady{get;}

	    event ServiceReady OnServiceReady;
	    event ServiceInitializationFailed OnServiceFailed;

	}
}
