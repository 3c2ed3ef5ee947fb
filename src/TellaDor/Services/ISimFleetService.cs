/*
 * Global service contract exposing hardware, network and license identifiers as strings. It adds
 * result events for the sim check, hardware id and serial number, synchronous and asynchronous
 * validation, and the authentication type.
 */
using TellaDor.Services;

namespace TellaDor.Services {	
	public interface ISimFleetService : IGlobalService {
		string HWID { get; }
		string SerialNumber{ get; }
		string IP{ get; }
		string AGXLicense{ get; }
		string CheckSimSerialNumber{ get; }
       
		event SimFleetOperationResult OnCheckSimResult;
		event SimFleetOperationResult OnHWIdResult;
		event SimFleetOperationResult OnSerialNumberResult;

		void SynchronousValidateSystem ();

		void AsynchronousValidateSystem ();

		ContextParamKeys.AuthenticationType GetAuthenticationType();

	}
}
